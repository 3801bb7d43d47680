/*
 * Passes the first command-line argument, a data file name, to AppManager.Activate, and returns
 * without doing anything when no argument is given.
 */
using System;
using System.Runtime.InteropServices;

namespace AppDeployAndLaunch {
    class Program {

        #region win32api

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int MessageBoxW(int hWnd, String text, String caption, uint type);

        #endregion

        static void Main(string[] args) {
            AppManager _AppManager = new AppManager();
            if (args == null || args.Length == 0 || args[0] == null) {
                return;
            }

            _AppManager.Activate(args[0]);
        }
    }
}
