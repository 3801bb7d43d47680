// Stand-in for the TelteRex server: the Hessian service the client calls
// (com.telterex.service.ClientRequestHandler, answered in ClientRequests.cs) and the plain pages
// it GETs: the internet-check page, catalog files and update files. It listens on 127.0.0.1 and
// works from the data files its settings file names; see that file (server.cfg) for the format.
//     TelteRexServer.exe <settings file> [Name=Value ...]   (a Name=Value overrides a setting)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using hessiancsharp.io;

namespace TelteRexServer
{
	public partial class Server
	{
		public const string ADDRESS = "127.0.0.1";
		public const string CHECK_PAGE_BODY = "makat shemesh 4";
		public const string CATALOGS_URL = "catalogs";
		public const string UPDATES_URL = "updates";

		private readonly Dictionary<string, string> m_Settings = new Dictionary<string, string>();
		private readonly string m_Folder;
		private readonly HttpListener m_Listener = new HttpListener();
		/// <summary>
		/// The reader finds the request types among the loaded assemblies: telterexlib.dll is loaded
		/// before the first call.
		/// </summary>
		private readonly Assembly m_Protocol = typeof(com.telterex.service.ClientRequestHandler).Assembly;

		public static void Main(string[] _Args)
		{
			Server server = new Server(_Args);
			server.Start();
			Console.WriteLine("TelteRexServer listening on {0}", server.BaseUrl);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// _Args: the settings file, then Name=Value lines that override its settings.
		/// </summary>
		public Server(string[] _Args)
		{
			m_Folder = Path.GetDirectoryName(Path.GetFullPath(_Args[0]));
			List<string> lines = new List<string>(File.ReadAllLines(_Args[0]));
			lines.AddRange(_Args);
			foreach (string line in lines)
			{
				int eq = line.IndexOf('=');
				if (!line.StartsWith("#") && (eq > 0))
				{
					m_Settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
			Directory.CreateDirectory(FilePath("StateFolder"));
		}

		public int Port
		{
			get { return int.Parse(m_Settings["Port"]); }
		}

		public string BaseUrl
		{
			get { return string.Format("http://{0}:{1}/", ADDRESS, Port); }
		}

		public void Start()
		{
			m_Listener.Prefixes.Add(BaseUrl);
			m_Listener.Start();
			Thread listen = new Thread(Listen);
			listen.IsBackground = true;
			listen.Start();
		}

		public void Stop()
		{
			m_Listener.Close();
		}

		/// <summary>
		/// Answers one request at a time, so the data files are never written by two at once.
		/// </summary>
		private void Listen()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = m_Listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
					if (ctx.Request.HttpMethod == "POST" && path == m_Settings["ServicePath"])
					{
						HandleCall(ctx);
					}
					else
					{
						HandleGet(ctx, path);
					}
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("TelteRexServer: {0}", e);
				}
				ctx.Response.Close();
			}
		}

		/// <summary>
		/// A Hessian call: its reply, or a fault when it cannot be answered.
		/// </summary>
		private void HandleCall(HttpListenerContext _Ctx)
		{
			MemoryStream reply = new MemoryStream();
			try
			{
				string method;
				object[] args = new CHessianInput(new BufferedStream(_Ctx.Request.InputStream)).ReadCall(out method);
				new CHessianOutput(reply).WriteReply(Call(method, args[0]));
			}
			catch (Exception e)
			{
				reply.SetLength(0);
				new CHessianOutput(reply).WriteFault(e.GetType().Name, e.Message);
			}
			_Ctx.Response.ContentType = "x-application/hessian";
			_Ctx.Response.ContentLength64 = reply.Length;
			reply.WriteTo(_Ctx.Response.OutputStream);
		}

		/// <summary>
		/// The internet-check page, catalogs/<file> from the catalog folder and updates/<file> from
		/// the update file's folder; anything else is not found.
		/// </summary>
		private void HandleGet(HttpListenerContext _Ctx, string _Path)
		{
			byte[] body = null;
			string file = null;
			if (_Path == m_Settings["CheckPage"])
			{
				body = Encoding.ASCII.GetBytes(CHECK_PAGE_BODY);
			}
			else if (_Path.StartsWith(CATALOGS_URL + "/"))
			{
				file = Path.Combine(FilePath("CatalogFolder"), Path.GetFileName(_Path));
			}
			else if (_Path.StartsWith(UPDATES_URL + "/"))
			{
				file = Path.Combine(Path.GetDirectoryName(FilePath("UpdateFile")), Path.GetFileName(_Path));
			}
			if ((file != null) && File.Exists(file))
			{
				body = File.ReadAllBytes(file);
			}
			if (body == null)
			{
				_Ctx.Response.StatusCode = 404;
				return;
			}
			_Ctx.Response.ContentLength64 = body.Length;
			_Ctx.Response.OutputStream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// A setting that names a file or folder, relative to the settings file's folder.
		/// </summary>
		private string FilePath(string _Setting)
		{
			return Path.Combine(m_Folder, m_Settings[_Setting]);
		}

		/// <summary>
		/// The lines of a data file, without comments and empty lines, split at white space.
		/// </summary>
		private List<string[]> DataLines(string _Setting)
		{
			List<string[]> lines = new List<string[]>();
			string file = FilePath(_Setting);
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string text = line.Split('#')[0].Trim();
					if (text != string.Empty)
					{
						lines.Add(text.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
					}
				}
			}
			return lines;
		}

		/// <summary>
		/// Adds a line to a file of the state folder.
		/// </summary>
		private void Record(string _File, string _Line)
		{
			File.AppendAllText(Path.Combine(FilePath("StateFolder"), _File), _Line + Environment.NewLine);
		}
	}
}
