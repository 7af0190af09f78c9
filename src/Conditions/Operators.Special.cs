/*
 * Groups the terms between parentheses. SimplifyContent unwraps a single term, while a comma list
 * stays grouped for a function to take; solving such a group gives no value.
 */
namespace ValvoZa.Mind.Conditions
{
	[System.Diagnostics.DebuggerDisplay("BracketOperator [{DebuggerDisplay(),nq}]")]
	public class BracketOperator : ListOperator
	{
		public override int Order
		{
			get => 10;
		}

		public Term SimplifyContent()
		{
			if (this.Arguments.Count == 1)
			{
				return this.Arguments[0];
			}
			return this;
		}

		public override void Solve()
		{
			foreach (Term a in this.Arguments)
			{
				a.Solve();
			}

			if (this.Arguments.Count == 1 && this.Arguments[0].IsSolved)
			{
				this.SetValue(this.Arguments[0].TermValue);
			}
			else
			{
				this.SetNoValue();
			}
		}
	}
}
