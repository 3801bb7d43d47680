using Prot.Enums;

namespace SolveTo
{
    /// <summary>
    /// The encryption of an AP, one byte.
    /// </summary>
    public class CT_Cipher
    {
        private byte value;

        public CT_Cipher()
        {
        }

        public CT_Cipher(ECipher val)
        {
            value = (byte)val;
        }

        public ECipher Val
        {
            get { return (ECipher)value; }
        }
    }
}
