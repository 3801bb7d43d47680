using System;
using Prot.ServerObjs.Req;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The connection manager: runs one Wi-Fi logic thread at a time (auto, or manual with or
    /// without an AP to connect to) and does the connects and checks that thread asks for.
    /// </summary>
    internal class Cmm
    {
        private volatile WiFiOnLogic m_Logic;

        /// <summary>
        /// Replaces the running logic thread: auto mode, or manual mode connecting to _ManualAP
        /// (scanning only when null).
        /// </summary>
        internal void StartLogic(bool _AutoMode, APInfo _ManualAP)
        {
            StopLogic();
            m_Logic = new WiFiOnLogic();
            if (_AutoMode)
            {
                m_Logic.Start();
            }
            else
            {
                WiFiOnLogic.AutoMode = false;
                m_Logic.Start(_ManualAP);
            }
        }

        internal void StopLogic()
        {
            WiFiOnLogic logic = m_Logic;
            m_Logic = null;
            if (logic != null)
            {
                Engine.WiFiMan.stopInetTest();
                logic.stop();
            }
        }

        /// <summary>
        /// True when the service quits or _Logic is no longer the running logic thread.
        /// </summary>
        internal bool shouldExit(ThreadObj _Logic)
        {
            return Engine.Quitting || (_Logic != m_Logic);
        }

        /// <summary>
        /// Marks the attempt and asks the adapter to associate; true when it did. A success clears
        /// the mark after the internet check (WiFiOnLogic).
        /// </summary>
        internal bool Connect(APInfo _AP, ThreadObj _Logic)
        {
            Engine.ClientNotifier.TryingToConnect(_AP.Name);
            _AP.ConAttempted = true;
            Engine.WiFiMan.Connect(_AP, _AP.Password);
            if (shouldExit(_Logic) || !Engine.WiFiMan.APIsAssociated)
                return false;
            Engine.ClientNotifier.WiFiAssociated(_AP.Name);
            return true;
        }

        /// <summary>
        /// Wakes the logic thread, which then checks the internet of the associated AP again.
        /// </summary>
        internal void CheckIfInternetLost()
        {
            WiFiOnLogic logic = m_Logic;
            if (logic != null)
                logic.ping();
        }

        /// <summary>
        /// After a successful server cycle a downloaded update is told to the GUI clients, again
        /// only after SecToShowNotif.
        /// </summary>
        internal void SignalServerCycleComplete(bool _Success)
        {
            if (_Success && BaseParams.Update.UpdateComplete && Engine.ClientNotifier.HasGUIClients &&
                ((DateTime.Now - BaseParams.Update.LastNotifTime).TotalSeconds >= BaseParams.Update.SecToShowNotif))
            {
                BaseParams.Update.LastNotifTime = DateTime.Now;
                BaseParams.Update.Save();
                Engine.ClientNotifier.NotifyVersionUpdate();
            }
        }
    }
}
