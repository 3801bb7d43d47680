/*
 * Keeps a queue of URL-to-file downloads and works through it on a System.Threading.Timer
 * callback. AddDownload enqueues a new item and fires the timer at once. Each callback stops the
 * timer and tries every queued item at most once while WiFi is connected. It re-queues failures
 * until DwnldMaxAttempts is reached and raises OnFileDownloadComplete for each success or final
 * failure. ResetTimer then re-arms the timer when items remain and stops it otherwise. m_LockObj
 * guards the queue and timer, and m_PassRunning keeps passes from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Net;

using System.IO;
using System.Threading;
using Comm;
using Util;
using Prot;

namespace FenneTia
{
    public class DownloadMngr
    {
		public void StartTimer()
        {
            try
            {
                // Monitor locks are reentrant, so AddDownload can call this while already holding
                // m_LockObj.
                lock (m_LockObj)
                {
                    if (m_MainTimer == null)
                    {
                        // A due time of 0 runs a pass at once on a thread-pool thread; later
                        // passes follow every DwnldWaitTimePeriod milliseconds.
                        m_MainTimer = new Timer(OnTimerCallback, null, 0, BaseParams.SrvrMan.DwnldWaitTimePeriod);
                    }
                    else
                    {
                        m_MainTimer.Change(0, BaseParams.SrvrMan.DwnldWaitTimePeriod);
                    }
                }


            }
            catch (Exception err)
            {
                Log.SrvrLog(true, "!* err in StartTimer: {0}", err.ToString());
            }
        }
        public void StopTimer()
        {
            lock (m_LockObj)
            {
                InternalStopTimer();
            }
        }
        private void InternalStopTimer()
        {
            try
            {
                if (m_MainTimer != null)
                {
                    m_MainTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            catch (Exception err)
            {
                Log.SrvrLog(true, "!* err in InternalStopTimer: {0}", err.ToString());
            }
        }
		/// <summary>
		/// Unlike StartTimer, this waits a full period before the next pass, which gives failed
		/// items a pause before their retry.
		/// </summary>
		private void InternalResetTimer()
		{
			try
			{
				if (m_MainTimer != null)
				{
					m_MainTimer.Change(BaseParams.SrvrMan.DwnldWaitTimePeriod, BaseParams.SrvrMan.DwnldWaitTimePeriod);
				}
				else
				{
					m_MainTimer = new Timer(OnTimerCallback, null, BaseParams.SrvrMan.DwnldWaitTimePeriod, BaseParams.SrvrMan.DwnldWaitTimePeriod);
				}
			}
            catch (Exception err)
            {
                Log.SrvrLog(true, "!* err in InternalResetTimer: {0}", err.ToString());
            }
        }
        /// <summary>
        /// Called at the end of each pass: leftovers, whether re-queued failures or items skipped
        /// while offline, re-arm the timer, and an empty queue stops it.
        /// </summary>
        private void ResetTimer()
        {
            lock (m_LockObj)
            {
                if (m_DownloadsQueue.Count > 0)
                {
                    InternalResetTimer();
                }
                else
                {
                    InternalStopTimer();
                }
            }
        }
        public void AddDownload(string _DownloadUrl, string _FileFullPath)
        {
            DownloadData DwnldData = new DownloadData(_DownloadUrl, _FileFullPath);

            // The queue is shared with the timer's pass, so it is only touched under m_LockObj.
            lock (m_LockObj)
            {
                // Queue.Contains compares items through DownloadData's Equals.
                if (!m_DownloadsQueue.Contains(DwnldData)) 
                {
                    Log.SrvrLog("Adding download={0}, FilePath={1} to download manager", _DownloadUrl, _FileFullPath);
                    m_DownloadsQueue.Enqueue(DwnldData);
                    // Restarts the timer with due time 0 even if it is already running, which
                    // pulls the next pass forward; a pass still running takes the item itself.
                    StartTimer();
                }
                else
                {
                    Log.SrvrLog("download={0} already exists, NOT added to download manager", _DownloadUrl, _FileFullPath); 
                }
            }

        }
        private Queue<DownloadData> m_DownloadsQueue = new Queue<DownloadData>();

        private void OnTimerCallback(object state)
        {
            // One pass at a time: a callback fired while a pass runs (e.g. by AddDownload) leaves.
            if (Interlocked.CompareExchange(ref m_PassRunning, 1, 0) != 0)
            {
                return;
            }
            try
            {
                // Stops ticks during a long pass; ResetTimer at the end re-arms the timer.
                InternalStopTimer();
                // A single stamp for the whole pass marks which items were already tried in it.
                DateTime LastIterarionSyncTime = DateTime.Now;

                while (m_DownloadsQueue.Count > 0)
                {
                    // Without WiFi the pass ends and no attempt is counted; ResetTimer then
                    // re-arms the timer because items remain.
                    if (!WiFiListner.Connected)
                    {
                        break;
                    }

                    DownloadData DwnldData;
                    lock (m_LockObj)
                    {
                        DwnldData = m_DownloadsQueue.Peek();

                        // An item stamped by this pass means the queue has wrapped around. For
                        // example, A fails and is re-queued behind B, then B succeeds; A is peeked
                        // again with the same stamp, so the pass stops.
                        if (DwnldData.LastLoopTime == LastIterarionSyncTime)
                        {
                            break;
                        }
                        DwnldData = m_DownloadsQueue.Dequeue();
                    }
                    DwnldData.LastLoopTime = LastIterarionSyncTime;
                    DwnldData.DownloadsAttempted++;
                    Log.SrvrLog("Attempt {0} to download {1}", DwnldData.DownloadsAttempted, DwnldData.DownloadUrl);

                    bool bSuccess = DownloadFile(DwnldData);

                    // With DwnldMaxAttempts of 3, failures on attempts 1 and 2 re-queue the item;
                    // a failure on attempt 3 falls through and is reported with false.
                    if (!bSuccess && (DwnldData.DownloadsAttempted < BaseParams.SrvrMan.DwnldMaxAttempts ) )
                    {
                        lock (m_LockObj)
                        {
                            m_DownloadsQueue.Enqueue(DwnldData);
                        }
                        continue;
                    }
                    if (OnFileDownloadComplete != null)
                    {
                        OnFileDownloadComplete(DwnldData, bSuccess);
                    }

                }
                // This will set the timer ON if necessary or leave it off ...
                ResetTimer();
            }
            catch (Exception err)
            {
                Log.SrvrLog(true, "!* err in OnTimerCallback: {0}", err.ToString());
            }
            finally
            {
                // Cleared in finally so that an exception does not block later passes.
                m_PassRunning = 0;
            }
        }
        public event FileDownloadCompleteDlgt OnFileDownloadComplete;

        /// <summary>
        /// Static, so every DownloadMngr instance shares this one lock.
        /// </summary>
        private static Object m_LockObj = new Object();
        private Timer m_MainTimer;
        private int m_PassRunning = 0;

        /// <summary>
        /// Reads the whole body into memory in 2048-byte chunks, and only then creates the
        /// directory and writes the file. The target is therefore created or truncated only after
        /// the transfer has completed. Any exception, including the WebException that GetResponse
        /// throws for an error status, is logged and yields false.
        /// </summary>
        private bool DownloadFile(DownloadData _DwnldData)
        {
            HttpWebRequest http_request = null;
            HttpWebResponse wResponse = null;
            FileStream fs = null;
            MemoryStream ms = null;
            bool bSuccess = false;
            Stream instream = null;

            try
            {
                ms = new MemoryStream();
                http_request = (HttpWebRequest)HttpWebRequest.Create(_DwnldData.DownloadUrl);
                http_request.ProtocolVersion = System.Net.HttpVersion.Version10;
                http_request.AllowAutoRedirect = true;
                http_request.Timeout = BaseParams.SrvrMan.DwnldHttpTimeout;
                http_request.UserAgent = Profs.UserAgentString;
                wResponse = http_request.GetResponse() as HttpWebResponse;
                instream = wResponse.GetResponseStream();

                int iSize = 2048;
                byte[] data = new byte[iSize];
                int len = instream.Read(data, 0, iSize);

                while (len != 0)
                {
                    ms.Write(data, 0, len);
                    len = instream.Read(data, 0, iSize);
                }

                Directory.CreateDirectory(Path.GetDirectoryName(_DwnldData.FileFullPath));
                fs = new FileStream(_DwnldData.FileFullPath, FileMode.Create);
                fs.Write(ms.ToArray(), 0, (int)ms.Length);
                bSuccess = true;

            }
            catch (Exception err)
            {
                Log.SrvrLog("Err in DownloadFile: " + err.ToString());
            }

            // Cleanup follows a catch that swallows every exception, so it runs on both outcomes.
            if (fs != null){
                fs.Close();
            }
            if (ms != null) {
                ms.Close();
            }
            if (instream != null) {
                instream.Close();
            }
            if (wResponse != null) {
                wResponse.Close();
            }
            return bSuccess;
        }
    }
}
