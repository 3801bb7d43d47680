/*
 * Runs a message loop on a below-normal-priority thread of its own. AddMsg enqueues an object
 * under the queue's SyncRoot and sets an AutoResetEvent. The thread then wakes, resets the event
 * and calls the subclass's ProcessMsg under the same lock, so AddMsg and ProcessMsg never run at
 * once. Start must run before AddMsg or SignalPendingReq, because it creates the queue and the
 * event.
 */
using System;
using System.Collections;
using System.Threading;
using Util;
using System.Collections.Generic;

namespace FenneTia
{
    public abstract class BaseMan
    {
        #region Fields
        /// <summary>
        /// Used only as the queue's initial capacity; Queue grows past it, so it does not limit how
        /// many messages wait.
        /// </summary>
        private const int MaxMessages = 10;
        private Thread m_InnerThread;
        protected Queue m_MsgQueue;
        protected abstract void ProcessMsg();
        private AutoResetEvent m_QueueEvent;
        private int m_eventWaitTimeOut = -1;
        #endregion
        #region Properties
        /// <summary>
        /// -1 makes run wait with no timeout; a positive value, say 5000, makes run call ProcessMsg
        /// every 5 s even with no new message.
        /// </summary>
        protected int EventWaitTimeOut
        {
        set { m_eventWaitTimeOut = value; }
            get {return m_eventWaitTimeOut;}
        }
        #endregion

        #region Methods 
        internal virtual void Start()
        {
            try
            {
                m_MsgQueue = new Queue(MaxMessages);
                m_QueueEvent = new AutoResetEvent(false);

                m_InnerThread = ThreadObj.CreateAndStart(new ThreadStart(run), "Listner");
                m_InnerThread.Priority = ThreadPriority.BelowNormal;
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }
        /// <summary>
        /// Wakes a waiting loop before closing the event; whether the loop then exits depends on
        /// Engine.Quitting.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (m_QueueEvent != null)
                {
                    m_QueueEvent.Set();
                    m_QueueEvent.Close();
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }
        /// <summary>
        /// Forces a ProcessMsg pass without adding a message.
        /// </summary>
        protected void SignalPendingReq()
        {
            try
            {
                m_QueueEvent.Set();
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }
        /// <summary>
        /// Adds operational logic after msg was added to the queue (Overridable)
        /// </summary>
        /// <param name="_MsgObj">Message to add</param>
        protected virtual void AddMsgLogic(Object _MsgObj)
        {
            try
            {
                m_MsgQueue.Enqueue(_MsgObj);
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }
        /// <summary>
        /// A null message throws at ToString and is reported, so nothing is enqueued.
        /// </summary>
        public void AddMsg(Object _MsgObj)
        {
            try
            {
                lock (m_MsgQueue.SyncRoot)
                {
                    Log.EngineLog("AddMsg: got object={0}", _MsgObj.ToString());
                    Log.EngineReportStack();
                    this.AddMsgLogic(_MsgObj);
                    m_QueueEvent.Set();
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }
        #endregion
        #region Private Methods
        private void run()
        {
            try
            {
                while (!Engine.Quitting)
                {
                    // The result is ignored, so a timeout leads to a ProcessMsg call just as a
                    // signal does.
                    m_QueueEvent.WaitOne(m_eventWaitTimeOut, false);

                    if (Engine.Quitting)
                    {
                        break;
                    }

                    // Reset under the lock AddMsg holds, before the queue is read, so a message
                    // added after this is signalled again.
                    lock (m_MsgQueue.SyncRoot)
                    {
                        m_QueueEvent.Reset();
                        // Runs under the queue lock, so AddMsg callers block until ProcessMsg
                        // returns.
                        ProcessMsg();
                    }
                    if (Engine.Quitting)
                    {
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        } 
        #endregion
    }
}
