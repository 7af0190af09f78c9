/*
 * SQL-style functions and the IN test, all built on FunctionOperator, whose argument list the
 * parser fills from the bracket after the name. Most solve through ListOperator.PrepareSolving,
 * which gives no value when any argument is unsolved, and then apply their own null rules. CONCAT
 * skips nulls; COALESCE, NVL and NVL2 choose by nullness; and TRIM, UPPER and LOWER map a null
 * string from GetString to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValvoZa.Mind.Conditions
{
	/// <summary>
	/// In list test
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("InListOperator [{DebuggerDisplay(),nq}]")]
	public class InListOperator : FunctionOperator
	{
		/// <summary>
		/// The tested value, taken by the parser from the term left of IN; Arguments hold the list.
		/// </summary>
		public Term Argument { get; set; }

		protected override int NumberOfArguments { get => -1; }

		public override IEnumerable<Term> SubTerms
		{
			get
			{
				if (this.Argument != null)
				{
					yield return this.Argument;
				}
				foreach (Term t in base.SubTerms)
				{
					yield return t;
				}
			}
		}

		/// <summary>
		/// Unsolved or null list entries are ignored. With x = 1, "x IN (1, NULL)" is true, and
		/// with x = 2 it is false, but "x IN (NULL)" has no entry to compare and gives no value, as
		/// does an unsolved left side. A null left side gives null.
		/// </summary>
		public override void Solve()
		{
			this.Argument.Solve();
			foreach (Term a in this.Arguments)
			{
				a.Solve();
			}
			if (this.Argument.IsSolved)
			{
				if (!this.Argument.TermValue.IsNull)
				{
					List<Term> solvedargs = new List<Term>(this.Arguments.Where(t => t.IsSolved && !t.TermValue.IsNull));
					if (solvedargs.Count > 0)
					{
						bool found = false;
						var lhs = this.Argument.TermValue.Value;
						foreach (Term ta in solvedargs)
						{
							// Equality is decided by Functions.AreEqual, and the first match ends
							// the search.
							if (Functions.AreEqual(lhs, ta.TermValue.Value, 0))
							{
								found = true; break;
							}
						}

						this.SetValue(found);
						return;

					}
				}
				else
				{
					this.SetNullValue();
					return;
				}
			}

			this.SetNoValue();
		}
	}

	/// <summary>
	/// Concatention function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ConcatOperator [{DebuggerDisplay(),nq}]")]
	public class ConcatenationOperator : FunctionOperator
	{
		protected override int NumberOfArguments { get => -1; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				bool bSolved = false;
				StringBuilder sb = new StringBuilder();
				foreach (Term a in this.Arguments)
				{
					// Null arguments are skipped, so CONCAT('a', NULL, 'b') gives "ab"; the result
					// is null only when every argument is null or there are none.
					if (!a.TermValue.IsNull)
					{
						sb.Append(a.TermValue.GetString());
						bSolved = true;
					}
				}
				if (bSolved)
				{
					this.SetValue(sb.ToString());
					return;
				}
				else
				{
					this.SetNullValue();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Coalesce function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("CoalesceOperator [{DebuggerDisplay(),nq}]")]
	public class CoalesceOperator : FunctionOperator
	{
		protected override int NumberOfArguments { get => -1; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				// Takes the first non-null argument value; when all arguments are null, or there
				// are none, the result is null.
				Term a = this.Arguments.Where(t => !t.TermValue.IsNull).FirstOrDefault();
				if (a != null)
				{
					this.SetTermValue(a.TermValue);
				}
				else
				{
					this.SetNullValue();
				}
			}
		}
	}

	/// <summary>
	/// NVL function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("NvlOperator [{DebuggerDisplay(),nq}]")]
	public class NvlOperator : FunctionOperator
	{
		protected override int NumberOfArguments { get => 2; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				Term t1 = this.Arguments[0];
				Term t2 = this.Arguments[1];

				TermValue value;
				// NVL(a, b) gives a unless it is null, and then gives b.
				if (t1.TermValue.IsNull)
				{
					value = t2.TermValue;
				}
				else
				{
					value = t1.TermValue;
				}
				this.SetTermValue(value);

				return;
			}
		}
	}

	/// <summary>
	/// NVL2 function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Nvl2Operator [{DebuggerDisplay(),nq}]")]
	public class Nvl2Operator : FunctionOperator
	{
		protected override int NumberOfArguments { get => 3; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				Term t1 = this.Arguments[0];
				Term t2 = this.Arguments[1];
				Term t3 = this.Arguments[2];

				TermValue value;
				// NVL2(a, b, c) gives c when a is null, otherwise b.
				if (t1.TermValue.IsNull)
				{
					value = t3.TermValue;
				}
				else
				{
					value = t2.TermValue;
				}
				this.SetTermValue(value);
				return;
			}
		}
	}

	/// <summary>
	/// TRIM function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("TrimOperator [{DebuggerDisplay(),nq}]")]
	public class TrimOperator : FunctionOperator
	{
		protected override int NumberOfArguments { get => 1; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				string val = this.Arguments[0].TermValue.GetString();
				if (val != null)
				{
					// Removes leading and trailing white space.
					this.SetValue(val.Trim());
				}
				else
				{
					this.SetNullValue();
				}
				return;
			}
		}
	}

	/// <summary>
	/// UPPER function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("UpperOperator [{DebuggerDisplay(),nq}]")]
	public class UpperOperator : FunctionOperator
	{
		protected override int NumberOfArguments { get => 1; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				string val = this.Arguments[0].TermValue.GetString();
				if (val != null)
				{
					// ToUpper here and ToLower in LOWER use the current culture.
					this.SetValue(val.ToUpper());
				}
				else
				{
					this.SetNullValue();
				}
				return;
			}
		}
	}

	/// <summary>
	/// LOWER function operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("LowerOperator [{DebuggerDisplay(),nq}]")]
	public class LowerOperator : FunctionOperator
	{
		protected override int NumberOfArguments { get => 1; }

		public override void Solve()
		{
			if (PrepareSolving())
			{
				string val = this.Arguments[0].TermValue.GetString();
				if (val != null)
				{
					this.SetValue(val.ToLower());
				}
				else
				{
					this.SetNullValue();
				}
				return;
			}
		}
	}
}
