using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelterexControls.SPControls
{
    /// <summary>
    /// A picture button: its image framed by panels of PanelsColor. A click or the Enter (action)
    /// key raises Clicked; the arrow keys reach KeyDown, as on the phone.
    /// </summary>
    public class SPBtn : UserControl
    {
        private PictureBox m_PicBxIcon = new PictureBox();

        public event EventHandler Clicked;

        public SPBtn()
        {
            // The 3-pixel padding leaves a frame of BackColor around the docked picture;
            // PanelsColor is that colour.
            Padding = new Padding(3);
            m_PicBxIcon.Dock = DockStyle.Fill;
            m_PicBxIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            // The picture fills all but the frame, so both it and the control raise Clicked.
            m_PicBxIcon.Click += new EventHandler(OnClicked);
            Click += new EventHandler(OnClicked);
            Controls.Add(m_PicBxIcon);
        }

        private void OnClicked(object sender, EventArgs e)
        {
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Enter acts as a click, after the base KeyDown handlers have run.
            if (e.KeyCode == Keys.Enter)
            {
                OnClicked(this, e);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Marks the arrows as input keys so they reach OnKeyDown and KeyDown instead of moving
            // the focus.
            return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        public Image BckGrndImage
        {
            get { return m_PicBxIcon.Image; }
            set { m_PicBxIcon.Image = value; }
        }

        public Color PanelsColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        public PictureBox PicBxIcon
        {
            get { return m_PicBxIcon; }
        }
    }
}
