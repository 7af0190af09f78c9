using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using ValvoZa.Mind.Forms;

namespace ValvoZa.Mind
{
	/// <summary>
	/// Static helpers for values, wildcards, arrays, this machine and simple dialogs.
	/// </summary>
	public static class Functions
	{
		#region Values

		/// <summary>
		/// Numbers of any numeric type and numeric text give their value.
		/// </summary>
		private static bool IsNumber(object o, out double d)
		{
			d = Double.NaN;
			if (o == null)
				return false;
			var code = Convert.GetTypeCode(o);
			if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
			{
				d = Convert.ToDouble(o, CultureInfo.InvariantCulture);
				return true;
			}
			var s = o.ToString().Trim();
			// Numeric text is what the condition parser reads as a number: "-1,5", ".5".
			if (!Conditions.ConditionParser.rNumber.IsMatch(s))
				return false;
			d = StringToDouble(s);
			return true;
		}

		public static bool AreEqual(object a, object b)
		{
			return AreEqual(a, b, 0d);
		}

		/// <summary>
		/// Numbers compare as numbers within the tolerance, other values as text; null equals only
		/// null.
		/// </summary>
		public static bool AreEqual(object a, object b, double tolerance)
		{
			if (a == null || b == null)
				return a == null && b == null;
			double da, db;
			if (IsNumber(a, out da) && IsNumber(b, out db))
				return Math.Abs(da - db) <= tolerance;
			return String.Equals(a.ToString(), b.ToString());
		}

		/// <summary>
		/// Orders numbers as numbers and other values as text, nulls first.
		/// </summary>
		public static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			double da, db;
			if (IsNumber(a, out da) && IsNumber(b, out db))
				return da.CompareTo(db);
			return String.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}

		/// <summary>
		/// true or false in any case; a number is true when it is not zero.
		/// </summary>
		public static bool StringToBool(string s)
		{
			bool b;
			if (s != null && Boolean.TryParse(s.Trim(), out b))
				return b;
			double d;
			return IsNumber(s, out d) && d != 0;
		}

