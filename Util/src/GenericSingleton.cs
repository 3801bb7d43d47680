using System;
using System.IO;
using System.Xml.Serialization;

namespace Util
{
	/// <summary>
	/// One shared instance of T, created on first use, loaded from and saved to an XML file.
	/// OnInit runs once when the instance is first created, so a group can load its own file.
	/// </summary>
	public class GenericSingleton<T> where T : GenericSingleton<T>, new()
	{
		protected static T m_UniqueInstance;

		public static T UniqueInstance
		{
			get
			{
				if (m_UniqueInstance == null)
				{
					m_UniqueInstance = new T();
					m_UniqueInstance.OnInit();
				}
				return m_UniqueInstance;
			}
		}

		/// <summary>
		/// Replaces the shared instance with the one read from _FileName. A file that cannot be
		/// read leaves the current instance in place.
		/// </summary>
		public static void Load(string _FileName)
		{
			try
			{
				using (FileStream fs = new FileStream(_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					m_UniqueInstance = (T)new XmlSerializer(typeof(T)).Deserialize(fs);
				}
			}
			catch (Exception e)
			{
				Log.EngineLog("!* Couldnt load {0}: {1}", _FileName, e.Message);
			}
		}

		public static void Save(string _FileName)
		{
			T instance = UniqueInstance;
			using (FileStream fs = new FileStream(_FileName, FileMode.Create, FileAccess.Write))
			{
				new XmlSerializer(typeof(T)).Serialize(fs, instance);
			}
		}

		protected virtual void OnInit()
		{
		}
	}
}
