using System;
using System.Windows.Forms;

namespace Util
{
	/// <summary>
	/// The program's message boxes, captioned with the name of the running module.
	/// </summary>
	public class MsgBox
	{
		public static string ModuleName = "TelteRex";

		public static void Crash()
		{
			MessageBox.Show(ModuleName + " has encountered a problem and needs to close.", ModuleName,
				MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
		}

		public static void Warn(string _Text)
		{
			MessageBox.Show(_Text, ModuleName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Asks a yes/no question; true when the answer is Yes.
		/// </summary>
		public static bool Que(string _Text)
		{
			return MessageBox.Show(_Text, ModuleName, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1) == DialogResult.Yes;
		}
	}
}
