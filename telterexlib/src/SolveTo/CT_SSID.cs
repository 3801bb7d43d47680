namespace SolveTo
{
    public class CT_SSID
    {
        private byte[] value;

        public CT_SSID()
        {
        }

        /// <summary>
        /// Stores the caller's array by reference; the parameterless constructor leaves Value null.
        /// </summary>
        public CT_SSID(byte[] val)
        {
            this.value = val;
        }

        public byte[] Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}
