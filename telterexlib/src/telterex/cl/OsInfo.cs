/*
 * Snapshot of the client's operating system, taken once in the constructor. It reads
 * Environment.OSVersion, the OEM info from PlatformDetector, and the current culture's LCID. The
 * setters can replace any value afterwards. ToString prints version, platform and language but not
 * the OEM edition.
 */
using System;

using Util;

namespace telterex.cl
{
	/// <summary>
	/// Operating system details of the client.
	/// </summary>
	public class OsInfo
	{
		private int osMaj;
		private int osMin;
		private short osSp;
		private int osBuild;
		private int osRev;
		private String osEdit;
		private int language;

		public OsInfo()
		{
			osMaj = Environment.OSVersion.Version.Major;
			osMin = Environment.OSVersion.Version.Minor;
			osBuild = Environment.OSVersion.Version.Build;
			osRev = Environment.OSVersion.Version.Revision;
			// Holds the numeric PlatformID value, not a service pack number.
			osSp = (short)Environment.OSVersion.Platform;
			osEdit = PlatformDetector.GetOEMInfo();
			// Locale id of the current culture, for example 1033 for US English.
			language = System.Globalization.CultureInfo.CurrentCulture.LCID;
		}

		public override string ToString()
		{
			return String.Format("OS:{0}.{1}.{2}.{3},Sp:{4},Lang:{5}", osMaj, osMin, osBuild, osRev, osSp, language);
		}


		public int OsMaj
		{
			get 
			{
				return this.osMaj;
			}
			set
			{
				this.osMaj = value;
			}
		}
		
		public int OsMin
		{
			get 
			{
				return this.osMin;
			}
			set
			{
				this.osMin = value;
			}
		}

		public short OsSp
		{
			get 
			{
				return this.osSp;
			}
			set
			{
				this.osSp = value;
			}
		}
		
		public int OsBuild
		{
			get 
			{
				return this.osBuild;
			}
			set
			{
				this.osBuild = value;
			}
		}

		public int OsRev
		{
			get 
			{
				return this.osRev;
			}
			set
			{
				this.osRev = value;
			}
		}

		public String OsEdit 
		{
			get 
			{
				return this.osEdit;
			}
			set
			{
				this.osEdit = value;
			}
		}

		public int Language
		{
			get 
			{
				return this.language;
			}
			set
			{
				this.language = value;
			}
		}

	}
}
