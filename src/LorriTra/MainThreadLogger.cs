/*
 * Lets any thread log through Unity's console. The static methods append the message plus the
 * caller's stack trace to one of three locked lists. Each frame, the singleton's Update takes each
 * list under the same lock into a reusable buffer, then emits the buffered messages with
 * Debug.Log, LogWarning or LogError outside the lock. Awake stores the main thread id in
 * Logger.UnityThreadId, which Logger uses to pick between direct logging and this queue.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = System.Object;

namespace LorriTra
{
	public class MainThreadLogger : MonoBehaviour
	{
		static MainThreadLogger s_instance = null;
		/// <summary>
		/// Creates the hidden persistent object on first access during play. Outside play mode it
		/// returns null, and the queue methods then drop the message.
		/// </summary>
		static MainThreadLogger Instance
		{
			get
			{
				if( s_instance == null && Application.isPlaying )
				{
					GameObject go = new GameObject( "MainThreadLogger" );
					s_instance = go.AddComponent<MainThreadLogger>();
					DontDestroyOnLoad( go );
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Creates the instance on the main thread at startup so worker threads find it ready.
		/// </summary>
		[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad )]
		private static void CreateOnMainThread()
		{
			MainThreadLogger created = Instance;
		}

		/// <summary>
		/// Start at 10 slots and grow to the largest per-frame count; they never shrink.
		/// </summary>
		static String[] s_LogsBuffer = new String[10];
		static String[] s_LogWarningsBuffer = new String[10];
		static String[] s_LogErrorsBuffer = new String[10];
		static List<String> s_Logs = new List<String>();
		static List<String> s_LogWarnings = new List<String>();
		static List<String> s_LogErrors = new List<String>();

		public static void Log( String item )
		{
			if( Instance != null )
			{
				lock( s_Logs )
				{
					// Environment.StackTrace is taken on the calling thread. The main-thread
					// Debug.Log would otherwise show only Update's stack.
					s_Logs.Add( item + "\r\n" + Environment.StackTrace );
				}
			}
		}

		public static void LogFormat( String format, params Object[] args )
		{
			if( Instance != null )
			{
				lock( s_Logs )
				{
					// The trace is appended before formatting, so it passes through String.Format
					// along with the format.
					s_Logs.Add( String.Format( format + "\r\n" + Environment.StackTrace, args ) );
				}
			}
		}

		public static void LogWarning( String item )
		{
			if( Instance != null )
			{
				lock( s_LogWarnings )
				{
					s_LogWarnings.Add( item + "\r\n" + Environment.StackTrace );
				}
			}
		}

		public static void LogWarningFormat( String format, params Object[] args )
		{
			if( Instance != null )
			{
				lock( s_LogWarnings )
				{
					s_LogWarnings.Add( String.Format( format + "\r\n" + Environment.StackTrace, args ) );
				}
			}
		}

		public static void LogError( String item )
		{
			if( Instance != null )
			{
				lock( s_LogErrors )
				{
					s_LogErrors.Add( item + "\r\n" + Environment.StackTrace );
				}
			}
		}

		public static void LogErrorFormat( String format, params Object[] args )
		{
			if( Instance != null )
			{
				lock( s_LogErrors )
				{
					s_LogErrors.Add( String.Format( format + "\r\n" + Environment.StackTrace, args ) );
				}
			}
		}
		
		private void Awake()
		{
			// Awake runs on the main thread, so this id is the one Logger compares against.
			Logger.UnityThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		void Update()
		{
			lock( s_Logs )
			{
				// Grows the buffer inside the lock so CopyTo has room: 25 queued messages grow a
				// 10-slot buffer to 25.
				if( s_LogsBuffer.Length < s_Logs.Count )
				{
					Array.Resize( ref s_LogsBuffer, s_Logs.Count );
				}
				try
				{
					// The lists are filled from other threads under a lock held here as well; if CopyTo
					// fails the messages of that frame are discarded by the Clear below.
					s_Logs.CopyTo( s_LogsBuffer );
				}
				catch( Exception )
				{

				}
				finally
				{
					s_Logs.Clear();
				}
			}

			// Runs outside the lock so producers are not blocked while messages are emitted. Each
			// emitted slot is nulled, so the next frame stops at the first slot not refilled. If 3
			// messages fill slots 0 to 2, they are logged and cleared, and the loop stops at slot
			// 3.
			for( Int32 i = 0; i < s_LogsBuffer.Length; i++ )
			{
				if( s_LogsBuffer[i] == null )
				{
					break;
				}

				UnityEngine.Debug.Log( s_LogsBuffer[i] );
				s_LogsBuffer[i] = null;
			}

			// Each frame emits all info messages first, then warnings, then errors, regardless of
			// the order in which threads queued them.
			lock( s_LogWarnings )
			{
				if( s_LogWarningsBuffer.Length < s_LogWarnings.Count )
				{
					Array.Resize( ref s_LogWarningsBuffer, s_LogWarnings.Count );
				}
				try
				{
					s_LogWarnings.CopyTo( s_LogWarningsBuffer );
				}
				catch( Exception )
				{

				}
				finally
				{
					s_LogWarnings.Clear();
				}
			}

			for( Int32 i = 0; i < s_LogWarningsBuffer.Length; i++ )
			{
				if( s_LogWarningsBuffer[i] == null )
				{
					break;
				}

				UnityEngine.Debug.LogWarning( s_LogWarningsBuffer[i] );
				s_LogWarningsBuffer[i] = null;
			}

			// Same take-then-emit pattern as the info and warning lists.
			lock( s_LogErrors )
			{
				if( s_LogErrorsBuffer.Length < s_LogErrors.Count )
				{
					Array.Resize( ref s_LogErrorsBuffer, s_LogErrors.Count );
				}
				try
				{
					s_LogErrors.CopyTo( s_LogErrorsBuffer );
				}
				catch( Exception )
				{

				}
				finally
				{
					s_LogErrors.Clear();
				}
			}

			for( Int32 i = 0; i < s_LogErrorsBuffer.Length; i++ )
			{
				if( s_LogErrorsBuffer[i] == null )
				{
					break;
				}

				UnityEngine.Debug.LogError( s_LogErrorsBuffer[i] );
				s_LogErrorsBuffer[i] = null;
			}
		}
	}

}
