namespace Util
{
	/// <summary>
	/// The categories whose totals the service publishes (registry values "CommonCat" + name).
	/// </summary>
	public enum ECommonCategories : byte
	{
		Verified = 0,
		CP,
		Locked,
		Regular,
		OTHER
	}
}
