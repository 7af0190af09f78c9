/*
 * Turns a condition string into a single Term tree. Parse runs the Tokenizer's tokens through
 * CombineOperators, which merges multi-token operators, and hands the list to ParseSubCondition.
 * That method works in passes over a flat list of terms: brackets and CASE blocks recurse into
 * their own ranges, list operators take the following bracket as arguments, standalone signs
 * become unary, operators take their nearest neighbours in ascending Order sweeps, and constant
 * parts are folded. Consumed slots are set to null rather than removed, and NextElement and
 * PreviousElement skip those holes. The abstract operator bases below supply operand storage,
 * SubTerms walks and the PrepareSolving and Reduce helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValvoZa.Mind.Conditions
{
	public static class ConditionParser
	{
		/// <summary>
		/// Matches plain decimals with an optional sign and a '.' or ',' separator, with digits
		/// required after the separator: "12", "-1.5", "0,25" and ".5" match; "5." and "1e3" do
		/// not, so they become variables.
		/// </summary>
		internal static readonly Regex rNumber = new Regex("^[-+]?[0-9]*[.,]?[0-9]+$");

		/// <summary>
		/// Helper method converting two-character tokens into one token (e.g. '=' followed by '=' into '==', or 'IS' followed by 'NOT' followed by 'NULL' into 'IS NOT NULL')
		/// </summary>
		/// <param name="tokens">List of tokens</param>
		/// <returns>List of tokens with combined tokens</returns>
		private static IEnumerable<string> CombineOperators(IEnumerable<string> tokens)
		{
			IEnumerator<string> eToken = tokens.GetEnumerator();

			while (eToken.MoveNext())
			{
				string currentToken = eToken.Current;

				// Tokens that cannot start a combined operator pass straight through, and IS is
				// matched case-insensitively. Running out of input here ends the whole sequence.
				while (
					currentToken != "=" && currentToken != "!" && currentToken != ">"
					&& currentToken != "<"
					&& currentToken != "|"
					&& !currentToken.ToUpper().Equals("IS"))
				{
					yield return currentToken;

					if (eToken.MoveNext())
					{
						currentToken = eToken.Current;
					}
					else
					{
						yield break;
					}
				}

				if (eToken.MoveNext())
				{
					string nextToken = eToken.Current;
					bool bCombine = false;

					// Search first token for operators
					if (currentToken == "=")
					{
						bCombine = nextToken == "=";
					}
					else if (currentToken == "!")
					{
						bCombine = nextToken == "=";
					}
					else if (currentToken == ">")
					{
						bCombine = nextToken == "=";
					}
					else if (currentToken == "<")
					{
						bCombine = nextToken == "=" || nextToken == ">";
					}
					else if (currentToken == "|")
					{
						bCombine = nextToken == "|";
					}
					else if (currentToken.ToUpper().Equals("IS"))
					{
						// IS, NOT and NULL are matched ignoring case and emitted as the exact
						// strings "IS NULL" and "IS NOT NULL" that ParseSubCondition looks for.
						bool bNot = false;
						// Combine IS NOT into one operator
						if (nextToken.ToUpper().Equals("NOT"))
						{
							bNot = true;
							if (eToken.MoveNext())
							{
								nextToken = eToken.Current;
							}
							else
							{
								yield return currentToken;
								yield return nextToken;
								continue;
							}
						}
						// Combine ISNULL into one operator
						if (nextToken.ToUpper().Equals("NULL"))
						{
							if (bNot)
							{
								yield return "IS NOT NULL";
							}
							else
							{
								yield return "IS NULL";
							}
							continue;
						}
					}

					// When the tokens are not a known pair, both go out unchanged and scanning
					// resumes after the second one.
					if (!bCombine)
					{
						yield return currentToken;
						yield return nextToken;
						continue;
					}

					// Combine operators
					String strCombined = currentToken + nextToken;

					// Rewrites "==" to "=" and "<>" to "!=", so the parser meets only one spelling
					// of each.
					if (strCombined == "==")
					{
						strCombined = "=";
					}
					else if (strCombined == "<>")
					{
						strCombined = "!=";
					}

					yield return strCombined;
				}
				else
				{
					yield return currentToken;
					yield break;
				}
			}
		}

		/// <summary>
		/// Parse condition into tree of text, variables and operations
		/// </summary>
		/// <param name="condition">Condition to parse</param>
		/// <returns>Tree of associations</returns>
		public static Term Parse(String condition)
		{
			return Parse(condition, true);
		}

		/// <summary>
		/// Parse condition into tree of text, variables and operations
		/// </summary>
		/// <param name="condition">Condition to parse</param>
		/// <param name="bUseUpperCaseVariables">Change all variable names to Uppercase</param>
		/// <returns>Tree of associations</returns>
		public static Term Parse(String condition, bool bUseUpperCaseVariables)
		{
			// The token list is built before the try block, so failures while tokenizing or
			// combining are not wrapped in a ParserException.
			List<string> tokens = new List<string>(CombineOperators(new Tokenizer(condition)));

			List<Term> result;
			try
			{
				// An empty token list gives the range 0..-1, which yields no terms and leads to
				// the "Condition is empty!" error below.
				result = new List<Term>(ParseSubCondition(tokens, 0, tokens.Count - 1, bUseUpperCaseVariables));
			}
			catch (Exception exc)
			{
				throw new ParserException("Error parsing condition", exc);
			}

			if (result.Count == 0)
			{
				throw new ParserException("Condition is empty!");
			}
			else if (result.Count > 1)
			{
				throw new ParserException("List of multiple terms without any operator or function associated with them!");
			}
			else
			{
				return result.First();
			}
		}

		/// <summary>
		/// Returns the index of the first non-null slot after currentToken, or -1; null slots hold
		/// terms already taken as operands. The search starts at currentToken + 1, so any hit is at
		/// least 1 and the callers' &gt; 0 tests mean "found".
		/// </summary>
		private static int NextElement<T>(List<T> l, int currentToken)
		{
			for (int i = currentToken + 1; i < l.Count; i++)
			{
				if (l[i] != null)
				{
					return i;
				}
			}
			return -1;
		}

		private static int PreviousElement<T>(List<T> l, int currentToken)
		{
			for (int i = currentToken - 1; i >= 0; i--)
			{
				if (l[i] != null)
				{
					return i;
				}
			}
			return -1;
		}

		static IEnumerable<Term> ParseSubCondition(List<string> tokens, int startToken, int endToken, bool bUseUpperCaseVariables)
		{
			// Holds one slot per term, and a bracket or CASE block fills one slot for all its
			// tokens. Later passes set slots to null so that indexes stay stable.
			List<Term> resultTokens = new List<Term>(tokens.Count);
			// Signs that follow a comma, e.g. "COALESCE(a, -1)"; the comma itself leaves no term.
			HashSet<Term> signsAfterComma = new HashSet<Term>();

			for (int t = startToken; t <= endToken; t++)
			{
				string token = tokens[t];
				string upperToken = token.ToUpperInvariant();

				// Commas leave no term; each argument inside a bracket becomes its own term, kept
				// in order.
				if (upperToken == null || upperToken == ",")
				{
					continue;
				}

				else if (upperToken == "(")
				{
					// Finds the matching ')' by counting depth. Afterwards t rests on that ')' and
					// the outer loop's t++ skips it. With no matching ')' the group runs to the
					// end of the token list.
					t++;
					int subStart = t;
					int subends = 0;
					for (; t < tokens.Count; t++)
					{
						upperToken = tokens[t];
						if (upperToken == "(")
						{
							subends++;
						}
						else if (upperToken == ")")
						{
							if (subends <= 0)
							{
								break;
							}
							subends--;
						}
					}
					int subEnd = t - 1;
					BracketOperator co = new BracketOperator();
					co.Arguments.AddRange(ParseSubCondition(tokens, subStart, subEnd, bUseUpperCaseVariables));
					// A single inner term is stored unwrapped; a comma list stays in the
					// BracketOperator so that a preceding function or IN can spread it as its
					// arguments.
					resultTokens.Add(co.SimplifyContent());
				}
				else if (upperToken == "CASE")
				{
					// Tokens from here up to the first WHEN form the operand of a simple CASE.
					// Nested CASE...END pairs are counted in caseEnds and left to the recursive
					// parses. Each *Start index is -1 while its section is closed and t + 1,
					// always positive, once it is open.
					t++;
					int caseStart = t;
					int caseEnds = 0;
					int whenStart = -1;
					int thenStart = -1;
					int elseStart = -1;
					Term whenTerm = null;

					CaseOperator caseOperator = new CaseOperator();
					resultTokens.Add(caseOperator);

					for (; t < tokens.Count; t++)
					{
						upperToken = tokens[t].ToUpperInvariant();
						if (upperToken == "CASE")
						{
							caseEnds++;
						}
						else if (upperToken == "END")
						{
							if (caseEnds > 0)
							{
								caseEnds--;
							}
							else
							{
								// The closing END finishes the last open section: either the ELSE
								// body, or the final THEN body paired with its WHEN condition. t
								// stays on END for the outer loop to skip.
								if (elseStart > 0)
								{
									var co = new BracketOperator();
									co.Arguments.AddRange(ParseSubCondition(tokens, elseStart, t - 1, bUseUpperCaseVariables));
									caseOperator.ElseTerm = co.SimplifyContent();
									elseStart = -1;
									break;
								}
								if (thenStart <= 0)
								{
									break;
								}
								if (whenTerm != null)
								{
									var co = new BracketOperator();
									co.Arguments.AddRange(ParseSubCondition(tokens, thenStart, t - 1, bUseUpperCaseVariables));
									caseOperator.AddWhenExpression(whenTerm, co.SimplifyContent());
									thenStart = -1;
									whenTerm = null;
									break;
								}
								throw new ParserException("THEN without WHEN!");
							}
						}
						else if (caseEnds == 0)
						{
							if (upperToken == "WHEN")
							{
								// The first WHEN closes the operand section. In a searched CASE
								// that range is empty, and the empty BracketOperator returned by
								// SimplifyContent still becomes Argument, which marks the operand
								// as read.
								if (caseOperator.Argument == null)
								{
									BracketOperator co = new BracketOperator();
									co.Arguments.AddRange(ParseSubCondition(tokens, caseStart, t - 1, bUseUpperCaseVariables));
									caseOperator.Argument = co.SimplifyContent();
								}
								else if (thenStart > 0)
								{
									if (whenTerm != null)
									{
										var co = new BracketOperator();
										co.Arguments.AddRange(ParseSubCondition(tokens, thenStart, t - 1, bUseUpperCaseVariables));
										caseOperator.AddWhenExpression(whenTerm, co.SimplifyContent());
										thenStart = -1;
										whenTerm = null;
									}
									else
									{
										throw new ParserException("THEN without WHEN!");
									}
								}
								whenStart = t + 1;
							}
							else if (upperToken == "THEN")
							{
								// THEN needs an open WHEN; the WHEN condition becomes whenTerm and
								// the THEN body opens.
								if (whenStart <= 0)
								{
									throw new ParserException("THEN without WHEN!");
								}
								BracketOperator co = new BracketOperator();
								co.Arguments.AddRange(ParseSubCondition(tokens, whenStart, t - 1, bUseUpperCaseVariables));
								whenTerm = co.SimplifyContent();
								whenStart = -1;
								thenStart = t + 1;
							}
							else if (upperToken == "ELSE")
							{
								if (thenStart > 0)
								{
									if (whenTerm == null)
									{
										throw new ParserException("THEN without WHEN!");
									}
									var co = new BracketOperator();
									co.Arguments.AddRange(ParseSubCondition(tokens, thenStart, t - 1, bUseUpperCaseVariables));
									caseOperator.AddWhenExpression(whenTerm, co.SimplifyContent());
									thenStart = -1;
									whenTerm = null;
								}
								if (t < tokens.Count - 1) elseStart = t + 1;
							}
						}
					}
					// A section can still be open here only when the CASE ran off the token list
					// without an END, e.g. "CASE WHEN a THEN b".
					if (whenStart > 0 || thenStart > 0 || elseStart > 0)
					{
						throw new ParserException("Incorrectly closed CASE statement!");
					}
				}

				else
				{
					// String literals keep the original case from token. Trim strips every leading
					// and trailing copy of the quote, so 'abc' and ''abc'' both give abc.
					char c = upperToken[0];
					if (c == '\'' || c == '"')
					{
						if (upperToken.Length < 2 || upperToken[upperToken.Length - 1] != c) throw new ParserException("Incorrectly closed string literal!");
						string value = token.Trim(c);

						resultTokens.Add(new Literal(value));
					}

					else if (upperToken == "+" || upperToken == "-" || upperToken == "*" || upperToken == "/")
					{
						resultTokens.Add(new ArithmeticOperator { Operator = upperToken });
						// Checks the raw token because a comma leaves no term to look back at; t >
						// startToken keeps the check inside this range.
						if (t > startToken && tokens[t - 1] == ",") signsAfterComma.Add(resultTokens.Last());
					}

					else if (upperToken == "||")
					{
						resultTokens.Add(new Concatenation2Operator());
					}

					else if (upperToken == "=" || upperToken == "!=" || upperToken == "<" || upperToken == ">" || upperToken == "<=" || upperToken == ">=")
					{
						resultTokens.Add(new ComparisionOperator { Operator = upperToken });
					}

					else if (upperToken == "AND" || upperToken == "OR")
					{
						resultTokens.Add(new LogicalOperator { Operator = upperToken });
					}
					else if (upperToken == "IN")
					{
						resultTokens.Add(new InListOperator());
					}
					else if (upperToken == "LIKE")
					{
						resultTokens.Add(new LikeOperator());
					}
					else if (upperToken == "NOT")
					{
						resultTokens.Add(new NotOperator());
					}


					// Functions
					else if (upperToken == "CONCAT")
					{
						resultTokens.Add(new ConcatenationOperator());
					}
					else if (upperToken == "COALESCE")
					{
						resultTokens.Add(new CoalesceOperator());
					}
					else if (upperToken == "NVL")
					{
						resultTokens.Add(new NvlOperator());
					}
					else if (upperToken == "NVL2")
					{
						resultTokens.Add(new Nvl2Operator());
					}
					else if (upperToken == "IS NULL")
					{
						resultTokens.Add(new IsNullOperator());
					}
					else if (upperToken == "IS NOT NULL")
					{
						resultTokens.Add(new IsNotNullOperator());
					}
					else if (upperToken == "LOWER")
					{
						resultTokens.Add(new LowerOperator());
					}
					else if (upperToken == "TRIM")
					{
						resultTokens.Add(new TrimOperator());
					}
					else if (upperToken == "UPPER")
					{
						resultTokens.Add(new UpperOperator());
					}

					// Other tokens
					else if (upperToken == "NULL")
					{
						resultTokens.Add(new Literal());
					}
					else if (rNumber.IsMatch(upperToken))
					{
						// Tried after every keyword, so only otherwise unrecognized tokens can
						// become numbers.
						double number = Functions.StringToDouble(upperToken);
						resultTokens.Add(new Literal(number));
					}

					else
					{   // Variable
						// Any other token, e.g. "1e3" or a stray ')', becomes a Variable.
						resultTokens.Add(new Variable(bUseUpperCaseVariables ? upperToken : token));
					}
				}
			}

			// Find arguments of list operators
			for (int i = 0; i < resultTokens.Count; i++)
			{
				// Only list operators that have no arguments yet take the next standing term, so a
				// function already filled by a recursive parse, like LOWER in UPPER(LOWER(x)), is
				// not filled again. A BracketOperator is spread, so COALESCE(a, b) gets [a, b].
				if (resultTokens[i] is ListOperator lo && lo.Arguments.Count == 0)
				{
					int nextElement = NextElement(resultTokens, i);
					if (nextElement > 0)
					{
						Term arg = resultTokens[nextElement];
						resultTokens[nextElement] = null;

						if (arg is BracketOperator bracket)
						{
							lo.Arguments.AddRange(bracket.Arguments);
						}
						else
						{
							lo.Arguments.Add(arg);
						}
					}
					else
					{
						throw new ParserException("Operator argument is missing!");
					}
				}
			}

			// A sign that follows a comma or an operator still waiting for its operands, e.g.
			// "a * -b" or "a > -b", takes its operand before the sweeps below; right to left, so
			// "a - -b" works.
			for (int i = resultTokens.Count - 1; i >= 0; i--)
			{
				// In "a * - - b" the inner '-' follows a sign and becomes 0 - b; the outer '-'
				// follows '*' and takes that result, giving a * (0 - (0 - b)). Scanning left to
				// right, the outer sign would grab the inner one before the inner one had an
				// operand.
				int operandPrevious = PreviousElement(resultTokens, i);
				// Binary and prefix operators to the left have not taken their operands yet, so one
				// standing there is still waiting.
				if (resultTokens[i] is ArithmeticOperator sign && (sign.Operator == "+" || sign.Operator == "-")
					&& (signsAfterComma.Contains(sign) || operandPrevious >= 0 && (resultTokens[operandPrevious] is BinaryOperator
						|| resultTokens[operandPrevious] is UnaryOperator pu && pu.IsPrefix)))
				{
					int operandNext = NextElement(resultTokens, i);
					if (operandNext > 0)
					{
						// With Argument1 now set, the Order sweeps no longer treat this sign as an
						// unused binary operator.
						sign.Argument1 = new Literal(0);
						sign.Argument2 = resultTokens[operandNext];
						resultTokens[operandNext] = null;
					}
				}
			}

			// Collects the distinct Orders of the standing operators in ascending order, so a
			// lower Order binds tighter: 10 brackets, 15 functions and IN, 20 IS NULL and IS NOT
			// NULL, 29 NOT, 31 * and /, 41 + and -, 49 ||, 61 to 64 the ordering comparisons, 71 =
			// and LIKE, 72 !=, 111 AND, 121 OR.
			List<int> orders_of_operators = new List<int>(resultTokens.OfType<IOperator>().Select(t => t.Order).Distinct());
			orders_of_operators.Sort();

			foreach (int order in orders_of_operators)
			{
				// Each operator takes its nearest standing neighbours and stays in its own slot as
				// an operand for later sweeps. In "a + b * c", '*' takes b and c at Order 31, then
				// '+' takes a and the '*' at Order 41.
				for (int i = 0; i < resultTokens.Count; i++)
				{
					if (resultTokens[i] is IOperator op && op.Order == order)
					{
						if (op is UnaryOperator uo && uo.Argument == null)
						{   // Find argument of unary operators
							int operand;
							if (uo.IsPrefix)
							{
								operand = NextElement(resultTokens, i);
							}
							else
							{
								operand = PreviousElement(resultTokens, i);
							}

							if (operand >= 0)
							{
								uo.Argument = resultTokens[operand];
								resultTokens[operand] = null;
							}
							else
							{
								throw new ParserException("Operator argument is missing!");
							}
						}
						else if (op is BinaryOperator bo && bo.Argument1 == null && bo.Argument2 == null)
						{
							// Find both arguments of binary operators
							int operandNext = NextElement(resultTokens, i);
							int operandPrevious = PreviousElement(resultTokens, i);

							if (operandPrevious >= 0 && operandNext > 0)
							{
								bo.Argument1 = resultTokens[operandPrevious];
								bo.Argument2 = resultTokens[operandNext];
								resultTokens[operandPrevious] = null;
								resultTokens[operandNext] = null;
							}
							else if (bo is ArithmeticOperator ao && operandNext > 0 && (ao.Operator == "+" || ao.Operator == "-"))
							{
								// A leading sign that the sign pass skipped becomes 0 ± operand
								// here, after tighter operators have run, so "-a * b" gives 0 - (a
								// * b).
								ao.Argument1 = new Literal(0);
								ao.Argument2 = resultTokens[operandNext];
								resultTokens[operandNext] = null;
							}
							else
							{
								throw new ParserException("Operator arguments are missing!");
							}
						}
						else if (op is InListOperator io && io.Argument == null)
						{   // Find first part of arguments of functions consisting of more than one block
							// IN's list came from the earlier pass; in the Order 15 sweep it takes
							// the term on its left as the tested value.
							int operand = PreviousElement(resultTokens, i);
							if (operand >= 0)
							{
								io.Argument = resultTokens[operand];
								resultTokens[operand] = null;
							}
							else
							{
								throw new ParserException("Operator argument is missing!");
							}
						}
					}
				}
			}
			// This is the folding pass. A standing term that can be solved now, e.g. "1 + 2", is
			// replaced by a Literal of its value; otherwise Reduce folds whichever sub-terms did
			// solve. Each recursion level folds its own results before returning them.
			for (int i = 0; i < resultTokens.Count; i++)
			{
				Term resultToken = resultTokens[i];
				if (resultToken != null)
				{
					if (resultToken.CanBeReduced && !resultToken.IsSolved)
					{
						resultToken.Solve();
						if (resultToken.IsSolved)
						{
							Literal c = new Literal(resultToken.TermValue);
							resultTokens[i] = c;
						}
						else
						{
							resultToken.Reduce();
						}
					}

					// Checks the term from before replacement and the terms it took as operands, so a
					// function with the wrong number of arguments is rejected even when it could be
					// folded or stands inside another operator.
					if (resultToken.SubTerms.Prepend(resultToken).OfType<IValidatableOperator>().FirstOrDefault(o => !o.CheckValid()) is IValidatableOperator match)
					{
						throw new ParserException($"Error parsing operator: {match}");
					}
				}
			}

			return resultTokens.Where(t => t != null);
		}


	}

	[Serializable]
	public class ParserException : Exception
	{
		public ParserException() { }
		public ParserException(string message) : base(message) { }
		protected ParserException(
		  System.Runtime.Serialization.SerializationInfo info,
		  System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
		public ParserException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// Argument is set by the parser's Order sweep, taken from the right of a prefix operator or
	/// from the left of a postfix one.
	/// </summary>
	public abstract class UnaryOperator : Term, IOperator
	{
		public Term Argument { get; set; }

		public abstract int Order { get; }

		public virtual bool IsPrefix { get => true; }

		public override bool IsSolved => base.IsSolved && this.Argument.IsSolved;

		public override IEnumerable<Term> SubTerms
		{
			get
			{
				if (this.Argument != null)
				{
					yield return this.Argument;
					foreach (Term t in this.Argument.SubTerms)
					{
						yield return t;
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the caller should compute a value. An unsolved operand sets no
		/// value. With NullOnNull, a null operand sets a null result, as NOT uses it; IS NULL
		/// passes false so that it can see the null itself.
		/// </summary>
		protected bool PrepareSolving(bool NullOnNull)
		{
			this.Argument.Solve();
			if (this.Argument.IsSolved)
			{
				if (NullOnNull && this.Argument.TermValue.IsNull)
				{
					this.SetNullValue();
					return false;
				}
				return true;
			}
			else
			{
				this.SetNoValue();
				return false;
			}
		}

		/// <summary>
		/// A solved, reducible operand becomes a Literal of its value; otherwise the call recurses
		/// so that solved parts further down are folded.
		/// </summary>
		public override void Reduce()
		{
			if (this.Argument.IsSolved && this.Argument.CanBeReduced)
			{
				this.Argument = new Literal(this.Argument.TermValue);
			}
			else
			{
				this.Argument.Reduce();
			}
		}
	}

	public abstract class BinaryOperator : Term, IOperator
	{
		public Term Argument1{ get; set; }
		public Term Argument2{ get; set; }

		public abstract int Order { get; }

		public override IEnumerable<Term> SubTerms
		{
			get
			{
				if (this.Argument1 != null)
				{
					yield return this.Argument1;
					foreach (Term t in this.Argument1.SubTerms)
					{
						yield return t;
					}
				}
				if (this.Argument2 != null)
				{
					yield return this.Argument2;
					foreach (Term t in this.Argument2.SubTerms)
					{
						yield return t;
					}
				}
			}
		}

		/// <summary>
		/// Both operands are solved before either is checked. With NullOnNull, a null on either
		/// side makes the result null, e.g. 1 + NULL in ArithmeticOperator.
		/// </summary>
		protected bool PrepareSolving(bool NullOnNull)
		{
			this.Argument1.Solve();
			this.Argument2.Solve();
			if (this.Argument1.IsSolved && this.Argument2.IsSolved)
			{
				if (NullOnNull)
				{
					if (this.Argument1.TermValue.IsNull || this.Argument2.TermValue.IsNull)
					{
						this.SetNullValue();
						return false;
					}
				}
				return true;
			}
			else
			{
				this.SetNoValue();
				return false;
			}
		}

		public override void Reduce()
		{
			if (this.Argument1.IsSolved && this.Argument1.CanBeReduced)
			{
				this.Argument1 = new Literal(this.Argument1.TermValue);
			}
			else
			{
				this.Argument1.Reduce();
			}
			if (this.Argument2.IsSolved && this.Argument2.CanBeReduced)
			{
				this.Argument2 = new Literal(this.Argument2.TermValue);
			}
			else
			{
				this.Argument2.Reduce();
			}
		}
	}

	public abstract class ListOperator : Term, IOperator
	{
		private readonly List<Term> lArguments = new List<Term>();
		public List<Term> Arguments
		{
			[System.Diagnostics.DebuggerStepThrough]
			get => this.lArguments;
		}

		public abstract int Order { get; }

		public override bool IsSolved => !this.Arguments.Where(a => !a.IsSolved).Any() && base.IsSolved;

		public override IEnumerable<Term> SubTerms
		{
			get
			{
				foreach (Term t in this.Arguments)
				{
					yield return t;
					foreach (Term ct in t.SubTerms)
					{
						yield return ct;
					}
				}
			}
		}
		/// <summary>
		/// Solves every argument, even after one fails, then sets no value if any argument is
		/// unsolved. Null handling is left to each function.
		/// </summary>
		protected bool PrepareSolving()
		{
			bool args_solved = true;
			foreach (Term a in this.Arguments)
			{
				a.Solve();
				args_solved = args_solved && a.IsSolved;
			}
			if (args_solved)
			{
				return true;
			}
			else
			{
				this.SetNoValue();
				return false;
			}
		}

		public override void Reduce()
		{
			for (int a = 0; a < this.Arguments.Count; a++)
			{
				Term t = this.Arguments[a];
				if (t.IsSolved && t.CanBeReduced)
				{
					this.Arguments[a] = new Literal(t.TermValue);
				}
				else
				{
					t.Reduce();
				}
			}
		}
	}

	public abstract class FunctionOperator : ListOperator, IValidatableOperator
	{
		protected abstract int NumberOfArguments { get; }

		/// <summary>
		/// A negative NumberOfArguments accepts any count; otherwise the count must match exactly,
		/// so NVL with three arguments fails the parser's check.
		/// </summary>
		public bool CheckValid()
		{
			return this.NumberOfArguments < 0 || this.Arguments.Count == this.NumberOfArguments;
		}

		/// <summary>
		/// Places functions after brackets and before every other operator. Most functions already
		/// have their arguments by the time of the sweeps, but IN takes its left operand in this
		/// one.
		/// </summary>
		public override int Order { get => 15; }
	}
}
