/*
 * Builds a string from a format and ten argument slots and broadcasts it through onTrigger. Each
 * slot, m_Arg0 to m_Arg9, has an object property, int, float, bool and string properties that
 * convert on read, and SetArgN overloads. The properties only store a value, while every SetArgN
 * overload stores it and then calls Trigger. Trigger formats the current slots with m_Format
 * through value and invokes onTrigger with the result, so listeners always see all ten slots
 * combined.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class StringEventRelay : MonoBehaviour
	{
		/// <summary>
		/// The slots feed placeholders {0} to {9} of m_Format in order, and a null slot formats as
		/// nothing.
		/// </summary>
		[Header("API")]

		// Api.
		[SerializeField]
		private object m_Arg0 = null;
		[SerializeField]
		private object m_Arg1 = null;
		[SerializeField]
		private object m_Arg2 = null;
		[SerializeField]
		private object m_Arg3 = null;
		[SerializeField]
		private object m_Arg4 = null;
		[SerializeField]
		private object m_Arg5 = null;
		[SerializeField]
		private object m_Arg6 = null;
		[SerializeField]
		private object m_Arg7 = null;
		[SerializeField]
		private object m_Arg8 = null;
		[SerializeField]
		private object m_Arg9 = null;

		// Member.
		[Header("Format")]
		[SerializeField]
		[Multiline]
		private string m_Format = "{0}";

		/// <summary>
		/// Receives the formatted string on every Trigger call, including the one made by each
		/// SetArgN call.
		/// </summary>
		[Header("Events")]
		public TypedUnityEvents.StringEvent onTrigger = new TypedUnityEvents.StringEvent();

		#region Internal.

		/// <summary>
		/// Changing the format does not fire onTrigger; the new format applies from the next
		/// Trigger. The default "{0}" forwards slot 0 alone.
		/// </summary>
		public string format
		{
			set { m_Format = value; }
			get { return m_Format; }
		}

		public object arg0
		{
			set { m_Arg0 = value; }
			get { return m_Arg0; }
		}

		/// <summary>
		/// Convert.ToInt32 reads null as 0 and rounds a float to the nearest integer, with halves
		/// going to the even one: 2.5 gives 2 and 3.5 gives 4. Text that is not a number throws.
		/// </summary>
		public int arg0int
		{
			set { m_Arg0 = value; }
			get { return Convert.ToInt32(m_Arg0); }
		}

		/// <summary>
		/// Reads ints and numeric strings as float, a bool as 1 or 0, and null as 0. Strings are
		/// parsed with the current culture.
		/// </summary>
		public float arg0float
		{
			set { m_Arg0 = value; }
			get { return Convert.ToSingle(m_Arg0); }
		}

		/// <summary>
		/// Numbers read false when zero and true otherwise, null reads false, and the strings
		/// "True" and "False" parse in any letter case. Other text throws.
		/// </summary>
		public bool arg0bool
		{
			set { m_Arg0 = value; }
			get { return Convert.ToBoolean(m_Arg0); }
		}

		/// <summary>
		/// Returns the slot converted to text, so an int 5 reads as "5".
		/// </summary>
		public string arg0string
		{
			set { m_Arg0 = value; }
			get { return Convert.ToString(m_Arg0); }
		}

		/// <summary>
		/// Each SetArg0 overload stores the value and fires onTrigger at once. For example, with
		/// format "{0} / {1}" and 10 in slot 1, SetArg0(3) emits "3 / 10".
		/// </summary>
		public void SetArg0(bool value)
		{
			m_Arg0 = value;
			Trigger();
		}

		public void SetArg0(int value)
		{
			m_Arg0 = value;
			Trigger();
		}

		public void SetArg0(float value)
		{
			m_Arg0 = value;
			Trigger();
		}

		public void SetArg0(string value)
		{
			m_Arg0 = value;
			Trigger();
		}

		public void SetArg0(object value)
		{
			m_Arg0 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 1 repeats slot 0's accessors and triggering setters and fills placeholder {1}.
		/// </summary>
		public object arg1
		{
			set { m_Arg1 = value; }
			get { return m_Arg1; }
		}

		public int arg1int
		{
			set { m_Arg1 = value; }
			get { return Convert.ToInt32(m_Arg1); }
		}

		public float arg1float
		{
			set { m_Arg1 = value; }
			get { return Convert.ToSingle(m_Arg1); }
		}

		public bool arg1bool
		{
			set { m_Arg1 = value; }
			get { return Convert.ToBoolean(m_Arg1); }
		}

		public string arg1string
		{
			set { m_Arg1 = value; }
			get { return Convert.ToString(m_Arg1); }
		}

		public void SetArg1(bool value)
		{
			m_Arg1 = value;
			Trigger();
		}

		public void SetArg1(int value)
		{
			m_Arg1 = value;
			Trigger();
		}

		public void SetArg1(float value)
		{
			m_Arg1 = value;
			Trigger();
		}

		public void SetArg1(string value)
		{
			m_Arg1 = value;
			Trigger();
		}

		public void SetArg1(object value)
		{
			m_Arg1 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 2, filling {2}, converts and triggers exactly like slot 0.
		/// </summary>
		public object arg2
		{
			set { m_Arg2 = value; }
			get { return m_Arg2; }
		}

		public int arg2int
		{
			set { m_Arg2 = value; }
			get { return Convert.ToInt32(m_Arg2); }
		}

		public float arg2float
		{
			set { m_Arg2 = value; }
			get { return Convert.ToSingle(m_Arg2); }
		}

		public bool arg2bool
		{
			set { m_Arg2 = value; }
			get { return Convert.ToBoolean(m_Arg2); }
		}

		public string arg2string
		{
			set { m_Arg2 = value; }
			get { return Convert.ToString(m_Arg2); }
		}

		public void SetArg2(bool value)
		{
			m_Arg2 = value;
			Trigger();
		}

		public void SetArg2(int value)
		{
			m_Arg2 = value;
			Trigger();
		}

		public void SetArg2(float value)
		{
			m_Arg2 = value;
			Trigger();
		}

		public void SetArg2(string value)
		{
			m_Arg2 = value;
			Trigger();
		}

		public void SetArg2(object value)
		{
			m_Arg2 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 3 fills {3}; its typed getters convert with Convert and throw the same way on
		/// unconvertible content.
		/// </summary>
		public object arg3
		{
			set { m_Arg3 = value; }
			get { return m_Arg3; }
		}

		public int arg3int
		{
			set { m_Arg3 = value; }
			get { return Convert.ToInt32(m_Arg3); }
		}

		public float arg3float
		{
			set { m_Arg3 = value; }
			get { return Convert.ToSingle(m_Arg3); }
		}

		public bool arg3bool
		{
			set { m_Arg3 = value; }
			get { return Convert.ToBoolean(m_Arg3); }
		}

		public string arg3string
		{
			set { m_Arg3 = value; }
			get { return Convert.ToString(m_Arg3); }
		}

		public void SetArg3(bool value)
		{
			m_Arg3 = value;
			Trigger();
		}

		public void SetArg3(int value)
		{
			m_Arg3 = value;
			Trigger();
		}

		public void SetArg3(float value)
		{
			m_Arg3 = value;
			Trigger();
		}

		public void SetArg3(string value)
		{
			m_Arg3 = value;
			Trigger();
		}

		public void SetArg3(object value)
		{
			m_Arg3 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 4 fills {4}; as with the other slots, the properties store silently and only
		/// SetArg4 fires onTrigger.
		/// </summary>
		public object arg4
		{
			set { m_Arg4 = value; }
			get { return m_Arg4; }
		}

		public int arg4int
		{
			set { m_Arg4 = value; }
			get { return Convert.ToInt32(m_Arg4); }
		}

		public float arg4float
		{
			set { m_Arg4 = value; }
			get { return Convert.ToSingle(m_Arg4); }
		}

		public bool arg4bool
		{
			set { m_Arg4 = value; }
			get { return Convert.ToBoolean(m_Arg4); }
		}

		public string arg4string
		{
			set { m_Arg4 = value; }
			get { return Convert.ToString(m_Arg4); }
		}

		public void SetArg4(bool value)
		{
			m_Arg4 = value;
			Trigger();
		}

		public void SetArg4(int value)
		{
			m_Arg4 = value;
			Trigger();
		}

		public void SetArg4(float value)
		{
			m_Arg4 = value;
			Trigger();
		}

		public void SetArg4(string value)
		{
			m_Arg4 = value;
			Trigger();
		}

		public void SetArg4(object value)
		{
			m_Arg4 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 5 fills {5}, with the same conversions and triggering as slot 0.
		/// </summary>
		public object arg5
		{
			set { m_Arg5 = value; }
			get { return m_Arg5; }
		}

		public int arg5int
		{
			set { m_Arg5 = value; }
			get { return Convert.ToInt32(m_Arg5); }
		}

		public float arg5float
		{
			set { m_Arg5 = value; }
			get { return Convert.ToSingle(m_Arg5); }
		}

		public bool arg5bool
		{
			set { m_Arg5 = value; }
			get { return Convert.ToBoolean(m_Arg5); }
		}

		public string arg5string
		{
			set { m_Arg5 = value; }
			get { return Convert.ToString(m_Arg5); }
		}

		public void SetArg5(bool value)
		{
			m_Arg5 = value;
			Trigger();
		}

		public void SetArg5(int value)
		{
			m_Arg5 = value;
			Trigger();
		}

		public void SetArg5(float value)
		{
			m_Arg5 = value;
			Trigger();
		}

		public void SetArg5(string value)
		{
			m_Arg5 = value;
			Trigger();
		}

		public void SetArg5(object value)
		{
			m_Arg5 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 6 fills {6}, with the same conversions and triggering as slot 0.
		/// </summary>
		public object arg6
		{
			set { m_Arg6 = value; }
			get { return m_Arg6; }
		}

		public int arg6int
		{
			set { m_Arg6 = value; }
			get { return Convert.ToInt32(m_Arg6); }
		}

		public float arg6float
		{
			set { m_Arg6 = value; }
			get { return Convert.ToSingle(m_Arg6); }
		}

		public bool arg6bool
		{
			set { m_Arg6 = value; }
			get { return Convert.ToBoolean(m_Arg6); }
		}

		public string arg6string
		{
			set { m_Arg6 = value; }
			get { return Convert.ToString(m_Arg6); }
		}

		public void SetArg6(bool value)
		{
			m_Arg6 = value;
			Trigger();
		}

		public void SetArg6(int value)
		{
			m_Arg6 = value;
			Trigger();
		}

		public void SetArg6(float value)
		{
			m_Arg6 = value;
			Trigger();
		}

		public void SetArg6(string value)
		{
			m_Arg6 = value;
			Trigger();
		}

		public void SetArg6(object value)
		{
			m_Arg6 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 7 fills {7}, with the same conversions and triggering as slot 0.
		/// </summary>
		public object arg7
		{
			set { m_Arg7 = value; }
			get { return m_Arg7; }
		}

		public int arg7int
		{
			set { m_Arg7 = value; }
			get { return Convert.ToInt32(m_Arg7); }
		}

		public float arg7float
		{
			set { m_Arg7 = value; }
			get { return Convert.ToSingle(m_Arg7); }
		}

		public bool arg7bool
		{
			set { m_Arg7 = value; }
			get { return Convert.ToBoolean(m_Arg7); }
		}

		public string arg7string
		{
			set { m_Arg7 = value; }
			get { return Convert.ToString(m_Arg7); }
		}

		public void SetArg7(bool value)
		{
			m_Arg7 = value;
			Trigger();
		}

		public void SetArg7(int value)
		{
			m_Arg7 = value;
			Trigger();
		}

		public void SetArg7(float value)
		{
			m_Arg7 = value;
			Trigger();
		}

		public void SetArg7(string value)
		{
			m_Arg7 = value;
			Trigger();
		}

		public void SetArg7(object value)
		{
			m_Arg7 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 8 fills {8}, with the same conversions and triggering as slot 0.
		/// </summary>
		public object arg8
		{
			set { m_Arg8 = value; }
			get { return m_Arg8; }
		}

		public int arg8int
		{
			set { m_Arg8 = value; }
			get { return Convert.ToInt32(m_Arg8); }
		}

		public float arg8float
		{
			set { m_Arg8 = value; }
			get { return Convert.ToSingle(m_Arg8); }
		}

		public bool arg8bool
		{
			set { m_Arg8 = value; }
			get { return Convert.ToBoolean(m_Arg8); }
		}

		public string arg8string
		{
			set { m_Arg8 = value; }
			get { return Convert.ToString(m_Arg8); }
		}

		public void SetArg8(bool value)
		{
			m_Arg8 = value;
			Trigger();
		}

		public void SetArg8(int value)
		{
			m_Arg8 = value;
			Trigger();
		}

		public void SetArg8(float value)
		{
			m_Arg8 = value;
			Trigger();
		}

		public void SetArg8(string value)
		{
			m_Arg8 = value;
			Trigger();
		}

		public void SetArg8(object value)
		{
			m_Arg8 = value;
			Trigger();
		}

		/// <summary>
		/// Slot 9 fills {9}, the highest placeholder the format can use.
		/// </summary>
		public object arg9
		{
			set { m_Arg9 = value; }
			get { return m_Arg9; }
		}

		public int arg9int
		{
			set { m_Arg9 = value; }
			get { return Convert.ToInt32(m_Arg9); }
		}

		public float arg9float
		{
			set { m_Arg9 = value; }
			get { return Convert.ToSingle(m_Arg9); }
		}

		public bool arg9bool
		{
			set { m_Arg9 = value; }
			get { return Convert.ToBoolean(m_Arg9); }
		}

		public string arg9string
		{
			set { m_Arg9 = value; }
			get { return Convert.ToString(m_Arg9); }
		}

		public void SetArg9(bool value)
		{
			m_Arg9 = value;
			Trigger();
		}

		public void SetArg9(int value)
		{
			m_Arg9 = value;
			Trigger();
		}

		public void SetArg9(float value)
		{
			m_Arg9 = value;
			Trigger();
		}

		public void SetArg9(string value)
		{
			m_Arg9 = value;
			Trigger();
		}

		public void SetArg9(object value)
		{
			m_Arg9 = value;
			Trigger();
		}

		/// <summary>
		/// Formats on every read, so the result reflects the current slots and format. A
		/// placeholder above {9} or a malformed format throws FormatException. For example, "{0}:
		/// {1:0.0}" with "Speed" and 3.14f gives "Speed: 3.1".
		/// </summary>
		public string value
		{
			get
			{
				return string.Format
				(
					m_Format,
					m_Arg0, m_Arg1, m_Arg2, m_Arg3, m_Arg4,
					m_Arg5, m_Arg6, m_Arg7, m_Arg8, m_Arg9
				);
			}
		}

		/// <summary>
		/// Format errors propagate from here, so with a faulty format each SetArgN call throws
		/// after its value has already been stored.
		/// </summary>
		public void Trigger()
		{
			onTrigger.Invoke(value);
		}

		#endregion
	}
}
