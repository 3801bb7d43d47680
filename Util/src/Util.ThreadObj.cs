/*
 * Base for worker threads that sleep between rounds and can be woken early: Create makes the wake
 * event and starts run, ping and stop set the event, and logicSleep waits on it. prepareThread
 * aborts and joins any thread reported by the prevThread pair, which stores nothing unless
 * overridden.
 */
using System;
using System.Threading;



namespace Util
{
	public abstract class ThreadObj
	{
		protected AutoResetEvent m_WakeUpEvent;
		protected volatile Thread m_Thread;
		protected string m_threadIdStr = String.Empty;

		public static Thread CreateAndStart(ThreadStart trdStrt, string trdName)
		{
			Thread thread = new Thread(trdStrt);
			// ManagedThreadId exists from construction, so "Scan" becomes, say, "Scan 7" before
			// Start.
			thread.Name = trdName + " " + thread.ManagedThreadId;

			thread.Start();

			Log.EngineLog("Launched thread: {0}, ID:{1}", trdName, thread.ManagedThreadId.ToString());

			return thread;
		}

		public void stop()
		{
			try
			{
				if (m_Thread!=null)
				{
					m_WakeUpEvent.Set();

					// Passes the thread to the prevThread setter without waiting for it to end.
					prevThread(m_Thread);

					m_Thread = null;
				}

			}
			catch (Exception e)
			{
				Log.EngineLog(true, "!* err in ThreadObj.stop: {0}", e.ToString());
			}
		}

		public Thread Create(string trdName)
		{
			// Before Create, ping hits a null event and only logs the exception.
			m_WakeUpEvent = new AutoResetEvent(true);
			m_Thread = CreateAndStart(new ThreadStart(run), trdName);
			// Set after Start, so the thread may briefly run at normal priority.
			m_Thread.Priority = ThreadPriority.BelowNormal;

			return m_Thread;
		}

		protected virtual void run(){}

		public void ping()
		{
			try
			{
				m_WakeUpEvent.Set();
			}
			catch (Exception e)
			{
				Log.EngineLog(true, "!* err in ThreadObj.ping: {0}", e.ToString());
			}
		}

		protected bool prepareThread()
		{
			bool rc = true;
			try
			{
				m_threadIdStr = "ID " + Thread.CurrentThread.ManagedThreadId.ToString() + " ";
				Log.EngineLog("Starting " + Thread.CurrentThread.ManagedThreadId.ToString());

				try
				{
					if (prevThread() != null)
					{
						threadWaiting();

						Log.EngineLog(m_threadIdStr + "Waiting... *****");

						Globals.AbortThread(prevThread());
						prevThread().Abort();
						prevThread().Join();

						Log.EngineLog(m_threadIdStr + "Wait complete *****");

						prevThread(null);

						threadFinishedWaiting();
					}
				}
				catch (Exception)  
				{
					Log.EngineLog(m_threadIdStr + "Wait complete *****");
					threadFinishedWaiting();
				}

				prevThread(null);
			}
			catch (Exception e)
			{
				rc = false;
				Log.EngineLog(true, "!* err in ThreadObj.prepareThread: {0}",e.ToString());
			}
			return rc;
		}
		
		protected bool logicSleep(int sleepTime)
		{
			bool rc = false;
			if (sleepTime !=0)
			{
				try
				{
					Log.EngineLog(LogSection.WiFiOnLogic, "Thread  " + m_threadIdStr + " sleeping " + sleepTime);
					// Resetting drops pings sent before this call; returns true on wake-up, false
					// on timeout, zero or a swallowed error.
					m_WakeUpEvent.Reset();
					if (m_WakeUpEvent.WaitOne(sleepTime,false))
					{
						Log.EngineLog(LogSection.WiFiOnLogic, "Thread " + m_threadIdStr + " woke up");
						rc=true;
					}
				}
				catch (Exception e)
				{
					if(e is ThreadAbortException)
					throw(e);
				}
			}
			return rc;
		}

		protected virtual Thread prevThread()
		{
			return null;
		}
		
		protected virtual void prevThread(Thread thread){}

		protected void threadWaiting()
		{
		}

		protected void threadFinishedWaiting()
		{
		}
	}

}
