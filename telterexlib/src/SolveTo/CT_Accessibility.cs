/*
 * Wraps a 16-bit accessibility value whose high byte carries an EApAccessibilityIds id. The enum
 * constructor shifts the id left eight bits and AccessibilityIds shifts it back, so id 3 is stored
 * as 768 and read as 3.
 */
using Prot.Enums;

namespace SolveTo
{
    public class CT_Accessibility
    {
        protected short value;

        public CT_Accessibility()
        { }

        public CT_Accessibility(short val)
        {
            value = val;
        }

        /// <summary>
        /// Truncates to 16 bits and stores the value unshifted.
        /// </summary>
        public CT_Accessibility(int val)
        {
            value = (short)val;
        }

        public CT_Accessibility(EApAccessibilityIds val)
        {
            value = (short)val;
            value <<= 8;
        }

        public short Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public EApAccessibilityIds AccessibilityIds
        {
            get { return (EApAccessibilityIds)(value >> 8); }
        }
    }
}
