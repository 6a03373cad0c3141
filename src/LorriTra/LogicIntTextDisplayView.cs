/*
 * Binds the generic text display view to int values and properties.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicIntTextDisplayView :
		LogicValueTextDisplayView<int, LogicIntTextDisplayView_Properties>
	{
	}
}
