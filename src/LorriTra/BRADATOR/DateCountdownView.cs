using UnityEngine;
using static LorriTra.TypedUnityEvents;
using System;
using System.Collections;
using LorriTra;
using LorriTra.Gameplay;

namespace LorriTra.BRADATOR
{
	/// <summary>
	/// Pushes the time left until Deadline to four events, once on enable and then about once a
	/// second while enabled.
	/// </summary>
	public class DateCountdownView : MonoBehaviour
	{
		/// <summary>
		/// Days events are triggered when the countdown pass a day.
		/// </summary>
		/// <value>An IntEvent</value>
		public IntEvent onDaysChange = new IntEvent();
		/// <summary>
		///  Hours events are triggered when the countdown pass an hour.
		/// </summary>
		public IntEvent onHoursChange = new IntEvent();
		/// <summary>
		/// Minutes events are triggered when the countdown pass a minute.
		/// </summary>
		public IntEvent onMinutesChange = new IntEvent();
		/// <summary>
		///  Seconds events are triggered when the countdown pass a second.
		/// </summary>
		public IntEvent onSecondsChange = new IntEvent();

		private IEnumerator m_Countdown_Coroutine = null;

		private void OnEnable()
		{
			m_Countdown_Coroutine = Countdown();
			StartCoroutine(m_Countdown_Coroutine);
		}

		private void OnDisable()
		{
			StopCoroutine(m_Countdown_Coroutine);
			m_Countdown_Coroutine = null;
		}

		public DateTime Deadline { get; set; }

		/// <summary>
		/// The deadline is read each tick, so changing Deadline takes effect within a second. Past
		/// the deadline the parts go negative and the loop keeps running.
		/// </summary>
		private IEnumerator Countdown()
		{
			while (true)
			{
				var t = Deadline.ToUniversalTime().Subtract(DateTime.UtcNow);
				// TimeSpan.Days truncates, so the +1 makes the last partial day count as one: 0
				// days 5 hours left reports 1.
				onDaysChange.Invoke(t.Days + 1);
				onHoursChange.Invoke(t.Hours);
				onMinutesChange.Invoke(t.Minutes);
				onSecondsChange.Invoke(t.Seconds);
				yield return new WaitForSeconds(1);
			}
		}
	}
}
