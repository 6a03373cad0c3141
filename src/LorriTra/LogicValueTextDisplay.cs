/*
 * Renders a value as text. UpdateDisplay schedules ProcessUpdateDisplay on the main thread, which
 * formats value with CurrentProperties.format and writes the result to the mapped Text. Finishing
 * injection triggers the first render.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorriTra.Context;

namespace LorriTra
{
	public class LogicValueTextDisplay<TType> : IValueDisplayLogic<TType>
	{
		#region Internal.

		[Inject]
		private ISchedulerService Scheduler
		{
			set;
			get;
		}

		private void OnAllPropertiesInjected()
		{
			UpdateDisplay();
		}

		#endregion

		#region API.

		public class Properties
		{
			/// <summary>
			/// Composite format string in which {0} stands for the value. For example, "Score: {0}"
			/// with 42 gives "Score: 42".
			/// </summary>
			public string format;
		}

		public Properties CurrentProperties
		{
			get;
			set;
		}

		public IMappingText Mapping
		{
			set;
			get;
		}

		public TType value
		{
			set;
			get;
		}

		#endregion

		#region ILogic implementation

		public void Initialize()
		{
			// Noting to do.
		}

		public void UpdateDisplay()
		{
			// Schedule.
			if (Scheduler != null)
			{
				Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessUpdateDisplay);
			}
		}

		public void Dispose()
		{
			// Noting to do.
		}

		#endregion

		#region Internal.

		/// <summary>
		/// CurrentProperties, its format and Mapping must all be non-null when this runs. A null
		/// format makes string.Format throw ArgumentNullException.
		/// </summary>
		private void ProcessUpdateDisplay()
		{
			// Format text.
			var _Text = string.Format(CurrentProperties.format, value);

			// Set text.
			Mapping.Text.text = _Text;
		}

		#endregion
	}
}
