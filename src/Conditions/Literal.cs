/*
 * A term fixed at construction: always solved, never reduced, and rejecting any later change of
 * value.
 */
using System;
using System.Diagnostics;

namespace ValvoZa.Mind.Conditions
{
	[DebuggerDisplay("Literal [{DebuggerDisplay(),nq}]")]
	public class Literal : Term
	{
		public Literal()
		{
			// Calls the base setter, because this class's override throws.
			base.SetNullValue();
		}
		public Literal(Object o)
		{
			base.SetValue(o);
		}
		public Literal(TermValue v)
		{
			TermValue		= v;
		}

		public override Boolean CanBeReduced
		{
			get
			{
				return false;
			}
		}
		public override Boolean IsSolved
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Empty, so resetting a tree keeps literal values.
		/// </summary>
		public override void ResetValues()
		{
		}
		public override void SetValue(Object o)
		{
			throw new InvalidOperationException();
		}
		public override void SetNullValue()
		{
			throw new InvalidOperationException();
		}
		protected override void SetTermValue(TermValue v)
		{
			throw new InvalidOperationException();
		}
	}
}
