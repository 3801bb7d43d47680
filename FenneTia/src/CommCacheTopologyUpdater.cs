/*
 * Builds the community-cache update request from the catalog files held by
 * Engine.ServerRes.CommCacheMngr, one partition entry per file in list order, and logs each entry
 * to the server log.
 */
using System.IO;
using services;
using telterex.cl;
using telterex.ws.client;
using Prot;
using System.Collections.Generic;
using Util;

namespace FenneTia
{
    public class CommCacheTopologyUpdater : ICommCacheUpdater
    {
        #region ICommCacheUpdater Members

        /// <summary>
        /// The out parameter is always given a new request, but with no catalog files its
        /// ReqPartition array is never set. PidName keeps only the file name, so a path ending in
        /// \cache\a.cat gives a.cat.
        /// </summary>
        public void UpdaeReqCommCache(out ReqCommunityCache _CcToUpdate)
        {
            _CcToUpdate = new ReqCommunityCache();
            List<CatalogFileHndlr> CatalogFiles = Engine.ServerRes.CommCacheMngr.CatalogFiles;
            if (CatalogFiles.Count > 0)
            {
                _CcToUpdate.ReqPartition = new ReqPartition[CatalogFiles.Count];
                for (int ii = 0; ii < CatalogFiles.Count; ii++)
                {
                    _CcToUpdate.ReqPartition[ii] = new ReqPartition();
                    _CcToUpdate.ReqPartition[ii].PidName = Path.GetFileName(CatalogFiles[ii].FullFilePath);
                    _CcToUpdate.ReqPartition[ii].TimeStamp = CatalogFiles[ii].Header.ServerUpdateTime;
                    _CcToUpdate.ReqPartition[ii].ErrIndication = (int)CatalogFiles[ii].ErrIndication;

                    Util.Log.SrvrLog("Request TimeStamp={0}, PidName={1}, ErrIndication={2}",
                                    _CcToUpdate.ReqPartition[ii].TimeStamp,
                                    _CcToUpdate.ReqPartition[ii].PidName,
                                    _CcToUpdate.ReqPartition[ii].ErrIndication);

                }
            }
        }

        #endregion
    }
}
