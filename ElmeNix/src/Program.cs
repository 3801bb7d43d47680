/*
 * Runs one instance only, shows the licence form until it is accepted, then starts the server
 * executable and starts it again whenever it exits after running a minute or longer; a quicker
 * exit, a failed start or an exception ends the loop.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Util;
using System.Reflection;

namespace ElmeNix
{
    class Program
    {
        [DllImport("win.dll", EntryPoint = "AMIRunning")]
        public static extern int AMIRunning(string _APName);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            MsgBox.ModuleName = "ElmeNix";
            // A nonzero result means this module is already running, so this instance returns at
            // once.
            if (AMIRunning(Assembly.GetExecutingAssembly().ManifestModule.Name) != 0)
            {
                return;
            }
            if (EulaForm.ShouldShow())
            {
                EulaForm licence = new EulaForm();
                System.Windows.Forms.Application.Run(licence);
                if (EulaForm.ShouldShow())
                {
                    // They didn't accept, we might as well exit
                    Process.GetCurrentProcess().Kill();
                }
            }

            Process p = null;
            string sTelteRexSrv = Globals.TelteRexPath("TelteRexSrv.exe");
            try
            {
                DateTime t1;
                DateTime t2;
                TimeSpan elapsed;
                do
                {
                    t1 = System.DateTime.Now;
                    p = Process.Start(sTelteRexSrv, string.Empty);

                    // A null process means no new process was started, so the loop stops.
                    if (p == null)
                    {
                        break;
                    }

                    p.WaitForExit();
                    p.Dispose();
                    t2 = System.DateTime.Now;
                    // Example: a 45-second run leaves Minutes and Hours at zero and ends the loop,
                    // while a 5-minute run restarts the server.
                    elapsed = t2 - t1;
                } while (elapsed.Minutes != 0 || elapsed.Hours != 0);
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
            finally
            {
                // This kill runs after any exit from the try block, including a reported crash.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
