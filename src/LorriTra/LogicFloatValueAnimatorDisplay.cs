/*
 * Writes the float value into the animator float parameter named PropertyName, skipping the write
 * when the mapping or its Animator is missing.
 */
namespace LorriTra
{
	public class LogicFloatValueAnimatorDisplay : LogicValueAnimatorDisplay<float>
	{
		#region implemented abstract members of LogicValueAnimatorDisplay

		protected override void ProcessUpdateDisplay()
		{
			// Ok valid.
			if (Mapping != null && Mapping.Animator != null)
			{
				// Update animator.
				Mapping.Animator.SetFloat(PropertyName, value);
			}
		}

		#endregion
	}
}
