/*
 * Holds the deployment description for one application: candidate file names, relative folders,
 * download URLs and a table mapping device models to cab names. AppData keeps these lists on a
 * shared singleton instance, which SaveToPath and LoadFromPath pass through the base class's Save
 * and Load.
 */
using System;
using System.Collections.Generic;
using Util;

namespace AppDeployAndLaunch {
    public class AppData : GenericSingleton<AppData> {
        private List<string> m_FileNames = new List<string>();
        private List<string> m_RelativePaths = new List<string>();
        private List<String> m_DownlodUrls = new List<string>( );
        private List<ModelToCabsData> m_ModelToCab = new List<ModelToCabsData>();
        
        public List<ModelToCabsData> ModelToCab {
            get { return m_ModelToCab; }
            set { m_ModelToCab = value; }
        }

        public List<string> DownlodUrls {
            get { return m_DownlodUrls; }
            set { m_DownlodUrls = value; }
        }

        public List<string> RelativePaths {
            get { return m_RelativePaths; }
            set { m_RelativePaths = value; }
        }

        public List<string> FileNames {
            get { return m_FileNames; }
            set { m_FileNames = value; }
        }

        public void SaveToPath(string _FullPath) {
            // Points the base class's shared instance at this object before Save runs, so this
            // object is the one that gets saved.
            m_UniqueInstance = this;
            Save(_FullPath);
        }

        public static AppData LoadFromPath(string _FullPath ) {
            Load(_FullPath);
            // Returns whatever instance Load left in the shared field, not a newly built object.
            return m_UniqueInstance;
        }
    }


    public class ModelToCabsData {
        public ModelToCabsData() { }
        public ModelToCabsData( string _Model, params string[] _Cabs ) {
            m_ModelString = _Model;
            foreach ( string _Cab in _Cabs ) {
                m_MatchingCabs.Add( _Cab );
            }
        }

        private string m_ModelString;
        private List<string> m_MatchingCabs = new List<string>( );

        public List<string> MatchingCabs {
            get { return m_MatchingCabs; }
            set { m_MatchingCabs = value; }
        }

        public string ModelString {
            get { return m_ModelString; }
            set { m_ModelString = value; }
        }


        public override string ToString() {
            return this.m_ModelString;
        }

        public override bool Equals(object obj) {
            // Matches on the model string alone, ignoring case and the cab list, so IndexOf can
            // find an entry with a probe such as new ModelToCabsData("ACME:X1", " "), which equals
            // an entry named "acme:x1". Both a null obj and a null model string throw.
            return ( this.m_ModelString.ToLower( ) == obj.ToString( ).ToLower( ) );
        }
    }
}
