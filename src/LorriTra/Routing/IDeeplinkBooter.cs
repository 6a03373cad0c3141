/*
 * Holds a settable default URL and a default parameter dictionary.
 */
using System.Collections.Generic;

namespace LorriTra.Routing
{
    public interface IDeeplinkBooter
    {
        string DefaultURL { get; set; }
        Dictionary<string, object> DefaultParameters { get; }
    }
}
