using System.Drawing;
using System.Windows.Forms;

namespace TelterexControls.CustomControls
{
    /// <summary>
    /// One category of the spots summary: its picture, its count (Text) and its name.
    /// </summary>
    public class SpotSummary : UserControl
    {
        private PictureBox m_PicBox = new PictureBox();
        private Label m_LblCount = new Label();
        private Label m_Description = new Label();

        public SpotSummary()
        {
            // The 46x60 control stacks a 32x32 picture centred at x=7 ((46-32)/2), the count row
            // at y=32 and the name row at y=46, each 14 high (32+14+14=60).
            Size = new Size(46, 60);
            m_PicBox.Bounds = new Rectangle(7, 0, 32, 32);
            m_PicBox.SizeMode = PictureBoxSizeMode.StretchImage;
            m_LblCount.Bounds = new Rectangle(0, 32, 46, 14);
            m_Description.Bounds = new Rectangle(0, 46, 46, 14);
            m_LblCount.TextAlign = ContentAlignment.TopCenter;
            m_Description.TextAlign = ContentAlignment.TopCenter;
            m_LblCount.Text = "0";
            Controls.Add(m_PicBox);
            Controls.Add(m_LblCount);
            Controls.Add(m_Description);
        }

        public PictureBox PicBox
        {
            get { return m_PicBox; }
        }

        public Label Description
        {
            get { return m_Description; }
        }

        /// <summary>
        /// Text is the count label's text, not the control's own, so setting it changes the number
        /// shown under the picture.
        /// </summary>
        public override string Text
        {
            get { return m_LblCount.Text; }
            set { m_LblCount.Text = value; }
        }
    }
}
