/*
 * Checks the condition language end to end by parsing, filling variables, solving and reading the
 * value, as the helper below does for every case. The cases cover operator precedence and
 * associativity, NULL handling, LIKE patterns, CASE and the built-in functions. They also show
 * that numbers and numeric text compare as numbers and that malformed input throws
 * ParserException. A last case covers Tokenizer.Transform, which rewrites tokens and leaves
 * everything else as it was.
 */
using System.Collections.Generic;
using ValvoZa.Mind.Conditions;
using Xunit;

namespace ValvoZa.Mind.Tests
{
	public class ConditionTests
	{
		/// <summary>
		/// As a caller uses the parser: Parse, FillValues, Solve, then read the value.
		/// </summary>
		private static object Evaluate(string condition, Dictionary<string, object> values = null)
		{
			Term term = ConditionParser.Parse(condition);
			term.FillValues(values ?? new Dictionary<string, object>());
			term.Solve();
			// A condition that did not solve fails here rather than returning a misleading null.
			Assert.True(term.IsSolved);
			return term.TermValue.Value;
		}

		[Theory]
		[InlineData("A * 2 > B", true)]
		[InlineData("A > 2 AND B < 5 OR C = 'x'", true)]
		[InlineData("NOT (A > 2) OR A IS NULL", false)]
		[InlineData("D IS NULL AND A IS NOT NULL", true)]
		[InlineData("C IN ('y', 'x')", true)]
		[InlineData("C LIKE 'X%'", true)]
		[InlineData("NAME LIKE 'Jo_n'", true)]
		[InlineData("NAME LIKE 'Jo_'", false)]
		[InlineData("NAME LIKE 'J' || '%'", true)]
		[InlineData("A * -B < -A", true)]
		[InlineData("COALESCE(D, -1)", -1d)]
		[InlineData("CASE A WHEN 1 THEN 'one' WHEN 3 THEN 'three' ELSE 'other' END", "three")]
		[InlineData("CASE A WHEN 1 THEN 'one' ELSE 'other' END", "other")]
		[InlineData("CONCAT(C, NULL, NAME)", "xJohn")]
		[InlineData("COALESCE(D, NULL, C)", "x")]
		[InlineData("NVL(D, 'none')", "none")]
		[InlineData("NVL2(C, 'set', 'unset')", "set")]
		[InlineData("UPPER(TRIM(SPACED)) || LOWER(NAME)", "ABjohn")]
		public void ConditionsWithVariablesSolve(string condition, object expected)
		{
			// B is text and A an int, so the comparisons below also test mixing numeric text with
			// numbers; D is present but null, which is not the same as a missing variable.
			var values = new Dictionary<string, object> {
				{ "A", 3 }, { "B", "5" }, { "C", "x" }, { "D", null }, { "NAME", "John" }, { "SPACED", "  ab " }
			};
			// C LIKE 'X%' is true for "x", so LIKE ignores case, and NAME LIKE 'J' || '%' only
			// holds if || joins the pattern before LIKE applies it. A * -B < -A is -15 < -3.
			// CONCAT skips NULL arguments.
			Assert.Equal(expected, Evaluate(condition, values));
		}

		/// <summary>
		/// Right association would give 5 and 2 for the first two cases, so 11 and 8 prove
		/// evaluation from the left; literals come back as double.
		/// </summary>
		[Theory]
		[InlineData("10 - 2 + 3", 11d)]
		[InlineData("8 / 2 * 2", 8d)]
		[InlineData("2 + 3 * 4", 14d)]
		[InlineData("-2 + 5", 3d)]
		public void ArithmeticKeepsPrecedenceAndAssociatesToTheLeft(string condition, double expected)
		{
			Assert.Equal(expected, Evaluate(condition));
		}

		[Fact]
		public void NumbersAndNumericTextCompareAsNumbers()
		{
			Assert.Equal(true, Evaluate("A = 2", new Dictionary<string, object> { { "A", 2 } }));
			// As text "10" sorts before "9", so True here shows the numeric comparison was used.
			Assert.Equal(true, Evaluate("'10' > 9"));
			Assert.Equal(true, Evaluate("'abc' < 'abd'"));
			Assert.Equal(false, Evaluate("A = 2", new Dictionary<string, object> { { "A", null } }));
			// A long variable matches the literal 2.0, so the numeric type does not matter.
			Assert.Equal(true, Evaluate("A IN (1, 2.0)", new Dictionary<string, object> { { "A", 2L } }));
		}

		[Fact]
		public void DecimalCommaInAVariableIsANumber()
		{
			// "1,5" is read with the comma as decimal separator: 1.5 + 1 = 2.5.
			Assert.Equal(2.5, Evaluate("A + 1", new Dictionary<string, object> { { "A", "1,5" } }));
		}

		[Fact]
		public void NullPropagatesThroughArithmetic()
		{
			Assert.Null(Evaluate("A + 1", new Dictionary<string, object> { { "A", null } }));
		}

		[Theory]
		[InlineData("")]
		[InlineData("A B")]
		[InlineData("'abc")]
		[InlineData("CASE A THEN 1 END")]
		[InlineData("NVL(A)")]
		[InlineData("A AND")]
		public void ParserRejectsMalformedConditions(string condition)
		{
			// The cases are: empty input, two operands with no operator, an unterminated string,
			// CASE without WHEN, NVL with one argument, and AND without a right operand.
			Assert.Throws<ParserException>(() => ConditionParser.Parse(condition));
		}

		[Fact]
		public void TokenizerTransformReplacesTokensAndKeepsTheRest()
		{
			var result = new Tokenizer("a + b1  = 'a'").Transform(t => t == "a" ? "X" : t == "b1" ? "Y" : t);
			// The quoted 'a' stays as it is and the double space survives, so Transform only
			// touches identifier tokens and copies the rest of the text verbatim.
			Assert.Equal("X + Y  = 'a'", result);
		}
	}
}
