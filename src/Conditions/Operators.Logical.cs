/*
 * Operators that test one operand. NOT negates the operand's boolean and gives null for a null
 * operand. IS NULL and IS NOT NULL are postfix, taking the term on their left, and give true or
 * false for any solved operand, even a null one.
 */
namespace ValvoZa.Mind.Conditions
{
	/// <summary>
	/// NOT on term
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("NotOperator [{DebuggerDisplay(),nq}]")]
	public class NotOperator : UnaryOperator
	{
		public override int Order
		{
			get => 29;
		}
		public override void Solve()
		{
			if (PrepareSolving(true))
			{
				this.SetValue(!this.Argument.TermValue.GetBool());
			}
		}
	}

	/// <summary>
	/// ISNULL after the operand
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("IsNullOperator [{DebuggerDisplay(),nq}]")]
	public class IsNullOperator : UnaryOperator
	{
		/// <summary>
		/// Makes the parser take this operator's operand from the left.
		/// </summary>
		public override bool IsPrefix { get => false; }
		public override int Order
		{
			get => 20;
		}
		public override void Solve()
		{
			if (PrepareSolving(false))
			{
				this.SetValue(this.Argument.TermValue.IsNull);
			}
		}
	}

	/// <summary>
	/// ISNOTNULL after the operand
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("IsNotNullOperator [{DebuggerDisplay(),nq}]")]
	public class IsNotNullOperator : UnaryOperator
	{
		public override bool IsPrefix { get => false; }
		public override int Order
		{
			get => 20;
		}
		public override void Solve()
		{
			if (PrepareSolving(false))
			{
				this.SetValue(!this.Argument.TermValue.IsNull);
			}
		}
	}
}
