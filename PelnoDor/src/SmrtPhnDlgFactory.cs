/*
 * Supplies the key-entry dialog as an IEditBox: a new PPCEditBoxForm on Pocket PC, otherwise a new
 * SmrtPhnEditBox, with a fresh instance on every call.
 */
using TelterexControls.Interfaces;
using TelterexControls;


namespace PelnoDor
{
    class SmrtPhnDlgFactory : IDialogFactory
    {

        #region IDialogFactory Members

        public IEditBox GetNewEditBox()
        {
            if (Util.PlatformDetector.IsPocketPC())
            {
                return new PPCEditBoxForm();
            }
            else
            {
                return new SmrtPhnEditBox();
            }
        }

        #endregion
    }
}
