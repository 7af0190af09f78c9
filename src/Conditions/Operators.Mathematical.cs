namespace ValvoZa.Mind.Conditions
{
	[System.Diagnostics.DebuggerDisplay("ArithmeticOperator [{Operator,nq}: {DebuggerDisplay(),nq}]")]
	public class ArithmeticOperator : BinaryOperator
	{
		public string Operator { get; set; }

		/// <summary>
		/// Lower Order binds tighter, so "*" and "/" bind before "+" and "-". Operators of one
		/// precedence share an Order, so one sweep takes them left to right, e.g. "a / b * c" is
		/// (a / b) * c.
		/// </summary>
		public override int Order
		{
			get
			{
				switch (this.Operator)
				{
					case "+": return 41;
					case "-": return 41;
					case "*": return 31;
					case "/": return 31;
					default: return 50;
				}
			}
		}
		public override void Solve()
		{
			if (PrepareSolving(true))
			{
				double value1 = this.Argument1.TermValue.GetDouble();
				double value2 = this.Argument2.TermValue.GetDouble();

				switch (this.Operator)
				{
					case "+":
						this.SetValue(value1 + value2);
						break;
					case "-":
						this.SetValue(value1 - value2);
						break;
					case "*":
						this.SetValue(value1 * value2);
						break;
					case "/":
						// Division by zero is not checked and gives double infinity or NaN.
						this.SetValue(value1 / value2);
						break;
					default:
						this.SetNoValue();
						break;
				}
			}
		}
	}
}
