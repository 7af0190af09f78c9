using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ValvoZa.Mind.Conditions
{
	/// <summary>
	///		Splits up a string into tokens.
	/// </summary>
	public class Tokenizer : IEnumerable<String>
	{
		#region Member Variables
		private readonly String  input;
		#endregion

		#region Constructor
		/// <summary>
		///		Initializes a new tokenizer.
		/// </summary>
		/// <param name="input">Input string.</param>
		public Tokenizer(String input)
		{
			this.input = input;
		}
		#endregion

		#region Public
		/// <summary>
		///		Replaces all tokens with the substitute value returned from a user function.
		/// </summary>
		/// <param name="TransformFunc">Substitution function.</param>
		public String Transform(Func<String, String> TransformFunc)
		{
			StringBuilder result = new StringBuilder();

			int offset = 0;
			TokenizerEnumerator e = new TokenizerEnumerator(input);
			while (e.MoveNext())
			{
				String token = e.Current;

				String transformedToken = TransformFunc.Invoke(token);
				// Only changed tokens are spliced in; text between them, whitespace included, is
				// copied as is.
				if (transformedToken.Equals(token) == false)
				{
					int start = e.GetStartOfCurrentToken();
					int end = start + token.Length;

					// At start 0 nothing precedes the token, so nothing needs to be copied.
					if (start > 0)
						result.Append(input.Substring(offset, start - offset));
					result.Append(transformedToken);
					offset = end;
				}
			}

			// Copies the text after the last replaced token; if nothing was replaced, the whole
			// input.
			if (offset < input.Length)
				result.Append(input.Substring(offset));

			return result.ToString();
		}
		#endregion

		#region IEnumerable<string> Members
		/// <summary>
		///		Gets token enumerator to run through the input.
		/// </summary>
		public TokenizerEnumerator GetEnumerator()
		{
			return new TokenizerEnumerator(input);
		}
		System.Collections.Generic.IEnumerator<string> System.Collections.Generic.IEnumerable<string>.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}
	/// <summary>
	/// Tokens are quoted strings including their quotes, words of letters, digits, '_', '.', '$',
	/// or any other single character.
	/// </summary>
	public class TokenizerEnumerator : IEnumerator<String>
	{
		#region Member Variables
		private readonly String input;
		private Int32 pos;
		private Int32 startOfCurrentToken;
		#endregion

		#region Constructor
		/// <summary>
		///		Initializes a new Tokenizer enumerator.
		/// </summary>
		/// <param name="input">Input to parse.</param>
		public TokenizerEnumerator(String input)
		{
			this.input = input;
			// -1 means no current token, so Current throws until MoveNext succeeds.
			startOfCurrentToken = -1;
		}
		#endregion
		#region IEnumerator<string> Members
		/// <summary>
		///		Gets current index in input string.
		/// </summary>
		/// <returns>Position index.</returns>
		public int GetCurrentPosition()
		{
			return pos;
		}
		/// <summary>
		///		Gets index of first character of the token.
		/// </summary>
		/// <returns>Position index.</returns>
		public int GetStartOfCurrentToken()
		{
			return startOfCurrentToken;
		}
		private bool MoveToStartOfNextToken()
		{
			startOfCurrentToken = -1;
			if (pos >= input.Length)
				return false;

			char c = input[pos];

			// ignore white space
			while (c == ' ' || c == '\t' || c == '\r' || c == '\n')
			{
				pos++;
				if (pos >= input.Length)
					return false;
				c = input[pos];
			}

			// A quote opening the last character ends enumeration without a token.
			if (c == '\'' || c == '"')
			{
				pos++;
				if (pos >= input.Length)
					return false;
				startOfCurrentToken = pos - 1;

				// An unterminated quote runs to the end of the input, e.g. "'ab" gives the token
				// 'ab.
				while (pos < input.Length && input[pos] != c)
					pos++;
				if (pos < input.Length)
					pos++;

				return true;
			}

			startOfCurrentToken = pos;

			// '.' counts as a word character so "1.5" or "a.b" stays one token.
			if ((c >= '0' && c <= '9')
				|| (c >= 'A' && c <= 'Z')
				|| (c >= 'a' && c <= 'z')
				|| c == '_'
				|| c == '.'
				|| c == '$')
			{
				// continue if character is valid
				while (pos < input.Length)
				{
					pos++;
					if (pos >= input.Length)
						return true;
					c = input[pos];

					if ((c >= '0' && c <= '9')
						|| (c >= 'A' && c <= 'Z')
						|| (c >= 'a' && c <= 'z')
						|| c == '_'
						|| c == '.'
						|| c == '$')
						continue;

					break;
				}
			}
			else
			{
				// Any other character, such as an operator, becomes a token of length one.
				pos++;
			}

			return true;
		}
		public String Current
		{
			get
			{
				if (startOfCurrentToken >= 0)
				{
					// Computed from the current position, so the value changes if pos is moved
					// before reading.
					return input.Substring(startOfCurrentToken, pos - startOfCurrentToken);
				}
				else
				{
					throw new InvalidOperationException();
				}
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
		#endregion

		#region IEnumerator Members
		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		public bool MoveNext()
		{
			return MoveToStartOfNextToken();
		}

		public void Reset()
		{
			pos = 0;
			startOfCurrentToken = -1;
		}
		#endregion
		/// <summary>
		///		Resets position to before the begining of the current token, which can be used to reevaluate the current token.
		/// </summary>
		public void ResetToStartOfCurrentToken()
		{
			// With no current token, this rewinds to the start of the input.
			pos = startOfCurrentToken;
			if (pos < 0)
				pos = 0;
		}
	}
}
