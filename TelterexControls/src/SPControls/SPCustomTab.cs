using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelterexControls.Interfaces;

namespace TelterexControls.SPControls
{
    /// <summary>
    /// A strip of tabs, each an icon and a caption over the page it shows. Selecting a tab, by a
    /// click or through SelectedIndex, shows its page, hides the others and raises
    /// SelectedIndexChanged when the index changed.
    /// </summary>
    public class SPCustomTab : UserControl, ITabCtl
    {
        private SortedList<int, Label> m_Tabs = new SortedList<int, Label>();
        private Dictionary<int, Control> m_Pages = new Dictionary<int, Control>();
        private int m_SelectedIndex = -1;

        public event EventHandler SelectedIndexChanged;

        public void AddTab(int _Index, string _Text, Bitmap _Icon, Control _Page)
        {
            Label tab = new Label();
            tab.Text = _Text;
            tab.Image = _Icon;
            tab.ImageAlign = ContentAlignment.MiddleLeft;
            tab.TextAlign = ContentAlignment.MiddleCenter;
            tab.Click += delegate { SelectedIndex = _Index; };
            m_Tabs.Add(_Index, tab);
            m_Pages.Add(_Index, _Page);
            Controls.Add(tab);
            ShowSelected();
            PerformLayout();
        }

        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                if (m_SelectedIndex == value)
                {
                    return;
                }
                m_SelectedIndex = value;
                ShowSelected();
                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, EventArgs.Empty);
                }
            }
        }

        private void ShowSelected()
        {
            foreach (KeyValuePair<int, Label> tab in m_Tabs)
            {
                bool selected = (tab.Key == m_SelectedIndex);
                tab.Value.BackColor = selected ? SystemColors.Highlight : SystemColors.Control;
                tab.Value.ForeColor = selected ? SystemColors.HighlightText : SystemColors.ControlText;
                m_Pages[tab.Key].Visible = selected;
            }
        }

        /// <summary>
        /// The tabs share the width equally, in index order.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            for (int i = 0; i < m_Tabs.Count; i++)
            {
                m_Tabs.Values[i].Bounds = new Rectangle(i * Width / m_Tabs.Count, 0, Width / m_Tabs.Count, Height);
            }
        }
    }
}
