/*
 * Invokes an inspector-configured list of UnityEvents in array order, all within the same call to
 * Execute.
 */
namespace LorriTra.EntityVSEntity
{
	using System;
	using System.Collections;

	using UnityEngine;
	using UnityEngine.Events;

	public class EventSequence : MonoBehaviour
	{
		#region Public fields

		public UnityEvent[] onExecute = new UnityEvent[] { };

		#endregion

		#region Public methods

		public void Execute()
		{
			for (int i = 0; i < this.onExecute.Length; ++i)
			{
				this.onExecute[i].Invoke();
			}
		}

		#endregion
	
		#region Private methods

		[Obsolete]
		private IEnumerator TriggerEvent(int index)
		{
			if (index > 0)
			{
				yield return StartCoroutine(TriggerEvent(index - 1));
			}

			this.onExecute[index].Invoke();
		}

		#endregion
	}
}
