using System;
using System.Linq;
using ValvoZa.Mind.Conditions;

namespace ValvoZa.Mind.Example
{
	/// <summary>
	/// Evaluates a condition against NAME=VALUE variables, e.g. "A * 2 > B" A=3 B=5 prints True.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: ValvoZa.Mind.Example.exe \"CONDITION\" [NAME=VALUE ...]");
				return 2;
			}
			try
			{
				Term term = ConditionParser.Parse(args[0]);
				// Parse upper-cases variable names, so the names given here are upper-cased too.
				term.FillValues(args.Skip(1).Select(a => a.Split(new[] { '=' }, 2))
					.ToDictionary(p => p[0].ToUpperInvariant(), p => (object)(p.Length > 1 ? p[1] : null)));
				term.Solve();
				Console.WriteLine(!term.IsSolved ? "not solved" : term.TermValue.GetString() ?? "NULL");
				return 0;
			}
			catch (ParserException ex)
			{
				Console.WriteLine(ex.InnerException == null ? ex.Message : ex.Message + " " + ex.InnerException.Message);
				return 1;
			}
		}
	}
}
