using System;
using System.Text;
using System.IO;
using SolveTo;
using Prot;
using Prot.Enums;
using services;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Util;

namespace telterex.cl
{
    public class ReqRegister : Request
    {
        private long telterexVer;
        private byte[] mac;

        private byte[] uniqId;
        private string manuf;
        private string model;
        private int secSinceInst;
        private int resX;
        private int resY;
        private long flags;

        private OsInfo osInfo;
        
        private static string m_UniqueDeviceID;

        private static DateTime m_instLastUpd = DateTime.MinValue;

        private Cmpgn campaign;

        [DllImport("coredll.dll")]
        private static extern int GetDeviceUniqueID(
            [In, Out] byte[] appdata,	// pre-defined application-specific data
            int cbApplictionData,		// size of the application-specific data
            int dwDeviceIDVersion,		// application-specific version flag.  
            [In, Out] byte[] deviceIDOuput,	// buffer to receive the device ID
            ref uint pcbDeviceIDOutput	// pointer to buffer size, receives output size
            );

        public ReqRegister() : base(CCMPReqIDS.CCMP_REQ_ID_CLIENT_REG)
        {
        }

        public override void PrepareReq()
        {
            telterexVer = Profs.Client.SWVersionAsUInt64;
            Util.Log.SrvrLog("wVer:{0}", telterexVer);

            mac = Profs.Client.AdapterMacAddr;
            // The MAC address must not be null; it is logged as dash-separated hex pairs.
            Util.Log.SrvrLog("mac:{0}", BitConverter.ToString(mac, 0));

            string strUniqId = GetUniqueDeviceID();
            // One ASCII byte per character of the hex ID, so 40 characters give 40 bytes.
            uniqId = new byte[strUniqId.Length];

            System.Text.Encoding.ASCII.GetBytes(strUniqId, 0, strUniqId.Length, uniqId, 0);
            Util.Log.SrvrLog("uId:{0}", BitConverter.ToString(uniqId, 0));

            manuf = PlatformDetector.GetManufacturer();
            Util.Log.SrvrLog("manuf:{0}", manuf);

            model = PlatformDetector.GetDeviceModel();
            Util.Log.SrvrLog("model:{0}", model);

            secSinceInst = GetSecSinceInst();
            Util.Log.SrvrLog("secSinceInst:{0}", secSinceInst);

            resX = BaseParams.InitCfg.ResX;
            Util.Log.SrvrLog("resX:{0}", resX);

            resY = BaseParams.InitCfg.ResY;
            Util.Log.SrvrLog("resY:{0}", resY);

            Flags = GetFlags();
            Util.Log.SrvrLog("Flags:{0}", Flags);
            
            osInfo = new OsInfo();
            campaign = new Cmpgn();
            Util.Log.SrvrLog("Campaign- Chnl:{0},ID:{1}", campaign.Channel, campaign.Id);
        }

        public override string MethodOnServer
        {
            get { return "telterexClRegister"; }
        }

        private static int GetSecSinceInst()
        {
            if (m_instLastUpd == DateTime.MinValue)
            {
                FileInfo fi = new FileInfo(BaseParams.InitCfg.RunningExeFullPath);
                m_instLastUpd = fi.LastWriteTime;
            }
            return (int)(DateTime.Now - m_instLastUpd).TotalSeconds;
        }
       
        public static string GetUniqueDeviceID()
        {
            if (String.IsNullOrEmpty(m_UniqueDeviceID))
            {
                // The ID depends on this application data and on version 1; changing either
                // changes the ID the device reports.
                string sMyAppData = "MyAppString";
                byte[] AppData = System.Text.Encoding.ASCII.GetBytes(sMyAppData);
                int AppDataSize = AppData.Length;
                uint uiBufferSize = 20;
                byte[] pOutput = new byte[20];

                //getting the unique device ID
                ReqRegister.GetDeviceUniqueID(AppData, AppDataSize, 1, pOutput, ref uiBufferSize);
                //Line below shows know many bytes are in the buffer
                if (uiBufferSize > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < uiBufferSize; i++)
                    {
                        sb.Append(string.Format("{0:x2}", pOutput[i]));
                    }
                    m_UniqueDeviceID = sb.ToString();
                }
            }
            return m_UniqueDeviceID;
        }
        public EClientFlags Flags
        {
            get { return (EClientFlags)flags; }
            set { flags = (long)value; }
        }
    }
}
