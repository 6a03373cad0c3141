/*
 * Binds the generic text display view to float values and properties.
 */
namespace LorriTra
{
	public class LogicFloatTextDisplayView :
		LogicValueTextDisplayView<float, LogicFloatTextDisplayView_Properties>
	{
	}
}
