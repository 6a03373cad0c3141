/*
 * Shows an int as a count of lit items: each animated child of Parent gets its bool parameter set
 * by position. Setting value alone changes nothing on screen. UpdateDisplay must be called, and it
 * applies the change at once without a scheduler.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicIntValueListDisplay : IValueDisplayLogic<int>
	{
		#region IValueDisplayLogic implementation

		private int m_Value;

		public int value
		{
			get
			{
				 return m_Value;
			}

			set
			{
				m_Value = value;
			}
		}

		#endregion

		#region IDisplayLogic implementation

		/// <summary>
		/// A child is set true when its one-based position is at most value. For example, value 3
		/// with five children sets children 0 to 2 true and 3 and 4 false, and a value of 0 or less
		/// sets all false. Children without an active, enabled Animator are skipped and keep their
		/// previous state.
		/// </summary>
		public void UpdateDisplay()
		{
			// Update is own.
			if (Parent != null)
			{
				// Browse children.
				for (int i = 0; i < Parent.childCount; i++)
				{
					// Get child.
					Transform _Child = Parent.GetChild(i);

					// Ok child ?
					if (_Child != null)
					{
						// Get animator.
						Animator _Animator = _Child.GetComponent<Animator>();

						// Ok animator ?
						if (_Animator != null && _Animator.isActiveAndEnabled)
						{
							// Set animator condition.
							_Animator.SetBool(AnimatorBoolPropertyName, (i + 1) <= value);				
						}
					}
				}
			}
		}

		public Transform Parent
		{
			set;
			get;
		}

		#endregion

		#region IMappingAnimatorBool implementation

		public string AnimatorBoolPropertyName
		{
			set;
			get;
		}

		#endregion

		#region ILogic implementation

		public void Initialize()
		{
		}

		public void Dispose()
		{
		}

		#endregion
	}
}
