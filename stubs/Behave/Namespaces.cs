// Stand-in for Behave's attribute and Unity plugin namespaces: the project only imports them and
// uses none of their types, so each holds one internal placeholder that makes the namespace exist.
namespace Behave.Runtime.Attributes
{
    internal static class Placeholder
    {
    }
}

namespace Behave.Unity.Plugin
{
    internal static class Placeholder
    {
    }
}
