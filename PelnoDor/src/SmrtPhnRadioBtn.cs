/*
 * Check box used as a radio-style option that also exposes ICheckAble. Its explicit Checked and
 * KeyDown members forward to the CheckBox's own, so interface users share its state and key
 * handlers.
 */
using System.Windows.Forms;
using TelterexControls.Interfaces;

namespace PelnoDor
{
    public class SmrtPhnRadioBtn : CheckBox, ICheckAble
    {
        #region ICheckAble Members

        bool ICheckAble.Checked
        {
            get
            {
                return base.Checked;
            }
            set
            {
                base.Checked = value;
            }
        }

        event KeyEventHandler ICheckAble.KeyDown
        {
            add
            {
                base.KeyDown += value;
            }
            remove
            {
                base.KeyDown -= value;
            }
        }

        #endregion


    }
}
