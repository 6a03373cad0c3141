/*
 * Concrete view pairing the animator display view with the float animator logic.
 */
namespace LorriTra
{
	public class LogicFloatValueAnimatorDisplayView : LogicValueAnimatorDisplayView<LogicFloatValueAnimatorDisplay, float>
	{
	}
}
