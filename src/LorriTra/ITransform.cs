/*
 * A transform with settable position, rotation, and forward, right and up vectors, all as Unity
 * types.
 */
namespace LorriTra
{
    public interface ITransform
    {
        UnityEngine.Vector3 position { get; set; }
        UnityEngine.Quaternion rotation { get; set; }
        UnityEngine.Vector3 forward { get; set; }
        UnityEngine.Vector3 right { get; set; }
        UnityEngine.Vector3 up { get; set; }
    }
}
