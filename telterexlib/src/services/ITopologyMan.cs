namespace services
{
	/// <summary>
	/// V3 and V4 topology requests come from separate lists with distinct element types.
	/// </summary>
	public interface ITopologyMan
	{
		CommEngine.CCMP_IE_TopologyReqV3[] GetTopologyV3List();
		CommEngine.CCMP_IE_TopologyReqV4[] GetTopologyV4List();
	}
}
