using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

namespace ValvoZa.Mind
{
	/// <summary>
	/// Calls into Windows where Windows is there. Elsewhere, as under Mono on Linux, each gives the
	/// answer for that platform and never throws.
	/// </summary>
	public static class Win32NativeMethods
	{
		private const int TokenVirtualizationEnabled = 24;
		private const int BCM_SETSHIELD = 0x160C;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern void OutputDebugStringW(string lpOutputString);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool GetTokenInformation(IntPtr TokenHandle, int TokenInformationClass, out int TokenInformation, int TokenInformationLength, out int ReturnLength);

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		private static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// True for a 32-bit process on a 64-bit Windows.
		/// </summary>
		public static bool IsWow64Process()
		{
			return IsWindows && Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
		}

		/// <summary>
		/// True when UAC virtualization is enabled for this process.
		/// </summary>
		public static bool IsVirtualizationEnabled()
		{
			if (!IsWindows)
				return false;
			int enabled, length;
			using (var identity = WindowsIdentity.GetCurrent())
				return GetTokenInformation(identity.Token, TokenVirtualizationEnabled, out enabled, sizeof(int), out length) && enabled != 0;
		}

		public static void OutputDebugString(string text)
		{
			if (IsWindows)
				OutputDebugStringW(text);
			else
				Trace.WriteLine(text);
		}

		/// <summary>
		/// Shows the UAC shield on the button, or SystemIcons.Shield outside Windows.
		/// </summary>
		public static void ShowElevationIcon(Button button, bool show)
		{
			if (IsWindows)
			{
				button.FlatStyle = FlatStyle.System;
				SendMessage(button.Handle, BCM_SETSHIELD, IntPtr.Zero, new IntPtr(show ? 1 : 0));
			}
			else
			{
				button.ImageAlign = ContentAlignment.MiddleLeft;
				button.TextImageRelation = TextImageRelation.ImageBeforeText;
				button.Image = show ? new Bitmap(SystemIcons.Shield.ToBitmap(), SystemInformation.SmallIconSize) : null;
			}
		}
	}
}
