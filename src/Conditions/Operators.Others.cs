/*
 * Binary operators for string concatenation with ||, comparison, LIKE matching, and AND/OR. Each
 * solves both operands first. ||, comparisons and AND/OR leave null operands to their own logic,
 * while LIKE turns a null operand into a null result.
 */
using System;
using System.Text;

namespace ValvoZa.Mind.Conditions
{
	/// <summary>
	/// || operator
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ConcatenationOperator [{DebuggerDisplay(),nq}]")]
	public class Concatenation2Operator : BinaryOperator
	{
		public override int Order => 49;

		public override void Solve()
		{
			// Nulls do not propagate here: a null operand is passed through GetString like any
			// other value.
			if (PrepareSolving(false))
			{
				string value1 = this.Argument1.TermValue.GetString();
				string value2 = this.Argument2.TermValue.GetString();
				this.SetValue(value1 + value2);
			}
		}
	}

	/// <summary>
	/// Comparison of terms
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("ComparisionOperator [{Operator,nq}: {DebuggerDisplay(),nq}]")]
	public class ComparisionOperator : BinaryOperator
	{
		public string Operator { get; set; }

		/// <summary>
		/// Each ordering operator has its own Order, so in "a &lt; b &gt;= c" the '&lt;' (61)
		/// groups before '&gt;=' (64). The "==" and "&lt;&gt;" cases cover spellings that
		/// CombineOperators already rewrites to "=" and "!=".
		/// </summary>
		public override int Order
		{
			get
			{
				switch (this.Operator)
				{
					case "=":
					case "==": return 71;
					case "<": return 61;
					case ">": return 63;
					case "<=": return 62;
					case ">=": return 64;
					case "!=":
					case "<>": return 72;
					default: return 80;
				}
			}
		}
		public override void Solve()
		{
			if (PrepareSolving(false))
			{
				// Functions.Compare receives the raw values, nulls included, and the sign of its
				// result selects the answer.
				var i = Functions.Compare(this.Argument1.TermValue.Value, this.Argument2.TermValue.Value);

				switch (this.Operator)
				{
					case "=":
					case "==":
						this.SetValue(i == 0);
						break;
					case "<":
						this.SetValue(i < 0);
						break;
					case ">":
						this.SetValue(i > 0);
						break;
					case "<=":
						this.SetValue(i <= 0);
						break;
					case ">=":
						this.SetValue(i >= 0);
						break;
					case "!=":
					case "<>":
						this.SetValue(i != 0);
						break;
					default:
						this.SetNoValue();
						break;
				}
			}
		}
	}

	[System.Diagnostics.DebuggerDisplay("LikeOperator [{DebuggerDisplay(),nq}]")]
	public class LikeOperator : BinaryOperator
	{
		/// <summary>
		/// LIKE (71) binds as loosely as "=", after arithmetic and "||" (49), so "a LIKE b || c"
		/// takes b || c as the pattern.
		/// </summary>
		public override int Order => 71;

		public override void Solve()
		{
			if (PrepareSolving(true))
			{
				string value1 = this.Argument1.TermValue.GetString();
				string value2 = this.Argument2.TermValue.GetString();
				this.SetValue(Functions.MatchesUsingWildcards(value1, value2, "%", "_", true));
			}
		}
	}


	/// <summary>
	/// Logical operator AND or OR
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("LogicalOperator [{Operator,nq}: {DebuggerDisplay(),nq}]")]
	public class LogicalOperator : BinaryOperator
	{
		public string Operator { get; set; }

		/// <summary>
		/// AND (111) is swept before OR (121), so "a OR b AND c" becomes a OR (b AND c).
		/// </summary>
		public override int Order
		{
			get
			{
				switch (this.Operator)
				{
					case "AND": return 111;
					case "OR": return 121;
					default: return 130;
				}
			}
		}

		/// <summary>
		/// Uses three-valued evaluation: AND is false as soon as one solved side is false, and OR
		/// is true as soon as one solved side is true, even if the other side has no value, e.g. "x
		/// AND 1 = 2" is false with x unknown. Otherwise both sides must be solved.
		/// </summary>
		public override void Solve()
		{
			this.Argument1.Solve();
			this.Argument2.Solve();

			bool bSolved1 = this.Argument1.IsSolved;
			bool bSolved2 = this.Argument2.IsSolved;

			bool bValue1 = bSolved1 && this.Argument1.TermValue.GetBool();
			bool bValue2 = bSolved2 && this.Argument2.TermValue.GetBool();
			// Do dynamic evaluation

			if (this.Operator == "AND")
			{
				if ((bSolved1 && !bValue1) || (bSolved2 && !bValue2))
				{
					this.SetValue(false);
					return;
				}
			}
			else if (this.Operator == "OR")
			{
				if ((bSolved1 && bValue1) || (bSolved2 && bValue2))
				{
					this.SetValue(true);
					return;
				}
			}

			if (bSolved1 && bSolved2)
			{
				if (this.Operator == "AND")
				{
					this.SetValue(bValue1 & bValue2);
				}
				else if (this.Operator == "OR")
				{
					this.SetValue(bValue1 | bValue2);
				}
				else
				{
					this.SetNoValue();
				}
			}
			else
			{
				this.SetNoValue();
			}
		}
	}
}
