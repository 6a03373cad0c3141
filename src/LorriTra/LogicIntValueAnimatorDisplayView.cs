/*
 * Concrete view pairing the animator display view with the int animator logic.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicIntValueAnimatorDisplayView : LogicValueAnimatorDisplayView<LogicIntValueAnimatorDisplay, int>
	{
	}
}
