using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Util
{

    /// <summary>
    /// General helper functions shared by the application modules.
    /// </summary>
    public class Globals
    {
        static object m_ZCLockObject;
        
        private const string TelteRexWebPage = "http://www.telterex.example";
        // hot spot preferences will be stored under here:
        public static string TelterexPrefSpotsFolder;

        private static string TelteRexDataFolder;

        static Globals()
        {
            m_ZCLockObject = new object();

            // Get the data folder full path
            TelteRexDataFolder = BaseParams.InitCfg.TelteRexDataFolderFullPath;
            
            TelterexPrefSpotsFolder = Path.Combine(TelteRexDataFolder, "PrefSpots");
        }

        public static object Find(ArrayList list, byte[] _MacAddr)
        {
            object ret = null;
            try
            {
                lock (list.SyncRoot)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        object nextElement = list[i];
                        if (nextElement.Equals(_MacAddr))
                        {
                            ret = nextElement;
                            break;
                        }
                    }
                } // lock
            }
            catch (Exception e)
            {
                CrashReport(e);
            }
            return ret;
        }

        public static string ActiveSsid
        {
            get
            {
                RegKey regKey = new RegKey();
                return regKey.GetStr(Util.Consts.Reg.SSID, null);
            }
        }

        public static string MacAddrByteArrayToMacAddrStr(byte[] macAddr)
        {
            try
            {
                if (macAddr == null || macAddr.Length == 0)
                    macAddr = BaseParams.InitCfg.UnknownMacAddress;
                int len = BaseParams.MACByteLngth;
                if(len > macAddr.Length)
                    len = macAddr.Length;
                return BitConverter.ToString(macAddr, 0, len);
            }
            catch (Exception e)
            {
                CrashReport(e);
                return string.Empty;
            }
        }

        public static byte[] MacAddrStrToByteArray(string macAddrStr)
        {
            try
            {
                macAddrStr = macAddrStr.Replace("-", string.Empty);
                int length = macAddrStr.Length / 2;

                byte[] macAddr = new byte[length];
                
                for (int i = 0; i < length; i++ )
                {
                    byte left = (byte)((byte.Parse(macAddrStr[i * 2].ToString(), System.Globalization.NumberStyles.HexNumber)) * 16);
                    byte right = byte.Parse(macAddrStr[(i*2) + 1].ToString(), System.Globalization.NumberStyles.HexNumber);
                    macAddr[i] = (byte)(left + right);
                }
                return macAddr;
            }
            catch (Exception e)
            {
                CrashReport(e);
                return null;
            }
        }

        /// <summary>
        /// Opens the home web page in Internet Explorer
        /// </summary>
        public static void OpenTelteRexWebPage()
        {
            try
            {
                System.Diagnostics.Process.Start("IExplore.exe", TelteRexWebPage);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Attempt to kill this thread
        /// Cause to: a ThreadAbortException been thrown.
        /// Please note high risks of using this method.
        /// 
        /// We assume that the main application thread will be holding m_ZCLockObject when calling this method
        /// </summary>
        /// <param name="_Thread"></param>
        public static void AbortThread(Thread _Thread)
        {
            try
            {
                lock (Log.LockObj)
                {
                    lock (m_ZCLockObject)
                    {
                        if (_Thread != null)
                        {
                            _Thread.Abort();
                            _Thread = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CrashReport(e);
            }
        }

        /// <summary>
        /// Deletes a file..
        /// If the delete fails, tries renaming it instead.
        /// 
        /// There was a strange problem where the file probbably was opened for a very short moment
        /// And  a call too delete failed, but the file logically exists
        /// 
        /// The only way to really "delete" it was to rename it
        /// </summary>
        /// <param name="_FileName">File to be deleted</param>
        /// <returns>Indecation weter this went well</returns>
        public static bool DeleteFile(string _FileName)
        {
            bool deleted = true;

            if (File.Exists(_FileName))
            {
                try
                {
                    File.Delete(_FileName);
                    Log.EngineLog("Success delete: {0} ", _FileName);
                    Log.GUILog("Success delete: {0} ", _FileName);
                }
                catch (Exception e)
                {
                    Log.EngineLog("!*Couldnt del:{0} will try renaming,err:{1}", _FileName, e.Message);
                    Log.GUILog("!*Couldnt del:{0} will try renaming,err:{1}", _FileName, e.Message);
                    // Rename
                    string strRenamed = _FileName + "REN";
                    deleted = false;
                    
                    if (DeleteFile(strRenamed))
                    {
                        deleted = NativeMethods.MoveFile(_FileName, strRenamed); 
                    }
                    Log.EngineLog("*{0}* that renamed to:{1}", deleted, strRenamed);
                    Log.GUILog("*{0}* that renamed to:{1}", deleted, strRenamed);
                }
            }
            return deleted;
        }


        /// <summary>
        /// Help path generation function -  This function returns a proper TelteRex Path  for a file  
        /// that resides  in the TelteRex installation directory. (as initialized by the Engine)
        /// </summary>
        /// <param name="_File">File we want to create a path too</param>
        /// <returns>Concat of the telterex path and file</returns>
        public static string TelteRexPath(string _File)
        {
            return Path.Combine(BaseParams.InitCfg.TelteRexInstallPath, _File);
        }

        /// <summary>
        /// Help path generation function -  This function returns a proper TelteRex Path  for a file  
        /// that resides  in the TelteRex data  directory. 
        /// The function ensures that the  path to such file exists, if it does not, it tries creating the directories
        /// </summary>
        /// <param name="_File">File we want to create a path too</param>
        /// <returns>Concat of the telterex path and file</returns>
        public static string TelteRexDataPath(string _File)
        {
             if (!Directory.Exists(TelteRexDataFolder))
            {
                try
                {
                    Directory.CreateDirectory(TelteRexDataFolder);
                }
                catch { }
            }
            return Path.Combine(TelteRexDataFolder, _File);
        }



        /// <summary>
        /// A function that adds preferred spot related folders and creates if necessary
        /// </summary>
        /// <param name="_File"></param>
        /// <returns></returns>
        public static string TelterexPrefSpotsPath(string _File)
        {
            try
            {
                Directory.CreateDirectory(TelterexPrefSpotsFolder);
            }
            catch { }
            
            return Path.Combine(TelterexPrefSpotsFolder, _File);
        }
        /// <summary>
        /// Sleeps the calling thread, logging the start and the end of the sleep
        /// </summary>
        /// <param name="milli">miliseconds to sleep</param>
        /// <param name="callerId">String identifying the caller</param>
        public static void Sleep(int milli, string callerId)
        {
            Log.EngineLog("Sleeping {0}, caller={1}", milli, callerId);

            Thread.Sleep(milli);
            Log.EngineLog("Sleep ended");

        }
        /// <summary>
        /// Report crash to the Log
        /// </summary>
        /// <param name="e">Exception that took place</param>
        public static void CrashReport(Exception e)
        {
            // That is odd but we might call abort...
            if (e is ThreadAbortException)
                return;

            Log.EngineLog("!!!!!!!!!!!! Crash - Report and log saved ^^^^^^^");
            string crashFile = TelteRexDataPath(MsgBox.ModuleName + " Crash.txt");
            FileStream fs = null;
            try
            {
                FileInfo fi = new FileInfo(crashFile);
                // only one bugreport file used from GUI
                if (fi.Exists)
                    DeleteFile(crashFile);

                fs = File.Open(crashFile,
                                                    FileMode.Append,
                                                    FileAccess.Write);
                UTF8Encoding fileEncoding = new UTF8Encoding(true);
                byte[] bytes = fileEncoding.GetBytes(string.Format("===Ver: {0}===", BaseParams.SWVersion));
                fs.Write(bytes, 0, bytes.Length);

                bytes = fileEncoding.GetBytes("\r\n" + NowTimeToString() + "\r\n");
                fs.Write(bytes, 0, bytes.Length);


                bytes = fileEncoding.GetBytes(e.Message);
                fs.Write(bytes, 0, bytes.Length);

                bytes = fileEncoding.GetBytes(e.StackTrace);
                fs.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
            }
            if (fs != null)
                fs.Close();
            MsgBox.Crash();
        }


        /// <summary>
        /// Compare 2 byte arrays - similar to the SequenceEqual function (which we got messed up on the compact framework)
        /// </summary>
        /// <param name="source">source byte array</param>
        /// <param name="target">target byte array</param>
        /// <returns>true - arrays are the same, false - not</returns>
        public static bool IsEqual(byte[] source, byte[] target)
        {
            // avoid exception upon null parameter(s)
            if (target == null && source == null)
                return true;
            if (target == null && source != null ||
                target != null && source == null)
                return false;

            bool ret = true;
            if (target.Length != source.Length)
                ret = false;
            else
                for (int i = 0; i < target.Length; i++)
                {
                    if (target[i] != source[i])
                    {
                        ret = false;
                        break;
                    }
                }
            return ret;
        }

        /// <summary>
        /// Returns a byte array of a text with \0 at the end, according to server expectencies:
        ///* The LoginComand string text is UTF8 Binary AnsiZ, including a trailing 0 
        ///* We would like to get a bytearray containing both the string and a 0 
        ///* For that we would like to find a lego much simillar to a c++ AnsiZ 
        ///* This lego is the following code that calls ToArray for a "UTF8 ASCII" with zero after \0 as a terminator 
        /// </summary>
        /// <param name="txt">The raw string</param>
        /// <returns>Byte array filled with the raw string and a 0</returns>
        public static byte[] Cnvrt2SrvrEncoding(string txt)
        {
            return Encoding.UTF8.GetBytes( txt + '\0');
        }

        /// <summary>
        /// Getting the milliseconds of the cpu
        /// </summary>
        public static TimeSpan SystemUpTime
        {
            get
            {
                return new TimeSpan(Environment.TickCount * TimeSpan.TicksPerMillisecond);
            }
        }

        /// <summary>
        /// Transform a System.DateTime into string that hold the hh:mm:ss(xxx.xxx)
        /// where the xx indicates the number of seconds and milliseconds of the CPU
        /// </summary>
        /// <param name="dtTime">Some DateTime variable that we would like to translate into string</param>
        /// <returns>A nice string in the format hh:mm:ss(xxx.xxx)</returns>
        public static string TimeToString(DateTime dtTime)
        {
            String str = "NoTime";
            try
            {
                str = dtTime.ToString("hh:mm:ss");
                TimeSpan CpuTime = Globals.SystemUpTime;
                str = string.Format("{0}({1}.{2})", str, (int)CpuTime.TotalSeconds, CpuTime.Milliseconds);
            }
            catch
            {}
            return str;
        }

        /// <summary>
        /// Returns the current time 
        /// </summary>
        public static string NowTimeToString()
        {
            return TimeToString(DateTime.Now);
        }

        /// <summary>
        /// An attempt to Launch the invite.lnk.
        /// If successfull will cause the messaging agent to open
        /// </summary>
        public static void SendInviteSms() 
        {
            try
            {
                Process p = new Process();
                ProcessStartInfo psi = new ProcessStartInfo(TelteRexPath("Invite.lnk"), null);
                psi.UseShellExecute = true;
                p.StartInfo = psi;
                p.Start();
                p.Dispose();
            }
            catch (Exception e)
            {
                Log.EngineLog("Err in SendInviteSms: {0}", e.ToString());
                MsgBox.Warn("Failed to send invitation");
            }
        }


        /// <summary>
        /// Translate an invalid name peice of text into a fine string to be used as a file name.
        /// Sustitute invalid file name characters with underlines
        /// </summary>
        /// <param name="_NewStr">String to be checked</param>
        /// <returns>"Fixed" string that can be used as a file name</returns>
        public static string RemoveInvalidFileChars(string _NewStr)
        {
            string strInvalid = "\\/:*?\"<>|^";
            string strFixed = _NewStr;
            foreach (char invalide in strInvalid)
            {
                strFixed = strFixed.Replace(invalide, '_');
            }
            return strFixed.Trim();
        }

        /// <summary>
        /// This function returns the adapters that are found in the windows registry
        /// 
        /// </summary>
        /// <returns></returns>
        public static string[] GetWiFiAdaptersByReg()
        {
            string[] adapters = null;
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Comm\\");
                adapters = regKey.GetSubKeyNames();
            }
            catch (Exception efail)
            {
                Log.EngineLog("!*Err in GetWiFiAdaptersByReg: {0}", efail.Message);
            }
            if (regKey != null)
                regKey.Close();

            return adapters;
        }

        /// <summary>
        /// Gets an adapter that could  be a wireless card, or a wireless card
        /// and check the if this adpter could be an adapter, or an adapter -
        /// its upto the user of this function.
        /// </summary>
        /// <param name="adapterName"></param>
        /// <returns></returns>
        public static bool RegCheckIfAdapterIsWiFi(string adapterName)
        {
            Microsoft.Win32.RegistryKey regKey = null;
            int is_wireless = 0;
            string display_name = string.Empty;

            try
            {
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Comm\\" + adapterName);

                is_wireless = (int)regKey.GetValue("Wireless", 0);

                display_name = regKey.GetValue("DisplayName", string.Empty).ToString();

                // Old Windows CE drivers will have "parms" key if they are wireless cards 
                // So we're making sure that this really has a driver underneath it.
                Microsoft.Win32.RegistryKey internalKey = regKey.OpenSubKey("Parms", false);
                if (internalKey == null)
                {
                    // This adapter will be disqualified
                    display_name = string.Empty;
                }
                else
                    internalKey.Close();

                regKey.Close();
            }
            catch (Exception failure)
            {
                if (regKey != null)
                    regKey.Close();

                throw failure;
            }

            if (is_wireless == 1 ||
                display_name.IndexOf("wireless", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            return false;
        }
        
        
        /// <summary>
        /// Read a shortcut saved on the device as an href, returning the actual URL from the file.
        /// </summary>
        /// <param name="urlFile">a .url File Info</param>
        /// <returns>File url as a string</returns>
        public static string ReadUrlFromFile( FileInfo urlFile) 
        { 
            string urlString = null; 
            FileStream stream = null; 
            StreamReader reader = null; 
 
            try 
            { 
                stream = new FileStream( urlFile.FullName, FileMode.Open, FileAccess.Read );
                reader = new StreamReader( stream ); 
                string firstLine = reader.ReadLine(); 
                urlString = reader.ReadLine(); 
                
            } 
            catch ( Exception e ) 
            { 
                // log error 
                Log.EngineLog("ReadUrlFromFile err: {0}", e.Message);
            } 
 

            if ( stream != null ) 
                stream.Close(); 
 
            if ( urlString != null ) 
            { 
                // trim away everything up to the assignment, and hope for the best. 
                int assignIx = urlString.IndexOf( "=", 0, StringComparison.OrdinalIgnoreCase ); 
                if ( assignIx >= 0 ) 
                    urlString = urlString.Substring( assignIx + 1 ); 
            } 
            return urlString; 
        } 

        /// <summary>
        /// Connect to the http address and copy the data to the specified file
        /// </summary>
        /// <param name="uri">The http address</param>
        /// <param name="fullPathToSave">Where to copy the data to</param>
        /// <param name="userAgent">The user agent that will make the Http request</param>
        /// <returns>Returns true if there's no errors, false if there's an error.</returns>
        public static bool SaveHttpResponseToFile(string uri, string fullPathToSave, string userAgent)
        {
            System.IO.Stream myStream = null;
            System.IO.FileStream myWriter = null;
            bool fileCreatedOK = false;

            const int bufferSize = 1024; 

            try
            {
                // Open a connection to the server.
                System.Net.HttpWebRequest  myHttpWebRequest = System.Net.WebRequest.Create(uri) as System.Net.HttpWebRequest;

                // Set some values.
                myHttpWebRequest.ProtocolVersion = System.Net.HttpVersion.Version10;
                myHttpWebRequest.AllowAutoRedirect = false;
                myHttpWebRequest.Timeout = 15000;
                myHttpWebRequest.UserAgent = userAgent;

                // Get a reference to the response.
                System.Net.WebResponse myHttpWebResponse = myHttpWebRequest.GetResponse();

                // Make a stream to read from the server.
                myStream = myHttpWebResponse.GetResponseStream();

                // Make a stream to write it locally.
                myWriter = new System.IO.FileStream(fullPathToSave, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                // Read from the server and write to the local file.
                int totalBytesRead = 1; // Could be anything, as long as its bigger then 0.
                byte[] buffer = new byte[bufferSize];

                while (totalBytesRead > 0)
                {
                    totalBytesRead = myStream.Read(buffer, 0, bufferSize);
                    if (totalBytesRead > 0)
                        myWriter.Write(buffer, 0, totalBytesRead);
                }
                fileCreatedOK = true;
            }
            catch (System.Exception e)
            {
                Log.SrvrLog("Couldnt save {0} to: {1}, err:{2}", uri, fullPathToSave, e.Message);
            }

            // Cleanup

            if (myWriter != null)
                myWriter.Close();

            if (myStream != null)
                myStream.Close();

            return fileCreatedOK;

        }

        #region ReverseBytes
        /// <summary>Takes an object and reverses its bytes.</summary>
        /// <param name="_Source">The object to reverse the bytes of.</param>
        /// <returns>The object with the bytes reversed, null for unsupported types.</returns>
        /// <exception cref="System.NullReferenceException">Thrown if null.</exception>
        public static object ReverseBytes(object _Source)
        {

            // 1. Get the byte type
            TypeCode toBeReversedType = Type.GetTypeCode(_Source.GetType());
            // 2. Initialize a variable that will hold the results of the reverse.
            byte[] toBeReversedBytes = null;

            // 3. Take action depending on the type to be reversed
            switch (toBeReversedType)
            {
                // 3.0 Boolean = Should only be true or false
                case TypeCode.Boolean:

                    return (bool)_Source;

                // 3.1. A byte has no concept of being backwards so we just return it.
                case TypeCode.Byte:
                    // Byte, no need to reverse
                    return (byte)_Source;

                // 3.2. Take the temp var and get its byte array so we can reverse it.
                case TypeCode.Char:

                    toBeReversedBytes = BitConverter.GetBytes((char)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToChar(toBeReversedBytes, 0);

                // 3.4..3.9 Short, int. long
                case TypeCode.Int16: 

                    toBeReversedBytes = BitConverter.GetBytes((short)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToInt16(toBeReversedBytes, 0);

                case TypeCode.Int32: 

                    toBeReversedBytes = BitConverter.GetBytes((int)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToInt32(toBeReversedBytes, 0);

                case TypeCode.Int64: 

                    toBeReversedBytes = BitConverter.GetBytes((long)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToInt64(toBeReversedBytes, 0);

                // 3.10..3.12 Unsigned short, int, long.
                case TypeCode.UInt16: 

                    toBeReversedBytes = BitConverter.GetBytes((ushort)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToUInt16(toBeReversedBytes, 0);

                


                case TypeCode.UInt32: 

                    toBeReversedBytes = BitConverter.GetBytes((uint)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToUInt32(toBeReversedBytes, 0);

                case TypeCode.UInt64:

                    toBeReversedBytes = BitConverter.GetBytes((ulong)_Source);
                    Array.Reverse(toBeReversedBytes);
                    return BitConverter.ToUInt64(toBeReversedBytes, 0);

                
                default:
                    return null;
            }
        }
        #endregion

        // Help function for parsing in different min screen resolutions  .. 
        //
        // 1. Large screen parameters for parsing:
        // For large screens, we want to use Dialog boxes (not compact frame work)
        // So we need to use this one!
        public static bool IsLargeScreen
        {
            get {
                return Screen.PrimaryScreen.Bounds.Width > 320;
            }
        }

        // XResMulti:
        // Initially we hard coded the screen resolution to be 240px width available..
        // As a result, the rect dimension of most widgets were hard coded..
        // We decided to use this help multiplier to avoid such constants..
        public static double XResMulti
        {
            get
            {
                return (Screen.PrimaryScreen.Bounds.Width / 240.0);
            }
        }

        // YResMulti:
        // Initially we hard coded the most parms to be based on 
        // 320px height available. whereas in most PPC screens its
        // actually  240px.. 
        public static double YResMulti
        {
            get
            {
                return (Screen.PrimaryScreen.Bounds.Height / 320.0);
            }
        }





        public static object ZCLockObject
        {
            get { return m_ZCLockObject; }
        }



	}
}
