/*
 * Base of the expression tree: a term is solved once TermValue is non-null, and subclasses
 * override SubTerms, Reduce and Solve to walk their children. Variables found among the sub terms
 * can be filled from a function or a dictionary before solving.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvoZa.Mind.Conditions
{
	public abstract class Term
	{
		public virtual Boolean		CanBeReduced			{ get { return true; } }

		public virtual Boolean		IsSolved				{ get { return (TermValue != null); } }
		
		public TermValue			TermValue				{ get; protected set; }

		public virtual IEnumerable<Term>				SubTerms			{ get { yield break; } }
		public IEnumerable<Variable>					VariableSubTerms	{ get { return SubTerms.OfType<Variable>(); } }

		public void FillValues(Func<String, TermValue> f)
		{
			// A null from f, like a key missing from the dictionary below, leaves the variable
			// unchanged.
			foreach (Variable variable in VariableSubTerms)
			{
				TermValue tv		= f(variable.Name);
				if (tv != null)
					variable.TermValue = tv;
			}
		}
		public void FillValues(IDictionary<String, Object> d)
		{
			foreach (Variable variable in VariableSubTerms)
			{
				Object o;
				if (d.TryGetValue(variable.Name, out o))
					variable.TermValue		= new TermValue(o);
			}
		}
		public virtual void Reduce()
		{
		}
		public virtual void ResetValues()
		{
			SetNoValue();
			foreach (Term t in SubTerms)
				t.ResetValues();
		}
		/// <summary>
		/// A null TermValue means unsolved, unlike SetNullValue, which solves the term with a null
		/// value.
		/// </summary>
		public virtual void SetNoValue()
		{
			TermValue						= null;
		}
		public virtual void SetNullValue()
		{
			TermValue						= ValvoZa.Mind.Conditions.TermValue.NullValue;
		}
		public virtual void SetValue(Object o)
		{
			TermValue						= new TermValue(o);
		}
		protected virtual void SetTermValue(TermValue v)
		{
			TermValue						= v;
		}

		public virtual void Solve()
		{
		}
		public virtual String DebuggerDisplay()
		{
			if (IsSolved)
				return TermValue == null ? "null" : TermValue.DebuggerDisplay();
			else
				return "not solved";
		}
		public override String ToString()
		{
			return GetType().Name + " [" + DebuggerDisplay() + "]";
		}
	}
}
