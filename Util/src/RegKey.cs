using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace Util
{
	/// <summary>
	/// A registry key kept as its root and path. Every call opens the real key, acts and closes
	/// it again, so a value written by one process is seen by the others at once. Close only
	/// marks this object closed; any later call throws RegKeyClosedException.
	/// </summary>
	public class RegKey
	{
		private RegistryKey m_Root;
		private string m_Path;
		private bool m_Writable;
		private bool m_Closed = false;
		/// <summary>
		/// Mono keeps one handle per key path in a process: a key one thread closes is gone for
		/// another thread that has it open, so the open-act-close steps of all threads take turns.
		/// </summary>
		private static readonly object m_Lock = new object();

		/// <summary>
		/// Mono rewrites a key's file in place when a changed key closes: another process reading
		/// it then finds no values, and two writers lose each other's. A lock on a file beside
		/// the registry makes the steps of all processes take turns; disposing it unlocks.
		/// </summary>
		private static FileStream LockProcesses()
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono");
			Directory.CreateDirectory(folder);
			FileStream lck = new FileStream(Path.Combine(folder, "registry.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			while (true)
			{
				try
				{
					lck.Lock(0, 1);
					return lck;
				}
				catch (IOException)
				{
					Thread.Sleep(1);
				}
			}
		}

		/// <summary>
		/// The key the service shares with its clients: HKCU\Software\TelteRexSrv.
		/// </summary>
		public RegKey() : this(Registry.CurrentUser, Consts.Reg.GloabalServiceKey, true)
		{
		}

		public RegKey(RegistryKey _Root, string _Path, bool _Writable)
		{
			m_Root = _Root;
			m_Path = _Path;
			m_Writable = _Writable;
		}

		private RegistryKey Open(bool _ForWrite)
		{
			if (m_Closed)
				throw new RegKeyClosedException();
			if (_ForWrite && m_Writable)
				return m_Root.CreateSubKey(m_Path);
			return m_Root.OpenSubKey(m_Path, false);
		}

		/// <summary>
		/// Opens the real key, hands it to _Action (null when a key opened for reading is missing)
		/// and closes it, while no other thread or process acts on the registry.
		/// </summary>
		private object Act(bool _ForWrite, Func<RegistryKey, object> _Action)
		{
			lock (m_Lock)
			using (LockProcesses())
			{
				RegistryKey key = Open(_ForWrite);
				try
				{
					return _Action(key);
				}
				finally
				{
					if (key != null)
						key.Close();
				}
			}
		}

		private object GetValue(string _Name)
		{
			return Act(false, delegate(RegistryKey _Key) { return _Key == null ? null : _Key.GetValue(_Name); });
		}

		private void SetValue(string _Name, object _Value, RegistryValueKind _Kind)
		{
			Act(true, delegate(RegistryKey _Key) { _Key.SetValue(_Name, _Value, _Kind); return null; });
		}

		public void Set(string _Name, string _Value)
		{
			SetValue(_Name, _Value, RegistryValueKind.String);
		}

		public void Set(string _Name, int _Value)
		{
			SetValue(_Name, _Value, RegistryValueKind.DWord);
		}

		/// <summary>
		/// Stored as the number 1 or 0.
		/// </summary>
		public void Set(string _Name, bool _Value)
		{
			Set(_Name, _Value ? 1 : 0);
		}

		public int GetInt(string _Name, int _Default)
		{
			object val = GetValue(_Name);
			try
			{
				return val == null ? _Default : Convert.ToInt32(val);
			}
			catch (FormatException)
			{
				return _Default;
			}
		}

		public bool GetBool(string _Name, bool _Default)
		{
			return GetInt(_Name, _Default ? 1 : 0) != 0;
		}

		/// <summary>
		/// A missing value reads as the empty string.
		/// </summary>
		public string GetStr(string _Name)
		{
			return GetStr(_Name, string.Empty);
		}

		public string GetStr(string _Name, string _Default)
		{
			object val = GetValue(_Name);
			return val == null ? _Default : val.ToString();
		}

		public void DeleteValue(string _Name)
		{
			Act(true, delegate(RegistryKey _Key) { _Key.DeleteValue(_Name, false); return null; });
		}

		public void Close()
		{
			m_Closed = true;
		}
	}
}
