/*
 * Holds a six-byte MAC address built from a hex string or a byte array, and compares, hashes and
 * prints it by content. Equals accepts either another CT_MacAddr or a raw byte array. GetHashCode
 * and ToString both go through BitConverter's dash-separated hex text.
 */
using System;
using System.Globalization;

namespace SolveTo
{
    /// <summary>
    /// A MAC address.
    /// </summary>
    public class CT_MacAddr
    {
        /// <summary>
        /// Null after the parameterless constructor. The byte-array constructor may store a shorter
        /// array, or null, as given.
        /// </summary>
        private byte[] value;

        public byte[] Value
        {
            get { return this.value; }
        }

        public CT_MacAddr()
        {
        }

        public CT_MacAddr(string val)
        {
            // Dashes are removed first, so "00-1A-2B-3C-4D-5E" and "001A2B3C4D5E" parse the same.
            // The result must still hold at least twelve hex digits, or the indexing or parsing
            // throws.
            val = val.Replace("-", String.Empty);
            byte[] intVal = new byte[6];
            byte byte1, byte2;

            //scan the string, two by two chars, and convert from hex
            for (int sIdx = 0; sIdx < 6; sIdx++)
            {
                // Each pair of characters gives one byte. For pair index 1 of "001A2B3C4D5E", '1'
                // becomes 0x10 after the shift and 'A' adds 0x0A, giving 0x1A.
                byte1 = (byte)(byte.Parse(val[sIdx * 2].ToString(), NumberStyles.HexNumber) << 4);
                byte2 = byte.Parse(val[(sIdx * 2) + 1].ToString(), NumberStyles.HexNumber);
                intVal[sIdx] = (byte)(byte1 + byte2);
            }

            this.value = intVal;
        }

        public CT_MacAddr(byte[] val)
        {
            // Only arrays longer than six bytes are cut to their first six in a new array. An
            // array of six or fewer bytes, or null, is kept as the same reference.
            if ((val != null) && (val.Length > 6))
            {
                this.value = new byte[6];

                // Manually copy the first six bytes.
                this.value[0] = val[0];
                this.value[1] = val[1];
                this.value[2] = val[2];
                this.value[3] = val[3];
                this.value[4] = val[4];
                this.value[5] = val[5];
            }
            else
            {
                this.value = val;
            }
        }

        public override bool Equals(object obj)
        {
            // A byte array is tried first, then another CT_MacAddr; any other type, including
            // null, compares unequal.
            byte[] val = obj as byte[];
            bool ret = false;

            if (val != null)
            {
                ret = Util.Globals.IsEqual(this.value, val);
            }
            else
            {
                CT_MacAddr cMacAddr = obj as CT_MacAddr;

                if (cMacAddr != null)
                {
                    ret = Util.Globals.IsEqual(this.value, cMacAddr.value);
                }
                else
                {
                    ret = false;
                }
            }

            return ret;

        }

        public override int GetHashCode()
        {
            if (this.value == null)
            {
                return 0;
            }
            else
            {
                // Derived from the byte contents, as Equals is.
                return BitConverter.ToString(this.value).GetHashCode();
            }
        }

        /// <summary>
        /// Prints the bytes as uppercase dash-separated hex, for example 00-1A-2B-3C-4D-5E.
        /// </summary>
        public override string ToString()
        {
            return BitConverter.ToString(this.value);
        }

        
    }
}
