/*
 * Holds a place's category, login type, and paid and captive flags as compact integers and bytes.
 * They are filled either by the four-argument constructor or by reading a binary stream.
 */
using System;
using Util;
using services;
using Prot;
using Vendors;
using System.IO;

namespace FenneTia
{
    public class PlaceData
    {
        private int   m_Category;
        private byte  m_Paid;
        private byte  m_IsCp;
        private byte   m_LoginType;

        public PlaceData() { }

        public PlaceData(Prot.ECategories _cat, ELoginType _lgnType, bool _pd, bool _cp)
        {
            m_Category = (int)_cat;
            m_LoginType = (byte)_lgnType;
            // Booleans are stored as 0x00 or 0x01, and the getters treat any nonzero byte as true.
            m_Paid = 0x00;
            if (true == _pd)
            {
                m_Paid = 0x01;
            }
            m_IsCp = 0x00;
            if (true == _cp)
            {
                m_IsCp = 0x01;
            }
        }

        public Prot.ECategories Category
        {
            get
            {
                return (Prot.ECategories)m_Category;
            }
        }


        public bool Paid
        {
            get
            {
                return (m_Paid > 0x00);
            }
        }

        public bool IsCp
        {
            get
            {
                return (m_IsCp > 0x00);
            }
        }


        public ELoginType LoginType
        {
            get
            {
                return (ELoginType)m_LoginType;
            }
        }


        /// <summary>
        /// Consumes six bytes: a 4-byte category passed through Globals.ReverseBytes, then the
        /// login type byte, then the paid byte. m_IsCp is not read and keeps its earlier value. A
        /// read failure goes to CrashReport instead of being thrown, and any fields read before it
        /// stay updated.
        /// </summary>
        public void ReadFromStream(Stream _Stream)
        {
            BinaryReader binStream = new BinaryReader(_Stream);

            try
            {
                m_Category = (int)Globals.ReverseBytes(binStream.ReadInt32());
                m_LoginType = binStream.ReadByte();
                m_Paid = binStream.ReadByte();
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }


    }
}
