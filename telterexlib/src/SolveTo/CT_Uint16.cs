namespace SolveTo
{
    /// <summary>
    /// A 16-bit value, held signed like CT_Uint32.
    /// </summary>
    public class CT_Uint16
    {
        private short value;

        public CT_Uint16()
        {
        }

        public short Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
