/*
 * Serializable data record for a local notification. It holds an integer id and a string guid,
 * ticker text, title and body, three integer scheduling values, and icon strings for Android
 * (small and large) and iOS. Each field is private and serialized so the inspector and Unity
 * serialization can fill it. A public lower-case property of the matching name reads and writes
 * each field with no checks or conversion. Unset fields stay at zero or null. The class itself
 * never reads Key.
 */
using UnityEngine;

namespace LorriTra
{
	[System.Serializable]
	public class LocalNotificationModel
	{
		public const string Key = "LocalNotification";
		
		[SerializeField]
		private int m_ID = 0;
		
		[SerializeField]
		private string m_GUID = null;
		
		[SerializeField]
		private string m_TickerText = null;
		
		[SerializeField]
		private string m_MessageTitle = null;
		
		[SerializeField]
		private string m_MessageBody = null;
		
		/// <summary>
		/// Stored as a plain int with no unit or range check; dayInterval returns exactly what was
		/// last set.
		/// </summary>
		[SerializeField]
		private int m_DayInterval = 0;
		
		/// <summary>
		/// startTime and endTime are not compared here, so nothing keeps endTime at or after
		/// startTime.
		/// </summary>
		[SerializeField]
		private int m_StartTime = 0;
		
		[SerializeField]
		private int m_EndTime = 0;
		
		[Header("Android")]
		[SerializeField]
		private string m_AndroidNotificationSmallIcon = null;	
		
		[SerializeField]
		private string m_AndroidNotificationLargeIcon = null;	
		
		[Header("IOS")]
		[SerializeField]
		private string m_IOSNotificationIcon = null;	
		
		public int id
		{
			get
			{
				return this.m_ID;
			}
			set 
			{
				this.m_ID = value; 
			}
		}
		public string guid
		{
			get
			{
				return this.m_GUID;
			}
			set 
			{
				this.m_GUID = value; 
			}
		}
		public string tickerText
		{
			get
			{
				return this.m_TickerText;
			}
			set 
			{
				this.m_TickerText = value; 
			}
		}
		public string messageTitle
		{
			get
			{
				return this.m_MessageTitle;
			}
			set 
			{
				this.m_MessageTitle = value; 
			}
		}
		public string messageBody
		{
			get
			{
				return this.m_MessageBody;
			}
			set 
			{
				this.m_MessageBody = value; 
			}
		}
		public int dayInterval
		{
			get
			{
				return this.m_DayInterval;
			}
			set 
			{
				this.m_DayInterval = value; 
			}
		}
		public int startTime
		{
			get
			{
				return this.m_StartTime;
			}
			set 
			{
				this.m_StartTime = value; 
			}
		}
		public int endTime
		{
			get
			{
				return this.m_EndTime;
			}
			set 
			{
				this.m_EndTime = value; 
			}
		}
		
		public string androidNotificationSmallIcon
		{
			get
			{
				return this.m_AndroidNotificationSmallIcon;
			}
			set 
			{
				this.m_AndroidNotificationSmallIcon = value; 
			}
		}
		
		public string androidNotificationLargeIcon
		{
			get
			{
				return this.m_AndroidNotificationLargeIcon;
			}
			set 
			{
				this.m_AndroidNotificationLargeIcon = value; 
			}
		}
		
		public string iOSNotificationIcon
		{
			get
			{
				return this.m_IOSNotificationIcon;
			}
			set 
			{
				this.m_IOSNotificationIcon = value; 
			}
		}
	}
}
