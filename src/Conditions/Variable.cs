/*
 * A named term whose value comes from Term.FillValues; its debugger text adds the name.
 */
using System.Diagnostics;

namespace ValvoZa.Mind.Conditions
{
	[DebuggerDisplay("Variable [{DebuggerDisplay(),nq}]")]
	public class Variable : Term
	{
		public string Name { get; private set; }

		public Variable(string Name)
		{
			this.Name					= Name;
		}

		public override string DebuggerDisplay()
		{
			return Name + " " + base.DebuggerDisplay();
		}
	}
}
