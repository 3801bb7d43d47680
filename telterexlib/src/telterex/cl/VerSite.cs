/*
 * One site entry from the connect response: name, URL, path, a header name and value, and a raw
 * body. All six members are plain properties with no checks.
 */
namespace telterex.cl 
{
	public class VerSite
	{
		private string name;
		private string url;
		private string path;
		private string hdrName;
		private string hdrValue;
		/// <summary>
		/// Raw bytes, null unless set, while the other five members are strings.
		/// </summary>
		private byte[] body;

		#region name

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		#endregion

		#region url

		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		#endregion
 
		#region path

		public string Path
		{
			get {return path;}
			set {path = value;}
		}

		#endregion

		#region hdrName

		public string HdrName
		{
			get { return hdrName; }
			set { hdrName = value; }
		}

		#endregion

		#region hdrValue

		public string HdrValue
		{
			get { return hdrValue; }
			set { hdrValue = value; }
		}

		#endregion

		#region body

		public byte[] Body
		{
			get { return body; }
			set { body = value; }
		}

		#endregion
	}
}
