namespace SolveTo
{
    /// <summary>
    /// Wraps a long; the parameterless constructor leaves Value at 0, and it stays settable.
    /// </summary>
    public class CT_CnrID
    {
        private long value;

        public CT_CnrID()
        {
        }

        public CT_CnrID(long val)
        {
            this.value = val;
        }

        public long Value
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
