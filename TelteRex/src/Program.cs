/*
 * Runs the main form on a raised-priority thread after setting up message boxes and logging, sends
 * any escaping exception to a crash report, and finishes by killing its own process.
 */
namespace TelteRex
{
	using System;
	using System.Diagnostics;
	using System.Threading;
	using System.Windows.Forms;

	using Util;

	using Vendors;

	using BelraBex;

	using PelnoDor;

	internal static class TelteRexApp
	{
		[MTAThread]
		private static void Main(string[] args)
		{
			try
			{
				Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
				MsgBox.ModuleName = Vendor.Current.WindowsCaption;
				Log.Open(true, new DemiNotif(), LogType.FileMonth);
				// Blocks until the main form closes, so the cleanup below runs only after the UI
				// ends.
				Application.Run(new WelriNiaFrm());
			}
			catch (Exception _e)
			{
				Globals.CrashReport(_e);
			}
			finally
			{
				// Runs after both a normal exit and a crash report.
				ServiceNotifier.ClientHasQuit(true);
				Log.CloseAll();
				Process.GetCurrentProcess().Dispose();
				Process.GetCurrentProcess().Close();
				Process.GetCurrentProcess().Kill();
			}
		}
	}
}
