/*
 * One partition entry of a response: a partition name and its URL, both null until set.
 */
using System;

using Prot.Enums;

using telterex.cl;


namespace telterex.cl
{
	/// <summary>
	/// A partition entry of a response.
	/// </summary>
	public class ResPartition
	{
		private string pidName;
		private string url;

		public string Url
		{
			get 
			{
				return this.url;
			}
			set
			{
				this.url = value;
			}
		}

		public string PidName
		{
			get 
			{
				return this.pidName;
			}
			set
			{
				this.pidName = value;
			}
		}
	}
}
