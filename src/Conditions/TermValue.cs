/*
 * Wraps a term's result, keeping a null value apart from a real one and converting it on request
 * to bool, double, string or an exact type. Equality treats two nulls as equal and otherwise
 * defers to Functions.AreEqual.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace ValvoZa.Mind.Conditions
{
	[DebuggerDisplay("TermValue [{DebuggerDisplay(),nq}]")]
	public class TermValue : IEquatable<TermValue>
	{
		/// <summary>
		/// Returns a new instance on each read.
		/// </summary>
		public static TermValue		NullValue										{ get { return new TermValue(); } }

		public Boolean IsNull { get; protected set; }
		public object Value { get; protected set; }
		public Type ValueType
		{
			get
			{
				if (Value != null) return Value.GetType();
				return null;
			}
		}

		public TermValue()
		{
			IsNull						= true;
		}
		public TermValue(Object value)
		{
			Value						= value;
			IsNull						= value == null;
		}

		public Boolean Equals(TermValue other)
		{
			if (other != null)
			{
				if (IsNull) return other.IsNull;
				if (other.IsNull) return IsNull;
				if (other != null) return Functions.AreEqual(this.Value, other.Value);
			}
			return false;
		}
		/// <summary>
		/// Null values all hash to 0, matching Equals treating them as equal.
		/// </summary>
		public override Int32 GetHashCode()
		{
			if (IsNull || Value == null)
				return 0;
			return Value.GetHashCode();
		}

		public override Boolean Equals(Object obj)
		{
			TermValue other				= obj as TermValue;
			if (other != null)
				return Equals(other);

			return base.Equals(obj);
		}
		public String DebuggerDisplay()
		{
			if (IsNull)
				return "is null";

			if (Value == null)
				return "null";

			return "\"" + GetString() + "\"";
		}

		public Boolean GetBool()
		{
			if (!IsNull)
				if (ValueType == typeof(Boolean)) return (Boolean)Value; else return Functions.StringToBool(Value.ToString());
			return false;
		}
		public Double GetDouble()
		{
			if (!IsNull)
				if (ValueType == typeof(Double)) return (Double)Value; else return Functions.StringToDouble(Value.ToString());
			return Double.NaN;
		}
		public String GetString()
		{
			if (!IsNull)
			{
				Type t					= ValueType;
				if (t == typeof(String)) return (String)Value;
				// Invariant culture keeps 1.5 as "1.5" whatever the current culture.
				if (t == typeof(Double)) return ((Double)Value).ToString(CultureInfo.InvariantCulture);
				else return Value.ToString();
			}
			return null;
		}

		public T GetValue<T>()
		{
			// Only an exact type match returns the value; an Int32 asked for as Int64 gives 0.
			if (!IsNull)
				if (ValueType == typeof(T)) return (T)Value;
				else return default(T);
			return default(T);
		}
	}
}
