// Stand-in for Behave's forward delegates: the handlers a tree calls for an action's init, tick
// and reset, and the getters/setters a record collection calls for a field (bound per id).
namespace Behave.Runtime
{
    public delegate BehaveResult TickForward(Tree sender);

    public delegate void ResetForward(Tree sender);

    public delegate object GetForward(ICollection sender);

    public delegate void SetForward(ICollection sender, object value);
}
