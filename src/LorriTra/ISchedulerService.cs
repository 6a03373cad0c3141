/*
 * Schedules callbacks on the main thread, either for the next update or after a number of seconds.
 * Each scheduling call has an unschedule counterpart that takes the same callback delegate. Tasks
 * and coroutines are also scheduled here.
 */
namespace LorriTra
{
    public interface ISchedulerService
    {
        void ScheduleOnceNextUpdateOnMainThread(System.Action callback);
        void UnscheduleOnceNextUpdateOnMainThread(System.Action callback);
        void ScheduleInSecondsOnMainThread(System.Action callback, float seconds);
        void UnscheduleInSecondsOnMainThread(System.Action callback);
        void ScheduleTask(Task task);
        void StartCoroutine(System.Collections.IEnumerator enumerator);
        void StopCoroutine(System.Collections.IEnumerator enumerator);
    }
}
