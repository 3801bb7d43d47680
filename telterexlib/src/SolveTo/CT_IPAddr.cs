/*
 * Wraps an IPv4 address as a raw byte array, compares it by contents with another CT_IPAddr or
 * with a bare byte array, and formats it in dotted decimal. The parameterless constructor leaves
 * the array null.
 */
using Util;

namespace SolveTo
{
    public class CT_IPAddr
    {
        byte[] value;
        int SIZE;

        public CT_IPAddr()
        { }

        public CT_IPAddr(byte[] val)
        {
            value = val;
        }

        public byte[] Value
        {
            // Copies only the first four bytes, so a longer array is cut to four and a null or
            // shorter one throws.
            get 
            {
                byte[] bytes = new byte[4];
                bytes[0] = value[0];
                bytes[1] = value[1];
                bytes[2] = value[2];
                bytes[3] = value[3];
                return bytes;
            }
            set { this.value = value; }
        }
        public int SZ
        {
            get { return SIZE; }
            set { SIZE = value; }
        }

        public override bool Equals(object obj)
        {
            // A byte array argument is compared directly; any other object that is not a CT_IPAddr
            // yields false.
            byte[] val = obj as byte[];
            bool ret = false;

            if (val != null)
                ret = Util.Globals.IsEqual(this.value, val);
            else
            {
                CT_IPAddr ipAddr = obj as CT_IPAddr;
                if (ipAddr != null)
                    ret = Util.Globals.IsEqual(this.value, ipAddr.value);
                else
                    ret = false;
            }

            return ret;
        }

        public override int GetHashCode()
        {
            if (value == null)
                return 0;

            // Derived from the byte contents, as Equals is, so equal addresses hash alike.
            return System.BitConverter.ToString(value).GetHashCode();
        }

        public override string ToString()
        {
            // This also needs four bytes; for example, {10,0,0,1} gives 10.0.0.1.
            return string.Format("{0}.{1}.{2}.{3}", value[0], value[1], value[2], value[3]);
        }
    }
}
