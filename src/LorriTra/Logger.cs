using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = System.Object;

namespace LorriTra
{

	/// <summary>
	/// Writes messages in the Visual Studio error list format with the caller's file, line, column
	/// and method, and hands messages from other threads to MainThreadLogger.
	/// </summary>
	public static class Logger
	{
		public const String DefaultWarningCode = "WR000";
		public const String DefaultErrorCode = "ER000";

		/// <summary>
		/// Must hold the main thread's id, set by MainThreadLogger.Awake; until then it is 0, so
		/// every call goes through MainThreadLogger.
		/// </summary>
		public static Int32 UnityThreadId { get; set; }
		/// <summary>
		/// Extra frames to skip, for wrappers that call these methods so the reported location is
		/// their caller instead.
		/// </summary>
		public static Int32 StackOffset { get; set; }

		static Logger()
		{
			StackOffset = 0;
		}

		/// <summary>
		/// Calls are removed at compile time unless DEBUG is defined, so arguments are not
		/// evaluated in release builds; errors below have no such attribute.
		/// </summary>
		[Conditional( "DEBUG" )]
		public static void Log(
			Object context,
			Object message )
		{
			String filename;
			Int32 line, column;
			MethodBase method;
			// Frame 0 is ExtractData and frame 1 this method, so 2 points at the caller of Log.
			ExtractData( 2 + StackOffset, out filename, out line, out column, out method );

			String caller = (method != null) ? GetCallerSignature( method ) : String.Empty;
			String formatted = VisualStudioErrorListFormat( filename, false, "TR000", caller+message, line, column );

			// UnityEngine.Debug.Log is a supported operation outside of the main Unity Thread
			// However this call is not offered for concurrent enumeration from multiple threads and will crash the runtime
			if( Thread.CurrentThread.ManagedThreadId == UnityThreadId )
			{
				UnityEngine.Debug.Log( formatted, context as UnityEngine.Object );
			}
			else
			{
				MainThreadLogger.Log( formatted );
			}
		}

		[Conditional( "DEBUG" )]
		public static void LogFormat(
			Object context,
			String format,
			params Object[] args )
		{
			String filename;
			Int32 line, column;
			MethodBase method;
			ExtractData( 2 + StackOffset, out filename, out line, out column, out method );

			String caller = (method != null) ? GetCallerSignature( method ) : String.Empty;
			// The caller signature and location are prepended before formatting, so braces inside
			// the file path or the signature are also parsed by String.Format.
			String formatted = VisualStudioErrorListFormat( filename, false, "TR000", caller+format, line, column );
			String message = String.Format( formatted, args );

			// UnityEngine.Debug.Log is a supported operation outside of the main Unity Thread
			// However this call is not offered for concurrent enumeration from multiple threads and will crash the runtime
			if( Thread.CurrentThread.ManagedThreadId == UnityThreadId )
			{
				UnityEngine.Debug.Log( message, context as UnityEngine.Object );
			}
			else
			{
				MainThreadLogger.Log( message );
			}
		}

		[Conditional( "DEBUG" )]
		public static void LogWarning(
			Object context,
			Object message,
			String warningCode = DefaultWarningCode )
		{
			String filename;
			Int32 line, column;
			MethodBase method;
			ExtractData( 2 + StackOffset, out filename, out line, out column, out method );

			String caller = (method != null) ? GetCallerSignature( method ) : String.Empty;
			String formatted = VisualStudioErrorListFormat( filename, false, warningCode, caller+message, line, column );

			// UnityEngine.Debug.Log is a supported operation outside of the main Unity Thread
			// However this call is not offered for concurrent enumeration from multiple threads and will crash the runtime
			if( Thread.CurrentThread.ManagedThreadId == UnityThreadId )
			{
				UnityEngine.Debug.LogWarning( formatted, context as UnityEngine.Object );
			}
			else
			{
				MainThreadLogger.LogWarning( formatted );
			}
		}

		[Conditional( "DEBUG" )]
		public static void LogWarningFormat(
			Object context,
			String warningCode,
			String format,
			params Object[] args )
		{
			String filename;
			Int32 line, column;
			MethodBase method;
			ExtractData( 2 + StackOffset, out filename, out line, out column, out method );

			String caller = (method != null) ? GetCallerSignature( method ) : String.Empty;
			String formatted = VisualStudioErrorListFormat( filename, false, warningCode, caller+format, line, column );
			String message = String.Format( formatted, args );

			// UnityEngine.Debug.Log is a supported operation outside of the main Unity Thread
			// However this call is not offered for concurrent enumeration from multiple threads and will crash the runtime
			if( Thread.CurrentThread.ManagedThreadId == UnityThreadId )
			{
				UnityEngine.Debug.LogWarning( message, context as UnityEngine.Object );
			}
			else
			{
				MainThreadLogger.LogWarning( message );
			}
		}

