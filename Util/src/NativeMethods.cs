using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Util
{
	public class NativeMethods
	{
		[DllImport("coredll.dll", EntryPoint = "MoveFileW", CharSet = CharSet.Unicode)]
		public static extern bool MoveFile(string lpExistingFileName, string lpNewFileName);

		/// <summary>
		/// Reads the target of a shortcut (.lnk) file into szTarget.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "SHGetShortcutTarget", CharSet = CharSet.Unicode)]
		public static extern bool SHGetShortcutTarget(string szShortcut, StringBuilder szTarget, int cbMax);
	}
}
