using System;
using System.Windows.Forms;
using Util;
using Vendors;

namespace FenneTia
{
    /// <summary>
    /// The service: makes its parts in the order they use each other, tells the clients it is up
    /// and runs the message loop of its client window until QUIT_SERVICE.
    /// </summary>
    internal static class Engine
    {
        private static volatile bool m_Quitting = false;

        internal static ClientNotifier ClientNotifier { get; private set; }
        internal static ClientListner ClientListner { get; private set; }
        internal static APListMan APListMan { get; private set; }
        internal static WiFiMan WiFiMan { get; private set; }
        internal static ServerMan ServerRes { get; private set; }
        internal static Cmm Cmm { get; private set; }

        internal static bool Quitting
        {
            get { return m_Quitting; }
        }

        [MTAThread]
        internal static void Main()
        {
            Start();
            Application.Run();
        }

        /// <summary>
        /// The notifier comes first (the auto mode is stored through it), the client window before
        /// any client is told, the lists before the server module (which makes the community cache
        /// the first scan reads) and all of them before the Wi-Fi logic starts.
        /// </summary>
        private static void Start()
        {
            MsgBox.ModuleName = Vendor.Current.WindowsCaption;
            Vendor.LoadVendorParams();
            ClientNotifier = new ClientNotifier();
            Log.Open(true, ClientNotifier, LogType.File);
            ClientNotifier.Start();
            ClientListner = new ClientListner();
            APListMan = new APListMan();
            WiFiMan = new WiFiMan();
            ServerRes = new ServerMan();
            ServerRes.Start();
            Cmm = new Cmm();
            Cmm.StartLogic(true, null);
            ClientNotifier.NotifyClientsOfService();
        }

        /// <summary>
        /// Tells the clients, stops the threads, saves the caches and ends the message loop.
        /// </summary>
        internal static void Quit()
        {
            m_Quitting = true;
            ClientNotifier.ServiceTerminated();
            Cmm.StopLogic();
            WiFiOnLogic.EndPrevThread();
            ServerRes.Stop();
            APListMan.Stop();
            ClientNotifier.Stop();
            ClientListner.Dispose();
            Application.ExitThread();
        }

        internal static void PlaySound()
        {
            if (Vendor.Current.PlaySounds())
                System.Media.SystemSounds.Asterisk.Play();
        }
    }
}
