using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelterexControls.Notification
{
    public enum SoftKeyType
    {
        Options,
        Back
    }

    /// <summary>
    /// A soft key of a notification: an Options key raises its click, a Back key only closes.
    /// </summary>
    public class NotificationSoftKey
    {
        internal SoftKeyType m_Type;
        internal string m_Title;

        public NotificationSoftKey(SoftKeyType _Type, string _Title)
        {
            m_Type = _Type;
            m_Title = _Title;
        }
    }

    /// <summary>
    /// A bubble at the top of the screen with a caption, a text and two soft keys. Setting Text
    /// shows it; it hides itself after InitialDuration milliseconds or when a key is pressed.
    /// </summary>
    public class TelterexNotification
    {
        private Form m_Bubble = new Form();
        private Label m_LblText = new Label();
        private Button m_BtnLeft = new Button();
        private Button m_BtnRight = new Button();
        private Timer m_Timer = new Timer();
        private NotificationSoftKey m_LeftSoftKey;
        private NotificationSoftKey m_RightSoftKey;

        public event EventHandler LeftSoftKeyClick;

        public TelterexNotification()
        {
            m_Bubble.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // Manual placement keeps the bounds below, so the bubble opens at the top left corner
            // of the screen.
            m_Bubble.StartPosition = FormStartPosition.Manual;
            m_Bubble.Bounds = new Rectangle(0, 0, 240, 90);
            m_Bubble.TopMost = true;
            m_LblText.Bounds = new Rectangle(4, 4, 228, 30);
            m_BtnLeft.Bounds = new Rectangle(4, 38, 110, 24);
            m_BtnRight.Bounds = new Rectangle(122, 38, 110, 24);
            // Only the left key is given the click event; the right key just hides the bubble
            // whatever its type.
            m_BtnLeft.Click += delegate { OnSoftKey(m_LeftSoftKey, LeftSoftKeyClick); };
            m_BtnRight.Click += delegate { OnSoftKey(m_RightSoftKey, null); };
            // Hiding through Visible also disables the timer, so it fires once per showing.
            m_Timer.Tick += delegate { Visible = false; };
            m_Bubble.Controls.Add(m_LblText);
            m_Bubble.Controls.Add(m_BtnLeft);
            m_Bubble.Controls.Add(m_BtnRight);
        }

        /// <summary>
        /// Hides before raising the click, so a handler that sets Text shows the bubble again. The
        /// key must be assigned before its button is pressed.
        /// </summary>
        private void OnSoftKey(NotificationSoftKey _Key, EventHandler _Click)
        {
            Visible = false;
            if (_Key.m_Type == SoftKeyType.Options && _Click != null)
            {
                _Click(this, EventArgs.Empty);
            }
        }

        public string Caption
        {
            get { return m_Bubble.Text; }
            set { m_Bubble.Text = value; }
        }

        public string Text
        {
            get { return m_LblText.Text; }
            set
            {
                m_LblText.Text = value;
                // Every set, even to the same text, shows the bubble and enables its timer.
                Visible = true;
            }
        }

        public NotificationSoftKey LeftSoftKey
        {
            get { return m_LeftSoftKey; }
            set
            {
                m_LeftSoftKey = value;
                // The value must not be null; its title becomes the button caption.
                m_BtnLeft.Text = value.m_Title;
            }
        }

        public NotificationSoftKey RightSoftKey
        {
            get { return m_RightSoftKey; }
            set
            {
                m_RightSoftKey = value;
                m_BtnRight.Text = value.m_Title;
            }
        }

        /// <summary>
        /// Milliseconds the bubble stays shown.
        /// </summary>
        public int InitialDuration
        {
            get { return m_Timer.Interval; }
            set { m_Timer.Interval = value; }
        }

        /// <summary>
        /// Keeps the timer enabled exactly while the bubble is shown, so a hidden bubble is never
        /// hidden again by a late tick.
        /// </summary>
        public bool Visible
        {
            get { return m_Bubble.Visible; }
            set
            {
                m_Timer.Enabled = value;
                m_Bubble.Visible = value;
            }
        }
    }
}
