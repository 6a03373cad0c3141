/*
 * Two-way binding between an int and an InputField. User edits reach m_Value through the
 * onValueChanged listener that Initialize adds and Dispose removes. UpdateDisplay schedules
 * writing m_Value back as text on the main thread. Mapping must be set before Initialize, since
 * both Initialize and Dispose dereference it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorriTra.Context;

namespace LorriTra
{
	public class LogicIntInputFieldDisplay : IValueDisplayLogic<int>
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

		private int m_Value;

		#endregion

		#region API.

		public class Properties
		{
		}

		public Properties CurrentProperties
		{
			get;
			set;
		}

		public IMappingInputField Mapping
		{
			set;
			get;
		}


		#endregion

		#region IValueDisplayLogic implementation

		public int value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		#endregion

		#region ILogic implementation

		public void Initialize()
		{
			// Cross.
			Mapping.InputField.onValueChanged.AddListener(InputField_OnValueChanged);
		}

		public void UpdateDisplay()
		{
			// Schedule.
			Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessUpdateDisplay);
		}

		public void UpdateValue()
		{
			// Update internal value.
			var _Value = 0;
			// If the text does not parse, as with "12a" or "99999999999", m_Value keeps its
			// previous number. Text such as "-7" stores -7.
			if (Int32.TryParse(Mapping.InputField.text, out _Value))
			{
				m_Value = _Value;
			}
		}

		public void Dispose()
		{
			// Uncross.
			Mapping.InputField.onValueChanged.RemoveListener(InputField_OnValueChanged);
		}

		#endregion

		#region Internal.

		private void InputField_OnValueChanged(string value)
		{
			UpdateValue();
		}

		/// <summary>
		/// Writing the text can raise onValueChanged, which parses the same number straight back
		/// into m_Value.
		/// </summary>
		private void ProcessUpdateDisplay()
		{
			// Update is own.
			var _Text = value.ToString();
			Mapping.InputField.text = _Text;
		}

		#endregion
	}
}
