/*
 * Generic contract that creates instances of a type and destroys given ones.
 */
namespace LorriTra
{
    public interface IFactory<TType>
    {
        TType Instantiate();
        void Destroy(TType instance);
    }
}
