/*
 * A user control that fills itself with one docked category list and exposes that list to callers,
 * along with a way to give its items a context menu. Keyboard focus is passed on to the list, and
 * the constructor builds the list in InitializeComponent before hooking GotFocus, so the handler
 * finds it already created.
 */
using System;
using System.Windows.Forms;

namespace PelnoDor
{
    public class SpotsTab : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private TelterexControls.CategoryList m_APListView;
        public SpotsTab()
        {
            InitializeComponent();
            this.GotFocus += new EventHandler(SpotsTab_GotFocus);
        }

        void SpotsTab_GotFocus(object sender, EventArgs e)
        {
            // Handing the focus on to the list when the tab gets it sends key input straight to it.
            m_APListView.Focus();
        }

        private void OnSort ( object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
        }
        public void SetListsContextMenu(System.Windows.Forms.ContextMenu contextMenu)
        {
            m_APListView.ItemMenu = contextMenu;
        }
        /// <summary>
        /// Returns the list object itself rather than a copy, so callers can fill or change it
        /// directly.
        /// </summary>
        public TelterexControls.CategoryList APListView
        {
           get { return m_APListView; }
        }


        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer; the
            // base control then releases the rest.
            if( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_APListView = new TelterexControls.CategoryList();
            this.SuspendLayout();
			// 
			// APListView
			//
            this.m_APListView.BackColor = System.Drawing.Color.LightCyan;
            this.m_APListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_APListView.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.m_APListView.FullRowSelect = true;
            this.m_APListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_APListView.Location = new System.Drawing.Point(0, 0);
            this.m_APListView.Name = "m_APListView";
            this.m_APListView.Size = new System.Drawing.Size(172, 176);
            this.m_APListView.TabIndex = 4;
			// 
			// SpotsTab
			// 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;

            this.Controls.Add(this.m_APListView);
            this.Name = "SpotsTab";
            this.Size = new System.Drawing.Size(172, 176);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
