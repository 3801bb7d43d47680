using System;
using System.IO;

using SolveTo;

using Util;

using Vendors;

namespace Prot
{
    /// <summary>
    /// This client's profile: its ids, the user it logs in as and the server it talks to. Each
    /// group is a singleton saved as XML in the data folder; until a file exists the values come
    /// from BaseParams.
    /// </summary>
    public class Profs
    {
        /// <summary>
        /// A group of the profile, kept in the data folder as the XML file FileName.
        /// </summary>
        public abstract class Group<T> : GenericSingleton<T> where T : Group<T>, new()
        {
            protected abstract string FileName { get; }

            public static void Save()
            {
                GenericSingleton<T>.Save(Globals.TelteRexDataPath(UniqueInstance.FileName));
            }
            public static void Load()
            {
                string file = Globals.TelteRexDataPath(UniqueInstance.FileName);
                if (File.Exists(file))
                {
                    GenericSingleton<T>.Load(file);
                }
            }
            protected override void OnInit()
            {
                Load();
            }
        }

        public class Client : Group<Client>
        {
            public int m_CurrClientID = BaseParams.InitCfg.UnknownClientID;
            public int m_CurrSessionID = 0;
            public long m_CurrAccessPointID = BaseParams.InitCfg.UnknownAccessPointID;

            public static int CurrClientID
            {
                get { return UniqueInstance.m_CurrClientID; }
                set { UniqueInstance.m_CurrClientID = value; }
            }
            public static int CurrSessionID
            {
                get { return UniqueInstance.m_CurrSessionID; }
                set { UniqueInstance.m_CurrSessionID = value; }
            }
            public static long CurrAccessPointID
            {
                get { return UniqueInstance.m_CurrAccessPointID; }
                set { UniqueInstance.m_CurrAccessPointID = value; }
            }

            /// <summary>
            /// The service's version, 16 bits a part: major, minor, build, revision.
            /// </summary>
            public static long SWVersionAsUInt64
            {
                get
                {
                    Version ver = BaseParams.SWVersion;
                    return ((long)ver.Major << 48) | ((long)ver.Minor << 32) | ((long)ver.Build << 16) | (long)ver.Revision;
                }
            }

            public static byte[] AdapterMacAddr
            {
                get { return Comm.WiFiImpl.AdapterMacAddr; }
            }

            protected override string FileName
            {
                get { return "Client.xml"; }
            }
        }

        public class User : Group<User>
        {
            public int m_CurrUserID = BaseParams.InitCfg.GuestUserID;
            public string m_CurrUserName = BaseParams.InitCfg.GuestUserName;
            public string m_CurrPswd = BaseParams.InitCfg.GuestPswd;

            public static int CurrUserID
            {
                get { return UniqueInstance.m_CurrUserID; }
                set { UniqueInstance.m_CurrUserID = value; }
            }
            public static string CurrUserName
            {
                get { return UniqueInstance.m_CurrUserName; }
                set { UniqueInstance.m_CurrUserName = value; }
            }
            public static string CurrPswd
            {
                get { return UniqueInstance.m_CurrPswd; }
                set { UniqueInstance.m_CurrPswd = value; }
            }
            public static bool IsGuest
            {
                get { return CurrUserName == BaseParams.InitCfg.GuestUserName; }
            }

            protected override string FileName
            {
                get { return BaseParams.InitCfg.CurrUserFileName + ".xml"; }
            }
        }

        public class Server : Group<Server>
        {
            public byte[] m_CurrCommSrvrIP;
            public byte[] m_CurrApSrvrIP;
            public DateTime m_LastSuccessfulMsgToSrvr = DateTime.MinValue;

            /// <summary>
            /// The "no address" marker, BaseParams.SrvrMan.UnresolvedIP.
            /// </summary>
            public static CT_IPAddr UnresolvedIPAddr
            {
                get { return new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes()); }
            }

            /// <summary>
            /// Until a login names the comm server, and after it is set back to UnresolvedIPAddr,
            /// the fixed gateway's host name is looked up.
            /// </summary>
            public static CT_IPAddr CurrCommSrvrIP
            {
                get
                {
                    if ((UniqueInstance.m_CurrCommSrvrIP == null) || UnresolvedIPAddr.Equals(UniqueInstance.m_CurrCommSrvrIP))
                    {
                        UniqueInstance.m_CurrCommSrvrIP = BaseParams.SrvrMan.GetFixedGateWayIP().GetAddressBytes();
                    }
                    return new CT_IPAddr(UniqueInstance.m_CurrCommSrvrIP);
                }
                set { UniqueInstance.m_CurrCommSrvrIP = value.Value; }
            }
            public static CT_IPAddr CurrApSrvrIP
            {
                get { return new CT_IPAddr(UniqueInstance.m_CurrApSrvrIP); }
                set { UniqueInstance.m_CurrApSrvrIP = value.Value; }
            }
            public static string CurrPort
            {
                get { return BaseParams.SrvrMan.FixedGatewayPort; }
            }
            public static string CurrUrlOnSrvr
            {
                get { return BaseParams.SrvrMan.HessianServiceUrl; }
            }
            public static DateTime LastSuccessfulMsgToSrvr
            {
                get { return UniqueInstance.m_LastSuccessfulMsgToSrvr; }
                set { UniqueInstance.m_LastSuccessfulMsgToSrvr = value; }
            }

            protected override string FileName
            {
                get { return "Server.xml"; }
            }
        }

        /// <summary>
        /// The vendor's user agent with this client's id.
        /// </summary>
        public static string UserAgentString
        {
            get { return Vendor.Current.UserAgentStringNoCnc + ", Cnc: " + Client.CurrClientID; }
        }

        public static void LoadAll()
        {
            Client.Load();
            User.Load();
            Server.Load();
        }

        /// <summary>
        /// Saves the client and user groups, and the server group when _WithServer is set.
        /// </summary>
        public static void SaveAll(bool _WithServer)
        {
            Client.Save();
            User.Save();
            if (_WithServer)
            {
                Server.Save();
            }
        }
    }
}
