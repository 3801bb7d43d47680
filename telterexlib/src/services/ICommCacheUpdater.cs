namespace services
{
    public interface ICommCacheUpdater
    {
        /// <summary>
        /// Implementations must assign the out cache on every return path.
        /// </summary>
        void UpdaeReqCommCache(out telterex.cl.ReqCommunityCache _CcToUpdate);
    }
}
