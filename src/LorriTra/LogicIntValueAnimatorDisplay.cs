/*
 * Writes the int value into the animator integer parameter named PropertyName, skipping the write
 * when the mapping or its Animator is missing.
 */
namespace LorriTra
{
	public class LogicIntValueAnimatorDisplay : LogicValueAnimatorDisplay<int>
	{
		#region implemented abstract members of LogicValueAnimatorDisplay

		protected override void ProcessUpdateDisplay()
		{
			// Ok valid.
			if (Mapping != null && Mapping.Animator != null)
			{
				// Update animator.
				Mapping.Animator.SetInteger(PropertyName, value);
			}
		}

		#endregion
	}
}
