namespace telterex.cl
{
using System;
using Prot.Enums;

	/// <summary>
	/// Nothing ties MaxPartitions to the ResPartitions length; either may be unset.
	/// </summary>
	public class ResCommunityCache
	{
		private Int32 maxPartitions;
		private ResPartition[] resPartitions;

		public ResPartition[] ResPartitions
		{
			get { return resPartitions; }
			set { resPartitions = value; }
		}

		public Int32 MaxPartitions
		{
			get { return maxPartitions; }
			set { maxPartitions = value; }
		}
	}
}
