/*
 * Input panel that reports an empty rectangle, with every coordinate and size 0, as its bounds and
 * is always enabled; any value assigned to Enabled is discarded.
 */
using TelterexControls.Interfaces;
using System.Drawing;
using System.Windows.Forms;

namespace PelnoDor
{
    public class SmrtPhnInputPnl : IInputPnl, IEnabledAble
    {
        #region IInputPnl Members
        public Rectangle Bounds
        {
            get
            {
                return new Rectangle();
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
            set
            {
                
            }
        }

        #endregion
    }
}
