/// <summary>
/// Contract for objects that expose a parameterless Start step.
/// </summary>
public interface IStartable
{
    void Start();
}
