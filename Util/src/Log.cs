using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Util
{
	/// <summary>
	/// Where log lines go. File writes one file per log, FileMonth one file per log and month,
	/// High and SRV mark lines of an AP's state. LogType_UDP and LogType_SERIAL are the debug
	/// buffers a debugging client reads with ReadLog.
	/// </summary>
	public enum LogType : byte
	{
		FileMonth,
		File,
		FILE = File,
		High,
		SRV,
		LogType_UDP,
		LogType_SERIAL
	}

	public enum LogSection
	{
		WiFiOnLogic
	}

	/// <summary>
	/// Told when a line was added to a debug buffer, so clients can be asked to read it.
	/// </summary>
	public interface ILogEvents
	{
		void DebugLogAdded(LogType _LogType);
	}

	/// <summary>
	/// The program's logs, kept as text files in the data folder: Engine, GUI and Srvr. Lines are
	/// written once Open was called with true, or when params.xml activates the log.
	/// </summary>
	public static class Log
	{
		public static readonly object LockObj = new object();

		private static bool m_Opened = false;
		private static ILogEvents m_LogEvents = null;
		private static LogType m_LogType = LogType.File;
		private static long m_DebugReadPos = 0;

		public static void Open(bool _Activate, ILogEvents _LogEvents, LogType _LogType)
		{
			lock (LockObj)
			{
				m_Opened = _Activate;
				m_LogEvents = _LogEvents;
				m_LogType = _LogType;
			}
		}

		public static void CloseAll()
		{
			lock (LockObj)
			{
				m_Opened = false;
				m_LogEvents = null;
			}
		}

		private static bool Active
		{
			get { return m_Opened || BaseParams.LogActivated; }
		}

		private static string LogFileName(string _Name, LogType _LogType)
		{
			if (_LogType == LogType.FileMonth)
				_Name += DateTime.Now.ToString("_yyyy_MM");
			return Globals.TelteRexDataPath(_Name + ".log");
		}

		private static void Write(string _Name, bool _Force, string _Format, object[] _Args)
		{
			if (!_Force && !Active)
				return;
			try
			{
				string line = (_Args == null || _Args.Length == 0) ? _Format : string.Format(_Format, _Args);
				line = string.Format("{0} [{1}] {2}\r\n", Globals.NowTimeToString(),
					System.Threading.Thread.CurrentThread.ManagedThreadId, line);
				lock (LockObj)
				{
					Append(LogFileName(_Name, m_LogType), line);
					if (m_LogType == LogType.LogType_UDP || m_LogType == LogType.LogType_SERIAL)
					{
						Append(LogFileName(m_LogType.ToString(), LogType.File), line);
						if (m_LogEvents != null)
							m_LogEvents.DebugLogAdded(m_LogType);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Appends to the file; a file past MaxLogFileLength starts again.
		/// </summary>
		private static void Append(string _File, string _Line)
		{
			FileInfo fi = new FileInfo(_File);
			FileMode mode = (fi.Exists && fi.Length > BaseParams.MaxLogFileLength) ? FileMode.Create : FileMode.Append;
			using (FileStream fs = new FileStream(_File, mode, FileAccess.Write, FileShare.ReadWrite))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(_Line);
				fs.Write(bytes, 0, bytes.Length);
			}
		}

		public static void EngineLog(string _Format, params object[] _Args)
		{
			Write("Engine", false, _Format, _Args);
		}

		/// <summary>
		/// _Force writes the line even when the log is not active.
		/// </summary>
		public static void EngineLog(bool _Force, string _Format, params object[] _Args)
		{
			Write("Engine", _Force, _Format, _Args);
		}

		public static void EngineLog(LogSection _Section, string _Text)
		{
			Write("Engine", false, "{0}: {1}", new object[] { _Section, _Text });
		}

		public static void GUILog(string _Format, params object[] _Args)
		{
			Write("GUI", false, _Format, _Args);
		}

		public static void GUILog(bool _Force, string _Format, params object[] _Args)
		{
			Write("GUI", _Force, _Format, _Args);
		}

		public static void SrvrLog(string _Format, params object[] _Args)
		{
			Write("Srvr", false, _Format, _Args);
		}

		public static void SrvrLog(bool _Force, string _Format, params object[] _Args)
		{
			Write("Srvr", _Force, _Format, _Args);
		}

		/// <summary>
		/// Logs that a message of type _Type is not supported where it arrived.
		/// </summary>
		public static void SrvrLogTNSprtd(string _Where, Type _Type)
		{
			SrvrLog("!* {0}: type {1} not supported", _Where, _Type);
		}

		public static void EngineReportStack()
		{
			if (BaseParams.ReportStackActivated)
				EngineLog(true, "Stack: {0}", new StackTrace(1).ToString());
		}

		/// <summary>
		/// Returns the next line added to the debug buffer of _LogType since the last read, or
		/// null when there is none.
		/// </summary>
		public static string ReadLog(LogType _LogType)
		{
			lock (LockObj)
			{
				try
				{
					string file = LogFileName(_LogType.ToString(), LogType.File);
					if (!File.Exists(file))
						return null;
					using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						if (m_DebugReadPos > fs.Length)
							m_DebugReadPos = 0;
						fs.Seek(m_DebugReadPos, SeekOrigin.Begin);
						StreamReader reader = new StreamReader(fs, Encoding.UTF8);
						string line = reader.ReadLine();
						if (line != null)
							m_DebugReadPos += Encoding.UTF8.GetByteCount(line) + 2;
						return line;
					}
				}
				catch (Exception)
				{
					return null;
				}
			}
		}
	}
}
