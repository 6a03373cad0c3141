/*
 * Contract that exposes a string-keyed dictionary of arbitrary values as base data.
 */
using System.Collections.Generic;

public interface IData
{
	IDictionary<string, object> BaseData { get; }
}
