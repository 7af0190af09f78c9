/*
 * Picks a value by comparing an argument term with WHEN keys: the THEN term paired with the first
 * matching key gives the result, or else an optional fallback term does. Keys and values sit in
 * parallel lists, with index i forming one branch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ValvoZa.Mind.Conditions
{
	[DebuggerDisplay("CaseOperator [{DebuggerDisplay(),nq}]")]
	public class CaseOperator : Term, IOperator
	{
		/// <summary>
		/// Only AddWhenExpression appends, keeping this list and lArgumentValues equal in length.
		/// </summary>
		private readonly List<Term> lArgumentKeys		= new List<Term>();
		private readonly List<Term> lArgumentValues		= new List<Term>();

		public int Order { get { return 11; } }

		public Term Argument { get; set; }
		public Term ElseTerm { get; set; }

		public override Boolean IsSolved
		{
			get
			{
				return !AllTerms.Where(a => !a.IsSolved).Any() && base.IsSolved;
			}
		}
		private IEnumerable<Term> AllTerms
		{
			get 
			{ 
				yield return Argument;

				foreach (Term t in lArgumentKeys)
					yield return t;

				foreach (Term t in lArgumentValues)
					yield return t;

				if (ElseTerm != null)
					yield return ElseTerm;
			}
		}
		
		public override IEnumerable<Term> SubTerms
		{
			get
			{
				// Each child is followed by its own sub terms, which lists the whole tree below
				// depth first.
				foreach (Term t in AllTerms)
				{
					yield return t;
					foreach (Term subsub in t.SubTerms)
						yield return subsub;
				}
			}
		}
		public void AddWhenExpression(Term when, Term then)
		{
			lArgumentKeys.Add(when);
			lArgumentValues.Add(then);
		}
		public override void Reduce()
		{
			// Solved, reducible children become Literals of their value; the others reduce their
			// own children.
			if (Argument.IsSolved && Argument.CanBeReduced)
				Argument = new Literal(Argument.TermValue);
			else
				Argument.Reduce();

			for (Int32 i = 0; i < lArgumentKeys.Count; i++)
			{
				Term t				= lArgumentKeys[i];
				if (t.IsSolved && t.CanBeReduced)
					lArgumentKeys[i] = new Literal(t.TermValue);
				else
					t.Reduce();

				t = lArgumentValues[i];
				if (t.IsSolved && t.CanBeReduced)
					lArgumentValues[i] = new Literal(t.TermValue);
				else
					t.Reduce();
			}
			if (ElseTerm != null)
			{
				if (ElseTerm.IsSolved && ElseTerm.CanBeReduced)
					ElseTerm = new Literal(ElseTerm.TermValue);
				else
					ElseTerm.Reduce();
			}
		}
		public override void Solve()
		{
			foreach (Term t in AllTerms)
				t.Solve();

			if (Argument.IsSolved)
			{
				if (!Argument.TermValue.IsNull)
				{
					Object oArgument	= Argument.TermValue.Value;

					for (Int32 i = 0; i < lArgumentKeys.Count; i++)
					{
						Term tKey		= lArgumentKeys[i];
						// The first solved key equal to the argument wins: argument 2 with keys 1
						// and 2 picks the second value.
						if (tKey.IsSolved && Functions.AreEqual(oArgument, tKey.TermValue.Value, 0d))
						{
							SetTermValue(lArgumentValues[i].TermValue);
							return;
						}
					}

					if (ElseTerm != null && ElseTerm.IsSolved)
					{
						SetTermValue(ElseTerm.TermValue);
						return;
					}
				}
				else
				{
					// A null argument yields a null result without trying any key.
					SetNullValue();
					return;
				}
			}
			// Reached when the argument is unsolved or nothing matched.
			SetNoValue();
		}
	}
}
