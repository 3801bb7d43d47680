namespace FenneTia
{
	/// <summary>
	/// Community Cache Errors
	/// </summary>
	public enum ECommCacheErrors
	{
		/// <summary>
		/// Zero means the cache loaded without error.
		/// </summary>
		NONE,
		HeaderErr,
		MacHashErr,
		MacIndexErr
	}
}
