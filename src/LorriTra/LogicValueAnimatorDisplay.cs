/*
 * Base for showing a value through an animator parameter. Subclasses write value in
 * ProcessUpdateDisplay, and UpdateDisplay defers that write to the scheduler's next main-thread
 * update. Finishing injection triggers the first update, but assigning value alone does not.
 */
using LorriTra.Context;

namespace LorriTra
{
	public abstract class LogicValueAnimatorDisplay<TType> : IValueDisplayLogic<TType>, IContextInjectionHandler
	{
		#region Internal.

		[Inject]
		protected ISchedulerService Scheduler
		{
			set;
			get;
		}

		protected abstract void ProcessUpdateDisplay();

		#endregion

		#region IContextInjectionHandler implementation

		public void OnAllPropertiesInjected()
		{
			UpdateDisplay();
		}

		#endregion

		#region API.

		public string PropertyName
		{
			set;
			get;
		}

		public IMappingAnimator Mapping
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
			// Nothing to do.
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
			// Nothing to do.
		}

		#endregion
	}
}
