using System.Collections.Generic;
using System.IO;
using telterex.ws.client;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The community cache: the catalog files of the data folder's CommCache, asked for the place
    /// data of APs the lists meet for the first time.
    /// </summary>
    public class CommCacheMngr
    {
        private readonly List<CatalogFileHndlr> m_CatalogFiles = new List<CatalogFileHndlr>();

        /// <summary>
        /// A downloaded catalog (_Downloaded) comes as its temporary file: it takes the place of
        /// the catalog of that name.
        /// </summary>
        public void AddCatalog(string _FullFilePath, bool _Downloaded)
        {
            if (_Downloaded)
            {
                string file = _FullFilePath.Substring(0, _FullFilePath.Length - BaseParams.TmpExtension.Length);
                File.Delete(file);
                File.Move(_FullFilePath, file);
                _FullFilePath = file;
            }
            CatalogFileHndlr catalog = new CatalogFileHndlr(_FullFilePath);
            lock (m_CatalogFiles)
            {
                m_CatalogFiles.RemoveAll(delegate(CatalogFileHndlr _Old) { return _Old.FullFilePath == catalog.FullFilePath; });
                m_CatalogFiles.Add(catalog);
            }
            Log.SrvrLog("Catalog {0} added, time {1}, err {2}", catalog.FullFilePath, catalog.Header.ServerUpdateTime, catalog.ErrIndication);
        }

        public List<CatalogFileHndlr> CatalogFiles
        {
            get
            {
                lock (m_CatalogFiles)
                    return new List<CatalogFileHndlr>(m_CatalogFiles);
            }
        }

        /// <summary>
        /// The place data of the first catalog that knows the MAC; null when none does.
        /// </summary>
        public PlaceData GetPlaceDataForMac(long _MacAddr, string _Name)
        {
            foreach (CatalogFileHndlr catalog in CatalogFiles)
            {
                PlaceData place = catalog.GetPlaceData(_MacAddr);
                if (place != null)
                {
                    Log.EngineLog("{0} found in {1}", _Name, catalog.FullFilePath);
                    return place;
                }
            }
            return null;
        }
    }
}
