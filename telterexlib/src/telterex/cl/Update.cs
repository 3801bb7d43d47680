namespace telterex.cl
{
using System;
using Prot;
using Prot.Enums;
using System.Threading;
using System.IO;
using Util;

    /// <summary>
    /// An update offer. DoUpdate records it in BaseParams.Update and keeps at most one background
    /// download.
    /// </summary>
    public class Update
    {
        private byte flags;
        private Int64 telterexVer;
        private string title;
        private string descr;
        private string host;
        private string path;
        private Int16 port;
        private Int32 kbytes;

        private static Thread m_DownloadTrd;
        private static readonly object m_DownloadTrdLock = new object();

        public EUpdateFlags Flags
        {
            get { return (EUpdateFlags)flags; }
            set { flags = (byte)value; }
        }

        public Int64 TelterexVer
        {
            get { return telterexVer; }
            set { telterexVer = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Descr
        {
            get { return descr; }
            set { descr = value; }
        }

        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public Int16 Port
        {
            get { return port; }
            set { port = value; }
        }

        public Int32 Kbytes
        {
            get { return kbytes; }
            set { kbytes = value; }
        }

        /// <summary>
        /// Downloads what DoUpdate saved in BaseParams.Update, not this object's fields, into a
        /// file named after the last part of Path.
        /// </summary>
        private void DoDownload()
        {
            try
            {
                string url = string.Format("http://{0}:{1}/{2}", BaseParams.Update.Host, BaseParams.Update.Port.ToString(), BaseParams.Update.Path);
                string localFile = Globals.TelteRexPath(System.IO.Path.GetFileName(BaseParams.Update.Path));
                BaseParams.Update.UpdateComplete = Globals.SaveHttpResponseToFile(url, localFile, Profs.UserAgentString);
                BaseParams.Update.Save();
            }
            catch (Exception ex)
            {
                Util.Log.SrvrLog("Err while dnldng: {0}", ex.Message);
            }
            // Runs on success or failure, so a later DoUpdate can start a new download.
            lock (m_DownloadTrdLock)
            {
                m_DownloadTrd = null;
            }
        }
        public void DoUpdate()
        {
            try
            {
                // NoUpdate leaves the saved update and any running download as they are.
                if (Flags != EUpdateFlags.NoUpdate)
                {

                    // The same version, already fully downloaded, needs nothing more.
                    if (TelterexVer == BaseParams.Update.TelterexVer && BaseParams.Update.UpdateComplete)
                    {
                        Util.Log.SrvrLog("Ver:{0} already downloaded.", telterexVer);
                        return;
                    }
                    else if (m_DownloadTrd != null)
                    {
                        // A running download of the same version is left to finish; one of another
                        // version is aborted.
                        if (TelterexVer == BaseParams.Update.TelterexVer)
                        {
                            Util.Log.SrvrLog("Ver:{0} is being downloaded.", telterexVer);
                            return;
                        }
                        else
                        {
                            Globals.AbortThread(m_DownloadTrd);
                            m_DownloadTrd = null;
                        }
                    }

                    if (!String.IsNullOrEmpty(Host))
                    {
                        Host = Host.Replace("http://", String.Empty);
                        Host = Host.TrimEnd('/');
                    }
                    if (!String.IsNullOrEmpty(Path))
                    {
                        Path = Path.TrimStart('/');
                    }

                    BaseParams.Update.Flags = (byte)Flags;
                    BaseParams.Update.TelterexVer = TelterexVer;
                    BaseParams.Update.Title = Title;
                    BaseParams.Update.Descr = Descr;
                    BaseParams.Update.Host = Host;
                    BaseParams.Update.Path = Path;
                    BaseParams.Update.Port = Port;
                    BaseParams.Update.KBytes = Kbytes;
                    // Saved as incomplete before the download starts, so an interrupted download
                    // is never taken as complete.
                    BaseParams.Update.UpdateComplete = false;
                
                    BaseParams.Update.Save();
                    // The download clears the field under the same lock, so it waits for this.
                    lock (m_DownloadTrdLock)
                    {
                        m_DownloadTrd = Util.ThreadObj.CreateAndStart(new ThreadStart(DoDownload), "Dnld");
                        m_DownloadTrd.Priority = ThreadPriority.BelowNormal;
                    }
                }
            }
            catch (Exception ex)
            {
                Util.Log.SrvrLog("Err in DoUpdate:{0}", ex.Message);
            }
        }
    }
}
