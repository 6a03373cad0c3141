/*
 * Wraps a work delegate that is handed two reporting functions, which Process runs on the calling
 * thread; each value or exception the work reports is passed, in registration order, to every
 * callback added through AddCallback or AddErrorCallback.
 */
using System;
using System.Collections.Generic;

namespace LorriTra
{
	public class Task
	{
		private Action<Action<object>, Action<Exception>> m_Work;
		private List<Action<object>> m_Callbacks = new List<Action<object>>(1);
		private List<Action<Exception>> m_ErrorCallbacks = new List<Action<Exception>>(1);

		public Task(Action<Action<object>, Action<Exception>> work)
		{
			m_Work = work;
		}

		/// <summary>
		/// Returns this so registrations can be chained.
		/// </summary>
		public Task AddCallback(Action<object> callback)
		{
			m_Callbacks.Add(callback);
			return this;
		}

		public Task AddErrorCallback(Action<Exception> onError)
		{
			m_ErrorCallbacks.Add(onError);
			return this;
		}

		public void Process()
		{
			// The work may report any number of times, including zero, and callbacks added later
			// never see values already reported.
			m_Work(OnNext, OnError);
		}

		private void OnNext(object value)
		{
			for(int i = 0; i < m_Callbacks.Count; i ++)
			{
				m_Callbacks[i](value);
			}
		}

		private void OnError(Exception error)
		{
			foreach(var errorCallback in m_ErrorCallbacks)
			{
				errorCallback(error);
			}
		}
	}
}
