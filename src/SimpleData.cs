/*
 * Implements IData with a string-keyed dictionary that BaseData exposes directly for callers to
 * edit.
 */
using System.Collections.Generic;

public class SimpleData : IData
{
    Dictionary<string, object> InternalBaseData = new Dictionary<string, object>();
    public IDictionary<string, object> BaseData
    {
        get { return InternalBaseData; }
    }
}
