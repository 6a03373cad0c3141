/// <summary>
/// Contract for objects that expose a parameterless Awake step.
/// </summary>
public interface IAwakeable
{
    void Awake();
}
