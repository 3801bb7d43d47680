namespace telterex.cl
{
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using SolveTo;
using Prot;
using Prot.Enums;
using services;
using Util;
using Comm;

    /// <summary>
    /// The connect request. PrepareReq fills every field from the device state before it is sent.
    /// </summary>
    public class ReqConnect : Request
    {
        private byte[] bssid;
        private byte[] ssid;
        private long telterexVer;
        private string cellOperator;
        private int dataChannelMask;

        private long flags;

        private OneTouchBtnData[] oneTouch;

        /// <summary>
        /// Static, shared by every request; only set through LastBtnsData, and PrepareReq only
        /// compares with it.
        /// </summary>
        private static OneTouchBtnData[] m_lastBtnsData;
        
        private OsInfo osInfo;
        public ReqConnect() : base(CCMPReqIDS.CCMP_REQ_ID_CON_REQ)
        {
        }

        public  override void PrepareReq()
        {
            bssid = WiFiImpl.GetAssociatedMacAddrOldFrmt();
            ssid = Globals.Cnvrt2SrvrEncoding(WiFiImpl.GetAssociatedSSID());
            telterexVer = Profs.Client.SWVersionAsUInt64;
            CellOperator = Microsoft.WindowsMobile.Status.SystemState.PhoneOperatorName;
            // Only an empty name becomes "Unknown"; a null one is kept.
            if (CellOperator == string.Empty)
            {
                CellOperator = "Unknown";
            }
            
            Flags = GetFlags();
            OneTouch = GetOneTouchData();
            // One-touch data is sent only when it differs from LastBtnsData; an equal list, or no
            // buttons on both sides, goes as null.
            if (CompareToLastOTDataList(OneTouch))
            {
                OneTouch = null;
            }
            osInfo = new OsInfo();
            // The doubled braces print literal braces, e.g. "{OT:[a][b]}" for two buttons.
            Util.Log.SrvrLog("[telterexVer:{0}][CellOperator:{1}][DataChannelMask:{2}][Flags:{3}]{{OT:{4}}}",
                telterexVer, CellOperator, DataChannelMask, Flags, OTDataToString());
        }

        public override string MethodOnServer
        {
            get { return "telterexClConnect"; }
        }

        /// <summary>
        /// True when both are null or both hold equal buttons in the same order; one null against a
        /// list is a difference.
        /// </summary>
        private bool CompareToLastOTDataList(OneTouchBtnData[] lst)
        {
            if (m_lastBtnsData == null && lst == null)
            {
                return true;
            }
            else if (m_lastBtnsData == null && lst != null || lst == null && m_lastBtnsData != null)
            {
                return false;
            }
            if (lst.Length != m_lastBtnsData.Length)
            {
                return false;
            }

            for(int i = 0; i < lst.Length; i++) {
                if (!OneTouchBtnData.CompareBtnsVal(lst[i], m_lastBtnsData[i])) {
                    return false;
                }
            }

            return true;
        }
       

        /// <summary>
        /// Each button in brackets, "[a][b]" for two; empty when there are none.
        /// </summary>
        private string OTDataToString()
        {
            string res = string.Empty;
            if (OneTouch != null)
            {
                foreach (OneTouchBtnData otBtn in OneTouch)
                {
                    res = string.Format("{0}[{1}]", res, otBtn.ToString());
                }
            }
            return res;
        }

        private static string GetDataForLnk(FileInfo lnkFile)
        {
            StringBuilder sb = new StringBuilder(256);
            // A target longer than the 256-character buffer does not fit.
            NativeMethods.SHGetShortcutTarget(lnkFile.FullName, sb, 256);
            return sb.ToString();
        }

        private static string GetDataForUrl(FileInfo urlFile)
        {
            return Globals.ReadUrlFromFile(urlFile);
        }

      
        /// <summary>
        /// Each subfolder named by an integer is a button. A .lnk is taken before a .url, and of
        /// each pattern only the first file. No buttons, or an error before any was found, give
        /// null.
        /// </summary>
        private static OneTouchBtnData[] GetOneTouchData()
        {
            List<OneTouchBtnData> lst = new List<OneTouchBtnData>();
            try
            {
                DirectoryInfo di = new DirectoryInfo(BaseParams.InitCfg.OneTouchLinksFolder);
                DirectoryInfo[] subDirs = di.GetDirectories();
                if (subDirs != null)
                {
                    foreach (DirectoryInfo dirInfo in subDirs)
                    {
                        try
                        {
                            OneTouchBtnData otData = new OneTouchBtnData();
                            // A name that is not an integer throws here, and the catch below skips
                            // that folder.
                            otData.Index = int.Parse(dirInfo.Name);

                            bool gotAnLinkFinished = false;

                            FileInfo [] links = dirInfo.GetFiles("*.lnk");
                            if (links != null && links.Length > 0)
                            {
                                otData.LinkName = links[0].Name;
                                otData.LinkData = GetDataForLnk(links[0]);
                                gotAnLinkFinished = true;
                            }
                            else
                            {
                                FileInfo[] urls = dirInfo.GetFiles("*.url");
                                if (urls != null && urls.Length > 0)
                                {
                                    otData.LinkName = urls[0].Name;
                                    otData.LinkData = GetDataForUrl(urls[0]);
                                    gotAnLinkFinished = true;
                                }
                            }

                            // A folder with neither a .lnk nor a .url is not a button, so its
                            // image and .prm are not looked for.
                            if (gotAnLinkFinished) {
                                FileInfo[] images = dirInfo.GetFiles("*.png");
                                if (images != null && images.Length > 0)
                                {
                                    otData.ImageFileName = images[0].Name;
                                }

                                FileInfo[] prms = dirInfo.GetFiles("*.prm");
                                if (prms != null && prms.Length > 0)
                                {
                                    otData.PrmFileName = prms[0].Name;
                                }

                                lst.Add(otData);
                            }

                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.Log.SrvrLog("Problem getting OneTouch data: {0}", ex.Message);
            }

            if (lst.Count > 0)
            {
                return lst.ToArray();
            }
            return null;
        }

        public byte[] Bssid
        {
            get { return bssid; }
            set { bssid = value; }
        }

        public byte[] Ssid
        {
            get { return ssid; }
            set { ssid = value; }
        }

        public long TelterexVer
        {
            get { return telterexVer; }
            set { telterexVer = value; }
        }

        public string CellOperator
        {
            get { return cellOperator; }
            set { cellOperator = value; }
        }

        public int DataChannelMask
        {
            get { return dataChannelMask; }
            set { dataChannelMask = value; }
        }

        public EClientFlags Flags
        {
            get { return (EClientFlags)flags; }
            set { flags = (long)value; }
        }
        public OneTouchBtnData[] OneTouch {
            get { return oneTouch; }
            set { oneTouch = value; }
        }

        public OsInfo OsInfo
        {
            get { return osInfo; }
            set { osInfo = value; }
        }

        public static OneTouchBtnData[] LastBtnsData {
            get { return m_lastBtnsData; }
            set { m_lastBtnsData = value; }
        }
    }
}
