using System.Drawing;
using System.Windows.Forms;

namespace TelterexControls
{
    /// <summary>
    /// A label that shows its parent's picture behind its text.
    /// </summary>
    public class TransparentLabel : Label
    {
        public TransparentLabel()
        {
            BackColor = Color.Transparent;
        }
    }
}