		/// <summary>
		/// Either '.' or ',' is the decimal separator; text that is no number gives NaN.
		/// </summary>
		public static double StringToDouble(string s)
		{
			double d;
			if (s != null && Double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			return Double.NaN;
		}

		#endregion Values

		#region Wildcards

		public static bool ContainsWildcards(string s)
		{
			return s != null && s.IndexOfAny(new[] { '*', '?' }) >= 0;
		}

		/// <summary>
		/// '*' matches any run of characters and '?' one character; the whole value must match.
		/// </summary>
		public static bool MatchesUsingWildcards(string value, string pattern)
		{
			return MatchesUsingWildcards(value, pattern, "*", "?", false);
		}

		public static bool MatchesUsingWildcards(string value, string pattern, string anyRun, string oneChar, bool ignoreCase)
		{
			if (value == null || pattern == null)
				return false;
			var sb = new StringBuilder("^");
			for (int i = 0; i < pattern.Length; i++)
			{
				if (String.CompareOrdinal(pattern, i, anyRun, 0, anyRun.Length) == 0)
				{
					sb.Append(".*");
					i += anyRun.Length - 1;
				}
				else if (String.CompareOrdinal(pattern, i, oneChar, 0, oneChar.Length) == 0)
				{
					sb.Append('.');
					i += oneChar.Length - 1;
				}
				else sb.Append(Regex.Escape(pattern[i].ToString()));
			}
			sb.Append('$');
			var options = RegexOptions.Singleline | (ignoreCase ? RegexOptions.IgnoreCase | RegexOptions.CultureInvariant : RegexOptions.None);
			return Regex.IsMatch(value, sb.ToString(), options);
		}

		#endregion Wildcards

		#region Arrays

		public static bool ArrayIsNullOrEmpty<T>(T[] a)
		{
			return a == null || a.Length == 0;
		}

		public static T[] NullOnEmptyArray<T>(T[] a)
		{
			return ArrayIsNullOrEmpty(a) ? null : a;
		}

		/// <summary>
		/// Union without repeats; either side may be null, and an empty result is null.
		/// </summary>
		public static string[] CombineArrays(string[] a, string[] b)
		{
			return NullOnEmptyArray((a ?? new string[0]).Union(b ?? new string[0]).ToArray());
		}

		/// <summary>
		/// Drops each entry that another, wildcard entry matches: {"PC*", "PC1", "XY"} gives
		/// {"PC*", "XY"}.
		/// </summary>
		public static string[] AggregateArrayUsingWildcards(string[] a)
		{
			if (a == null)
				return null;
			return a.Where((e, i) => !a.Where((o, j) => j != i && ContainsWildcards(o) && MatchesUsingWildcards(e, o)).Any()).ToArray();
		}

		public static void AddRangeUnique(this List<string> list, IEnumerable<string> items)
		{
			foreach (var item in items)
				if (!list.Contains(item))
					list.Add(item);
		}

		#endregion Arrays

		#region This machine

		/// <summary>
		/// Hardware addresses of the network interfaces as hex text, loopback and empty ones left
		/// out.
		/// </summary>
		public static List<string> GetMacAddresses()
		{
			return NetworkInterface.GetAllNetworkInterfaces()
				.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(n => n.GetPhysicalAddress().ToString())
				.Where(m => m.Length > 0 && m.Trim('0').Length > 0)
				.Distinct().ToList();
		}

		/// <summary>
		/// WMI's processor ids; empty where there is no WMI, as under Mono.
		/// </summary>
		public static List<string> GetProcessorIDs()
		{
			var ret = new List<string>();
			try {
				using (var searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
					foreach (var mo in searcher.Get())
						if (mo["ProcessorId"] != null)
							ret.Add(mo["ProcessorId"].ToString());
			}
			catch (NotImplementedException) {
			}
			return ret;
		}

		/// <summary>
		/// True when a network interface carries one of VMware's address prefixes.
		/// </summary>
		public static bool IsVMware()
		{
			var prefixes = new[] { "000569", "000C29", "001C14", "005056" };
			return GetMacAddresses().Any(m => prefixes.Any(p => m.StartsWith(p, StringComparison.OrdinalIgnoreCase)));
		}

		/// <summary>
		/// 0 for a local session, 1 for a remote one.
		/// </summary>
		public static int GetRemoteSessionType()
		{
			return SystemInformation.TerminalServerSession ? 1 : 0;
		}

		public static bool HasAdministrativeRights()
		{
			return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
		}

		public static string CalcMD5(string text)
		{
			using (var md5 = MD5.Create())
				return String.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Reads a string value through the 64-bit registry view of baseKey's hive; null when the
		/// key or value is missing.
		/// </summary>
		public static string GetStringFromRegistry64(RegistryKey baseKey, string path, string valueName, bool writable)
		{
			var hive = (RegistryHive)Enum.Parse(typeof(RegistryHive), baseKey.Name.Substring("HKEY_".Length).Replace("_", ""), true);
			using (var root = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
			using (var key = root.OpenSubKey(path, writable))
				return key == null ? null : key.GetValue(valueName) as string;
		}

		#endregion This machine

		#region UI

		public static void ShowError(Exception ex)
		{
			ShowError(ex.Message, ex);
		}

		/// <summary>
		/// Shows the library's ErrorForm modally.
		/// </summary>
		public static void ShowError(string message, Exception ex)
		{
			using (var form = new ErrorForm(message, Application.ProductName, null, ex))
				form.ShowDialog();
		}

		public static void ShowMessageBox(string text, MessageBoxIcon icon)
		{
			MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, icon);
		}

		#endregion UI

		/// <summary>
		/// Reads until count bytes or the end of the stream; returns the bytes read.
		/// </summary>
		public static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
		{
			int total = 0;
			int read;
			while (total < count && (read = stream.Read(buffer, offset + total, count - total)) > 0)
				total += read;
			return total;
		}
	}
}
