/*
 * Holds recorded input as three serialized lists: mouse button, mouse position and touch events.
 * Each event carries its delay in ticks. AddEvent drops an event whose state repeats the latest
 * stored event of the same stream, button or finger, ignoring delay, so only state changes are
 * kept. Equals compares state and delay, while TimelessEqual compares state alone. Events exposes
 * all three lists as one sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = System.Object;

namespace LorriTra
{

	public class InputAnimation : ScriptableObject
	{
		/// <summary>
		/// One button state change: Button is the button index and Pushed tells press from release.
		/// </summary>
		[Serializable]
		public class MouseButtonEvent : EventBase, IEquatable<MouseButtonEvent>
		{
			public Int32 Button;
			public Boolean Pushed;

			/// <summary>
			/// The cast yields null for a different event type, and TimelessEquals then returns
			/// false.
			/// </summary>
			public override Boolean TimelessEqual( EventBase other )
			{
				return TimelessEquals( other as MouseButtonEvent );
			}
			public Boolean TimelessEquals( MouseButtonEvent other )
			{
				if( ReferenceEquals( other, null ) )
				{
					return false;
				}

				if( ReferenceEquals( this, other ) )
				{
					return true;
				}

				// Also rejects subclasses, so equality holds only between objects of the same
				// runtime type.
				if( GetType() != other.GetType() )
				{
					return false;
				}

				return (Button == other.Button) && (Pushed == other.Pushed);
			}

			public override Boolean Equals( Object obj )
			{
				return Equals( obj as MouseButtonEvent );
			}
			public override Boolean Equals( EventBase other )
			{
				return Equals( other as MouseButtonEvent );
			}
			public Boolean Equals( MouseButtonEvent other )
			{
				// Adds delay to the state comparison. Presses of button 0 at delays 100 and 200
				// are TimelessEqual but not Equal.
				return TimelessEquals( other ) && (DelayTicks == other.DelayTicks);
			}
			public override Int32 GetHashCode()
			{
				// Summing field hashes keeps equal events on equal hashes.
				return Button.GetHashCode() + Pushed.GetHashCode() + DelayTicks.GetHashCode();
			}
		}

		[Serializable]
		public class MousePositionEvent : EventBase, IEquatable<MousePositionEvent>
		{
			/// <summary>
			/// Compared with Unity's Vector2 ==, which tolerates tiny differences. AddEvent
			/// therefore treats near-identical positions as unchanged.
			/// </summary>
			public Vector2 Position;

			public override Boolean TimelessEqual( EventBase other )
			{
				return TimelessEquals( other as MousePositionEvent );
			}
			public Boolean TimelessEquals( MousePositionEvent other )
			{
				if( ReferenceEquals( other, null ) )
				{
					return false;
				}

				if( ReferenceEquals( this, other ) )
				{
					return true;
				}

				if( GetType() != other.GetType() )
				{
					return false;
				}

				return (Position == other.Position);
			}

			public override Boolean Equals( Object obj )
			{
				return Equals( obj as MousePositionEvent );
			}
			public override Boolean Equals( EventBase other )
			{
				return Equals( other as MousePositionEvent );
			}
			public Boolean Equals( MousePositionEvent other )
			{
				return TimelessEquals( other ) && (DelayTicks == other.DelayTicks);
			}
			public override Int32 GetHashCode()
			{
				return Position.GetHashCode() + DelayTicks.GetHashCode();
			}
		}

		[Serializable]
		public class TouchEvent : EventBase, IEquatable<TouchEvent>
		{
			public Int32 FingerId;
			public Vector2 Position;
			public TouchPhase Phase;

			public override Boolean TimelessEqual( EventBase other )
			{
				return TimelessEquals( other as TouchEvent );
			}
			public Boolean TimelessEquals( TouchEvent other )
			{
				if( ReferenceEquals( other, null ) )
				{
					return false;
				}

				if( ReferenceEquals( this, other ) )
				{
					return true;
				}

				if( GetType() != other.GetType() )
				{
					return false;
				}

				// A touch counts as changed when its position, finger or phase differs.
				return (Position == other.Position) && (FingerId == other.FingerId) && (Phase == other.Phase);
			}

			public override Boolean Equals( Object obj )
			{
				return Equals( obj as TouchEvent );
			}
			public override Boolean Equals( EventBase other )
			{
				return Equals( other as TouchEvent );
			}
			public Boolean Equals( TouchEvent other )
			{
				return TimelessEquals( other ) && (DelayTicks == other.DelayTicks);
			}
			public override Int32 GetHashCode()
			{
				return Position.GetHashCode() + FingerId.GetHashCode() + Phase.GetHashCode() + DelayTicks.GetHashCode();
			}
		}

		/// <summary>
		/// Base for all recorded events. Subclasses supply state equality with and without delay.
		/// </summary>
		public abstract class EventBase : IEquatable<EventBase>
		{
			/// <summary>
			/// Int32 ticks of 100 ns each, so the largest delay is about 214.7 seconds.
			/// </summary>
			public Int32 DelayTicks;

			public TimeSpan TimeSpanDelay
			{
				get
				{
					return TimeSpan.FromTicks( DelayTicks );
				}
			}

			public abstract Boolean TimelessEqual( EventBase other );
			public abstract Boolean Equals( EventBase other );

			public override Boolean Equals( Object obj )
			{
				// Reference equality; each subclass overrides it with value equality.
				return base.Equals( obj );
			}
			public override Int32 GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// A null lhs is equal only to a null rhs. Otherwise the comparison dispatches to the
			/// virtual Equals(EventBase). With rhs null, that reaches TimelessEquals(null) and
			/// returns false, so "lastEvent == null" in AddEvent works as a plain null test.
			/// </summary>
			public static Boolean operator==( EventBase lhs, EventBase rhs )
			{
				if( ReferenceEquals( lhs, null ) )
				{
					if( ReferenceEquals( rhs, null ) )
					{
						return true;
					}

					return false;
				}

				return lhs.Equals( rhs );
			}
			public static Boolean operator!=( EventBase lhs, EventBase rhs )
			{
				return !(lhs == rhs);
			}
		}

		[SerializeField]
		List<MouseButtonEvent> m_MouseButtonEvents = new List<MouseButtonEvent>();
		[SerializeField]
		List<MousePositionEvent> m_MousePositionEvents = new List<MousePositionEvent>();
		[SerializeField]
		List<TouchEvent> m_TouchEvents = new List<TouchEvent>();

		public IEnumerable<EventBase> Events
		{
			get
			{
				// Concat keeps every event, including ones that compare equal; order is position,
				// button, then touch events, not chronological.
				return MousePositionEvents.Cast<EventBase>().Concat( MouseButtonEvents.Cast<EventBase>() ).Concat( TouchEvents.Cast<EventBase>() );
			}
		}

		public IEnumerable<MouseButtonEvent> MouseButtonEvents
		{
			get
			{
				return m_MouseButtonEvents;
			}
		}

		public IEnumerable<MousePositionEvent> MousePositionEvents
		{
			get
			{
				return m_MousePositionEvents;
			}
		}

		public IEnumerable<TouchEvent> TouchEvents
		{
			get
			{
				return m_TouchEvents;
			}
		}

		/// <summary>
		/// Compares only against the newest event of the same button. Sequence press 0, press 1,
		/// press 0: the second "press 0" is dropped because the last button-0 event is already a
		/// press.
		/// </summary>
		public void AddEvent( MouseButtonEvent evt )
		{
			MouseButtonEvent lastEvent = m_MouseButtonEvents.LastOrDefault( a => a.Button == evt.Button );
			if( lastEvent == null || !lastEvent.TimelessEquals( evt ) )
			{
				m_MouseButtonEvents.Add( evt );
			}
		}

		public void AddEvent( MousePositionEvent evt )
		{
			// Positions form one stream, so the comparison is against the newest position of all.
			MousePositionEvent lastEvent = m_MousePositionEvents.LastOrDefault();
			if( lastEvent == null || !lastEvent.TimelessEquals( evt ) )
			{
				m_MousePositionEvents.Add( evt );
			}
		}

		public void AddEvent( TouchEvent evt )
		{
			// Touches are deduplicated per finger, like buttons per button index.
			TouchEvent lastEvent = m_TouchEvents.LastOrDefault( a => a.FingerId == evt.FingerId );
			if( lastEvent == null || !lastEvent.TimelessEquals( evt ) )
			{
				m_TouchEvents.Add( evt );
			}
		}

		public void Clear()
		{
			m_MousePositionEvents.Clear();
			m_MouseButtonEvents.Clear();
			m_TouchEvents.Clear();
		}
	}

}
