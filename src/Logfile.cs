/*
 * Collects log lines in memory and, while a file is open, also writes each line to it and flushes
 * at once. Every public operation on the entry list or the writer takes a lock on the instance, so
 * lines from several threads are added one at a time. Entries stay in memory for the life of the
 * object: LogToString, WriteToFile and enumeration read them all, regardless of when a file was
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace ValvoZa.Mind {
	/// <summary>
	/// Simple thread-safe logfile.
	/// </summary>
	public class Logfile : IDisposable, IEnumerable<Logfile.LogEntry> {
		[DebuggerDisplay("LogEntry [{FormattedText,nq}]")]
		public class LogEntry {
			#region Properties

			public Exception Exception { get; private set; }
			public bool IsError { get; private set; }
			public string Text { get; private set; }
			public DateTime Time { get; private set; }
			public string FormattedText { get; private set; }
			public Color Color { get; private set; }

			#endregion

			/// <summary>
			/// FormattedText, used for the file and all text output, appends the exception's
			/// message after a space when an exception is given; Time is taken at construction.
			/// </summary>
			public LogEntry(string sText, bool bIsError, Exception e, Color Color) {
				this.Time = DateTime.Now;
				this.Text = sText;
				this.IsError = bIsError;
				this.Exception = e;

				if (e != null)
					this.FormattedText = sText + " " + this.Exception.Message;
				else
					this.FormattedText = sText;

				this.Color = Color;
			}
		}

		#region Member

		private StreamWriter tw;
		private readonly List<LogEntry> lLog = new List<LogEntry>();
		private int iLastLineLength;

		#endregion

		#region Properties

		public int NumberOfErrors {
			get { lock (this) { return this.lLog.Where(e => e.IsError).Count(); } }
		}

		public bool HasErrors {
			get { lock (this) { return this.lLog.Where(e => e.IsError).Any(); } }
		}

		#endregion

		public Logfile()
		  : this(null) {
		}

		/// <summary>
		/// The headline and an empty line are written before any file can be open, so they appear
		/// only in the in-memory entries and the outputs built from them.
		/// </summary>
		public Logfile(string headline) {
			if (headline != null) {
				this.WriteLine(headline);
				this.WriteLine();
			}
		}

		public void Open(string sFile) {
			lock (this) {
				// A file that is still open is closed first.
				this.Close();
				this.tw = new StreamWriter(sFile);
			}
		}

		public void Close() {
			lock (this) {
				if (this.tw != null) {
					this.tw.Close();
					this.tw.Dispose();
					this.tw = null;
				}
			}
		}

		/// <summary>
		/// Writes all entries to the given file as a separate snapshot, independent of the file
		/// opened by Open.
		/// </summary>
		public void WriteToFile(string sFile) {
			lock (this) {
				using (StreamWriter sw = new StreamWriter(sFile)) {
					foreach (LogEntry sl in this.lLog)
						sw.WriteLine(sl.FormattedText);
				}
			}
		}

		public string LogToString() {
			lock (this) {
				StringBuilder sb = new StringBuilder();

				foreach (LogEntry sl in this.lLog)
					sb.AppendLine(sl.FormattedText);

				return sb.ToString();
			}
		}

		public void WriteLine() {
			this.WriteLine("", false, null);
		}

		public void WriteLine(string S, bool bIsError, Exception ex) {
			// Errors without an explicit color are shown in red, and other lines get Color.Empty.
			this.WriteLine(S, bIsError, ex, bIsError ? Color.Red : Color.Empty);
		}

		public void WriteLine(string S, bool bIsError, Exception ex, Color Color) {
			lock (this) {
				LogEntry le = new LogEntry(S, bIsError, ex, Color);
				this.lLog.Add(le);

				if (this.tw != null) {
					this.tw.WriteLine(le.FormattedText);
					this.tw.Flush();
				}

				// Kept for UnderlineLastLine; it is the length of the formatted text, exception
				// message included.
				this.iLastLineLength = le.FormattedText.Length;
			}
		}

		public void WriteLine(string S) {
			this.WriteLine(S, false, null);
		}

		public void UnderlineLastLine(char underlineCharacter) {
			StringBuilder sb = new StringBuilder();
			// Example: after "Total: 5" (8 characters), UnderlineLastLine('-') writes a line of 8
			// dashes.
			for (int i = 0; i < this.iLastLineLength; i++)
				sb.Append(underlineCharacter);

			this.WriteLine(sb.ToString(), false, null);
		}

		public void WriteError(Exception e) {
			this.WriteLine("Fehler:", true, e);
		}

		public void WriteError(string Fehler) {
			this.WriteLine(Fehler, true, null);
		}

		public void WriteError(string Fehler, Exception e) {
			this.WriteLine(Fehler, true, e);
		}

		#region IDisposable Members

		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool bDisposing) {
			// Close takes the lock, so a line being written is finished first.
			if (bDisposing)
				this.Close();
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator<LogEntry> GetEnumerator() {
			// The enumerator iterates a copy taken under the lock, so lines written meanwhile
			// don't disturb it.
			lock (this)
				return this.lLog.ToList().GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		#endregion
	}
}
