/*
 * Extends the base AP record from Comm.APInfoFields with per-network login details. These are a
 * password string, a category, a login type, and flags for preferred, paid, verified, captive
 * portal, WISPr and known WISPr credentials. Every member is a plain property over its own field
 * with no checks, so the flags start false and the password null.
 */
using System;

using Prot.Enums;

using Vendors;

namespace Prot
{
    public class APInfoFieldsEx : Comm.APInfoFields
    {
        /// <summary>
        /// Held as a plain string, unlike the login request, which converts credentials to
        /// server-encoded bytes.
        /// </summary>
        private String m_Password;
        private ECategories m_Category;

        private ELoginType m_LoginType;
        private bool m_Preferred;
        private bool m_Paid;
        private bool m_Verified;

        /// <summary>
        /// IsCP, WISPr and WISPrCredsKnown are set independently; nothing here keeps them
        /// consistent with one another.
        /// </summary>
        private bool m_IsCP;
        private bool m_WISPr;
        private bool m_WISPrCredsKnown;

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public ECategories Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public ELoginType LoginType
        {
            get { return m_LoginType; }
            set { m_LoginType = value; }
        }

        public bool Preferred
        {
            get { return m_Preferred; }
            set { m_Preferred = value; }
        }

        public bool Paid
        {
            get { return m_Paid; }
            set { m_Paid = value; }
        }

        public bool Verified
        {
            get { return m_Verified; }
            set { m_Verified = value; }
        }

        public bool IsCP
        {
            get { return m_IsCP; }
            set { m_IsCP = value; }
        }

        public bool WISPr
        {
            get { return m_WISPr; }
            set { m_WISPr = value; }
        }

        public bool WISPrCredsKnown
        {
            get { return m_WISPrCredsKnown; }
            set { m_WISPrCredsKnown = value; }
        }
    }
}
