namespace SolveTo
{
    /// <summary>
    /// Value is a byte, so it is limited to 0–255 and defaults to 0.
    /// </summary>
    public class CT_ConntectionQuality
    {
        private byte value;

        public CT_ConntectionQuality()
        {
        }

        public CT_ConntectionQuality(byte val)
        {
            this.value = val;
        }

        public byte Value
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
