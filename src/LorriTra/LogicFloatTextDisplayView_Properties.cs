/*
 * Closed, serializable subclass holding the format string for float text displays.
 */
using System;

namespace LorriTra
{
	[Serializable]
	public class LogicFloatTextDisplayView_Properties :
		LogicValueTextDisplay<float>.Properties
	{
	}
}
