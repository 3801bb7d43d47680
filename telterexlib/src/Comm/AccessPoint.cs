using System;

using Util;

namespace Comm
{
    /// <summary>
    /// Signal strength classes, weakest to strongest after UNKNOWN (no reading) and NONE.
    /// </summary>
    public enum StrengthType : byte
    {
        UNKNOWN = 0,
        NONE,
        POOR,
        WEAK,
        MEDIUM,
        STRONG,
        EXCELLENT
    }

    /// <summary>
    /// The AP values whose change is told to APInfoValueChanged / AccessPointValueChanged.
    /// </summary>
    public enum EApChangedValueEvents
    {
        Locked,
        Verified,
        IsCP,
        Password,
        Preferred,
        Paid,
        Category
    }

    public delegate void ValueChangedDlgt(AccessPoint _ChangedAp, EApChangedValueEvents _EventType, object _ChangedTo);

    /// <summary>
    /// One access point as the adapter sees it. Two access points, or an access point and a MAC
    /// byte array, are equal when the MAC bytes are.
    /// </summary>
    public class AccessPoint
    {
        protected string m_Name;
        protected byte[] m_MacAddr;
        protected int m_Rssi;
        protected bool m_Locked;
        protected bool m_IsWEP;
        protected bool m_Hidden;

        public event ValueChangedDlgt AccessPointValueChanged;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public byte[] MacAddr
        {
            get { return m_MacAddr; }
            set { m_MacAddr = value; }
        }

        /// <summary>
        /// Dash separated upper case hex, e.g. "00-1A-2B-3C-4D-5E"; all zeros when unknown.
        /// </summary>
        public string MacAddrStr
        {
            get { return Globals.MacAddrByteArrayToMacAddrStr(m_MacAddr); }
        }

        /// <summary>
        /// Received signal strength in dBm; 0 when not measured.
        /// </summary>
        public int Rssi
        {
            get { return m_Rssi; }
            set { m_Rssi = value; }
        }

        public bool Locked
        {
            get { return m_Locked; }
            set
            {
                if (m_Locked != value)
                {
                    m_Locked = value;
                    if (AccessPointValueChanged != null)
                    {
                        AccessPointValueChanged(this, EApChangedValueEvents.Locked, value);
                    }
                }
            }
        }

        public bool IsWEP
        {
            get { return m_IsWEP; }
            set { m_IsWEP = value; }
        }

        /// <summary>
        /// Set for every scanned AP after the first one with the same name.
        /// </summary>
        public bool Hidden
        {
            get { return m_Hidden; }
            set { m_Hidden = value; }
        }

        public StrengthType StrengthType
        {
            get
            {
                if (m_Rssi == 0)
                    return StrengthType.UNKNOWN;
                if (m_Rssi >= -50)
                    return StrengthType.EXCELLENT;
                if (m_Rssi >= -60)
                    return StrengthType.STRONG;
                if (m_Rssi >= -70)
                    return StrengthType.MEDIUM;
                if (m_Rssi >= -80)
                    return StrengthType.WEAK;
                if (m_Rssi >= -90)
                    return StrengthType.POOR;
                return StrengthType.NONE;
            }
        }

        public bool IsAccessPointValueChangedEventSet()
        {
            return AccessPointValueChanged != null;
        }

        /// <summary>
        /// The MAC as one number, most significant byte first (00-1A-2B-3C-4D-5E gives
        /// 0x001A2B3C4D5E); the key of the community cache.
        /// </summary>
        public static long CompleteTo8Bytes(byte[] _MacAddr)
        {
            long ret = 0;
            for (int i = 0; (_MacAddr != null) && (i < _MacAddr.Length) && (i < 8); i++)
            {
                ret = (ret << 8) | _MacAddr[i];
            }
            return ret;
        }

        public override bool Equals(object obj)
        {
            byte[] mac = obj as byte[];
            if (mac == null)
            {
                AccessPoint ap = obj as AccessPoint;
                if (ap == null)
                    return false;
                mac = ap.m_MacAddr;
            }
            return Globals.IsEqual(m_MacAddr, mac);
        }

        public override int GetHashCode()
        {
            return CompleteTo8Bytes(m_MacAddr).GetHashCode();
        }
    }
}
