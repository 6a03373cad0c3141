/// <summary>
/// Contract for objects that expose a parameterless Update step.
/// </summary>
public interface IUpdateable
{
    void Update();
}