		/// <summary>
		/// Not conditional, so errors are logged in every build, though without debug symbols file
		/// and line come back null and 0.
		/// </summary>
		public static void LogError(
			Object context,
			Object message,
			String errorCode = DefaultErrorCode )
		{
			String filename;
			Int32 line, column;
			MethodBase method;
			ExtractData( 2 + StackOffset, out filename, out line, out column, out method );

			String caller = (method != null) ? GetCallerSignature( method ) : String.Empty;
			String formatted = VisualStudioErrorListFormat( filename, false, errorCode, caller+message, line, column );

			// UnityEngine.Debug.Log is a supported operation outside of the main Unity Thread
			// However this call is not offered for concurrent enumeration from multiple threads and will crash the runtime
			if( Thread.CurrentThread.ManagedThreadId == UnityThreadId )
			{
				UnityEngine.Debug.LogError( formatted, context as UnityEngine.Object );
			}
			else
			{
				MainThreadLogger.LogError( formatted );
			}
		}

		public static void LogErrorFormat(
			Object context,
			String errorCode,
			String format,
			params Object[] args )
		{
			String filename;
			Int32 line, column;
			MethodBase method;
			ExtractData( 2 + StackOffset, out filename, out line, out column, out method );

			String caller = (method != null) ? GetCallerSignature( method ) : String.Empty;
			String formatted = VisualStudioErrorListFormat( filename, false, errorCode, caller+format, line, column );
			String message = String.Format( formatted, args );

			// UnityEngine.Debug.Log is a supported operation outside of the main Unity Thread
			// However this call is not offered for concurrent enumeration from multiple threads and will crash the runtime
			if( Thread.CurrentThread.ManagedThreadId == UnityThreadId )
			{
				UnityEngine.Debug.LogError( message, context as UnityEngine.Object );
			}
			else
			{
				MainThreadLogger.LogError( message );
			}
		}

		public static void LogException( Exception e )
		{
			UnityEngine.Debug.LogException( e );
		}

		private static void ExtractData( Int32 stackOffset, out String filename, out Int32 line, out Int32 column, out MethodBase method )
		{
			// Passing true requests file information; without symbols GetFileName returns null and
			// the line and column return 0.
			StackFrame frame = new StackFrame( stackOffset, true );
			filename = frame.GetFileName();
			line = frame.GetFileLineNumber();
			column = frame.GetFileColumnNumber();
			method = frame.GetMethod();
		}

		private static String GetCallerSignature( MethodBase method )
		{
			Type declaringType = method.DeclaringType;
			String typeName = String.Empty;

			// Generic types get their argument names, e.g. "(List`1<Int32>::Add)"; Name keeps the
			// arity suffix.
			if( declaringType.IsGenericType )
			{
				Type[] genericTypes = declaringType.GetGenericArguments();
				typeName = String.Format( "{1}<{0}>", String.Join(",", genericTypes.Select( t => t.Name ).ToArray()), declaringType.Name );
			}
			else
			{
				typeName = declaringType.Name;
			}

			return String.Format( "({0}::{1})", typeName, method.Name );
		}

		private static String VisualStudioErrorListFormat(
			String filename,
			Boolean isError,
			String errorCode,
			String singleLineMessage,
			Int32 line,
			Int32 column = -1,
			String description = null )
		{
			// http://msdn.microsoft.com/en-us/library/yxkt8b26.aspx
			// {tool-name} : {subcategory} {tool-name}{code}:{text} [{project-file-name}]

			// SAMPLE:
			// c:\MyNCapp\\fileprocessor.cs(28,4): warning CS0168: The variable 'e' is declared but never used

			StringBuilder sb = new StringBuilder();
			sb.Append( filename ); // {tool-name}
			sb.Append( " (" );
			sb.Append(line.ToString()); // W4lineNumber
			// A negative column drops the column part, giving "file (28) : ..." rather than "file
			// (28, -1) : ...".
			if( column >= 0 )
			{
				sb.Append( ", " );
				sb.Append( column.ToString() ); // W4column
			}
			sb.Append( ") : " );
			// isError is passed as false by every shown caller, so even errors are labelled
			// "warning".
			sb.Append( isError ? "error" : "warning" ); // subcategory
			sb.Append( " " );
			sb.Append( errorCode ); // tool-name code
			sb.Append( ": " );

			// With a description the message becomes a title line and the description follows on
			// the next line.
			if( !String.IsNullOrEmpty( description ) )
			{
				sb.AppendLine( singleLineMessage ); // title
				sb.Append( description ); // text
			}
			else
			{
				sb.Append( singleLineMessage ); // text
			}

			return sb.ToString();
		}

		private static String VisualStudioErrorListFormat(
			String toolname,
			Boolean isError,
			String errorCode,
			String singleLineMessage,
			String description = null )
		{
			// http://msdn.microsoft.com/en-us/library/yxkt8b26.aspx
			// {tool-name} : {subcategory} {tool-name}{code}:{text} [{project-file-name}]

			StringBuilder sb = new StringBuilder();
			sb.Append( toolname ); // {tool-name}
			sb.Append( " : " );
			sb.Append( isError ? "error" : "warning" ); // subcategory
			sb.Append( " " );
			sb.Append( errorCode ); // tool-name code
			sb.Append( ": " );

			if( !String.IsNullOrEmpty( description ) )
			{
				sb.AppendLine( singleLineMessage ); // title
				sb.Append( description ); // text
			}
			else
			{
				sb.Append( singleLineMessage ); // text
			}

			return sb.ToString();
		}
	}

}
