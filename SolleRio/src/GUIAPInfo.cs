using Prot.ServerObjs.Req;
using TelterexControls;

namespace Comm
{
    /// <summary>
    /// An AP as the GUI lists it: read back from the service's list files, with its place in the
    /// list and its signal as a word.
    /// </summary>
    public class GUIAPInfo : APInfo
    {
        private CategoryListPosition m_PosInListView;

        public CategoryListPosition PosInListView
        {
            get { return m_PosInListView; }
            set { m_PosInListView = value; }
        }

        public StrengthType Quality
        {
            get { return StrengthType; }
        }

        /// <summary>
        /// The strength's name in plain case, e.g. "Strong".
        /// </summary>
        public string QualityStr
        {
            get
            {
                string name = Quality.ToString();
                return name.Substring(0, 1) + name.Substring(1).ToLower();
            }
        }

        public bool IsStrong()
        {
            return Quality == StrengthType.STRONG || Quality == StrengthType.EXCELLENT;
        }

        /// <summary>
        /// Free means neither locked nor paid.
        /// </summary>
        public bool IsFree()
        {
            return !Locked && !Paid;
        }
    }
}
