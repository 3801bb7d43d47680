using Comm;

using Util;

using Vendors;

namespace Prot.ServerObjs.Req
{
    /// <summary>
    /// Everything the client knows about one access point. The values that decide which list the
    /// AP belongs in tell APInfoValueChanged when they change. State is kept in plain fields, so
    /// the list files (Util.SmartSerializer) carry it to the GUI.
    /// </summary>
    public class APInfo : APInfoFieldsEx, IAPInfo
    {
        private bool m_IsLastVerifiedChanged;

        public event ValueChangedDlgt APInfoValueChanged;

        /// <summary>
        /// Takes the adapter's latest view of the AP. No event is raised: the caller places the AP.
        /// </summary>
        public void Update(AccessPoint _Ap)
        {
            m_Name = _Ap.Name;
            m_MacAddr = _Ap.MacAddr;
            m_Rssi = _Ap.Rssi;
            m_Locked = _Ap.Locked;
            m_IsWEP = _Ap.IsWEP;
            m_Hidden = _Ap.Hidden;
        }

        /// <summary>
        /// Tells APInfoValueChanged when _New differs from _Old; true when it did.
        /// </summary>
        private bool Changed(EApChangedValueEvents _EventType, object _Old, object _New)
        {
            if (Equals(_Old, _New))
                return false;
            if (APInfoValueChanged != null)
            {
                APInfoValueChanged(this, _EventType, _New);
            }
            return true;
        }

        public new bool Verified
        {
            get { return base.Verified; }
            set
            {
                if (Changed(EApChangedValueEvents.Verified, base.Verified, base.Verified = value))
                    m_IsLastVerifiedChanged = true;
            }
        }

        public new bool IsCP
        {
            get { return base.IsCP; }
            set { Changed(EApChangedValueEvents.IsCP, base.IsCP, base.IsCP = value); }
        }

        public new string Password
        {
            get { return base.Password; }
            set { Changed(EApChangedValueEvents.Password, base.Password, base.Password = value); }
        }

        public new bool Preferred
        {
            get { return base.Preferred; }
            set { Changed(EApChangedValueEvents.Preferred, base.Preferred, base.Preferred = value); }
        }

        public new bool Paid
        {
            get { return base.Paid; }
            set { Changed(EApChangedValueEvents.Paid, base.Paid, base.Paid = value); }
        }

        public new ECategories Category
        {
            get { return base.Category; }
            set { Changed(EApChangedValueEvents.Category, base.Category, base.Category = value); }
        }

        /// <summary>
        /// A key the user gave, other than the unknown-key placeholder.
        /// </summary>
        public bool HasPassword
        {
            get { return !string.IsNullOrEmpty(Password) && (Password != BaseParams.InitCfg.UnknownSpotPassword); }
        }

        /// <summary>
        /// A hotspot the server or the community cache placed in a category.
        /// </summary>
        public bool Public
        {
            get { return Category != ECategories.DEFAULT; }
        }

        /// <summary>
        /// Open, or locked with a known key.
        /// </summary>
        public bool CanBeAccessed
        {
            get { return !Locked || HasPassword; }
        }

        /// <summary>
        /// Verified changed since the last topology report took it.
        /// </summary>
        public bool IsLastVerifiedChanged
        {
            get { return m_IsLastVerifiedChanged; }
        }

        public void ResetLastVerfiedChanged()
        {
            m_IsLastVerifiedChanged = false;
        }

        public bool IsAPInfoValueChangedEventSet()
        {
            return APInfoValueChanged != null;
        }

        /// <summary>
        /// Writes the AP's state as one line: to the server log for LogType.SRV, else to the engine
        /// log (forced for LogType.High).
        /// </summary>
        public void ToLog(LogType _LogType, string _Prefix)
        {
            string line = string.Format("{0}{1} {2} Rssi={3} Lck={4} WEP={5} Pwd={6} Vrf={7} CP={8} Prf={9} Pub={10} Paid={11} Lgn={12} Cat={13} Age={14} Cnr={15} Atmpt={16}",
                _Prefix, Name, MacAddrStr, Rssi, Locked, IsWEP, HasPassword, Verified, IsCP, Preferred, Public, Paid,
                LoginType, Category, Age, CnrID, ConAttempted);
            if (_LogType == LogType.SRV)
                Log.SrvrLog(line);
            else
                Log.EngineLog(_LogType == LogType.High, line);
        }
    }
}
