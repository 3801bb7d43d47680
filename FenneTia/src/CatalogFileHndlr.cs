using System;
using System.IO;
using FenneTia;
using Util;

namespace telterex.ws.client
{
    /// <summary>
    /// One community-cache catalog file, all numbers big-endian: the header (ServerUpdateTime,
    /// Int64, and the number of places, Int32), the places' MACs (Int64, ascending, see
    /// AccessPoint.CompleteTo8Bytes), then each place's data in the same order as
    /// PlaceData.ReadFromStream reads it (category Int32, login type byte, paid byte).
    /// </summary>
    public class CatalogFileHndlr
    {
        public class CatalogHeader
        {
            public long ServerUpdateTime { get; set; }
            public int PlacesNum { get; set; }
        }

        private const int HeaderSize = 12;
        private const int MacSize = 8;
        private const int PlaceDataSize = 6;

        private readonly string m_FullFilePath;
        private readonly CatalogHeader m_Header = new CatalogHeader();
        private long[] m_Macs = new long[0];
        private ECommCacheErrors m_ErrIndication = ECommCacheErrors.NONE;

        /// <summary>
        /// Reads the header and the MACs. A catalog in error has time 0, so the server sends it
        /// again.
        /// </summary>
        public CatalogFileHndlr(string _FullFilePath)
        {
            m_FullFilePath = _FullFilePath;
            using (BinaryReader reader = new BinaryReader(File.OpenRead(_FullFilePath)))
            {
                if (reader.BaseStream.Length >= HeaderSize)
                {
                    m_Header.ServerUpdateTime = (long)Globals.ReverseBytes(reader.ReadInt64());
                    m_Header.PlacesNum = (int)Globals.ReverseBytes(reader.ReadInt32());
                }
                if ((reader.BaseStream.Length < HeaderSize) || (m_Header.PlacesNum < 0) ||
                    (reader.BaseStream.Length != HeaderSize + (long)m_Header.PlacesNum * (MacSize + PlaceDataSize)))
                {
                    m_ErrIndication = ECommCacheErrors.HeaderErr;
                }
                else
                {
                    m_Macs = new long[m_Header.PlacesNum];
                    for (int i = 0; i < m_Macs.Length; i++)
                    {
                        m_Macs[i] = (long)Globals.ReverseBytes(reader.ReadInt64());
                        if ((i > 0) && (m_Macs[i] <= m_Macs[i - 1]))
                            m_ErrIndication = ECommCacheErrors.MacIndexErr;
                    }
                }
            }
            if (m_ErrIndication != ECommCacheErrors.NONE)
                m_Header.ServerUpdateTime = 0;
        }

        public string FullFilePath
        {
            get { return m_FullFilePath; }
        }

        public CatalogHeader Header
        {
            get { return m_Header; }
        }

        public ECommCacheErrors ErrIndication
        {
            get { return m_ErrIndication; }
        }

        /// <summary>
        /// The place data of the MAC; null when the catalog does not know it or is in error.
        /// </summary>
        public PlaceData GetPlaceData(long _MacAddr)
        {
            int index = (m_ErrIndication == ECommCacheErrors.NONE) ? Array.BinarySearch(m_Macs, _MacAddr) : -1;
            if (index < 0)
                return null;
            PlaceData place = new PlaceData();
            using (FileStream fs = File.OpenRead(m_FullFilePath))
            {
                fs.Seek(HeaderSize + (long)m_Macs.Length * MacSize + (long)index * PlaceDataSize, SeekOrigin.Begin);
                place.ReadFromStream(fs);
            }
            return place;
        }
    }
}
