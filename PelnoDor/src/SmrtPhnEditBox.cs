/*
 * Small modal form that asks for an access point key. The caller sets APName, shows the form
 * through IEditBox.ShowDialog, then reads DialogResult and EditText. The OK and Cancel menu items
 * set the result and close the form. The explicit IEditBox members forward to the Form's own
 * ShowDialog, Owner and DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelterexControls;
using Vendors;

namespace PelnoDor
{
    public partial class SmrtPhnEditBox : Form, TelterexControls.Interfaces.IEditBox
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu m_MainMenu;
        private System.Windows.Forms.MenuItem m_menuItmOK;
        private System.Windows.Forms.MenuItem m_MenuItmCancel;
        private System.Windows.Forms.TextBox m_TxtBxKey;
        private System.Windows.Forms.Label m_LblAPName;
        private System.Windows.Forms.Label m_LblDesc;

        public SmrtPhnEditBox()
        {
            InitializeComponent();
        }

        #region IEditBox Members

        /// <summary>
        /// Read-only and returns whatever is in the text box, even after Cancel, so callers should
        /// check DialogResult before using it.
        /// </summary>
        public String EditText
        {
            get
            {
                return m_TxtBxKey.Text;
            }
        }

        public String APName
        {
            get
            {
                return m_LblAPName.Text;
            }
            set
            {
                m_LblAPName.Text = value;
            }
        }

        #endregion

        #region Events

        private void m_menuItmOK_Click(object sender, EventArgs e)
        {
            // The result is set before Close so that the modal ShowDialog call returns OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_MenuItmCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion

        #region auto-generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks three bottom-docked controls: the key box at y 158, the access point name above
        /// it and the description above that.
        /// </summary>
        private void InitializeComponent()
        {
            m_MainMenu = new System.Windows.Forms.MainMenu();
            m_menuItmOK = new System.Windows.Forms.MenuItem();
            m_MenuItmCancel = new System.Windows.Forms.MenuItem();
            m_TxtBxKey = new System.Windows.Forms.TextBox();
            m_LblAPName = new System.Windows.Forms.Label();
            m_LblDesc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_MainMenu
            // 
            this.m_MainMenu.MenuItems.Add(this.m_menuItmOK);
            this.m_MainMenu.MenuItems.Add(this.m_MenuItmCancel);
            // 
            // m_menuItmOK
            // 
            this.m_menuItmOK.Text = "OK";
            this.m_menuItmOK.Click += new System.EventHandler(this.m_menuItmOK_Click);
            // 
            // m_MenuItmCancel
            // 
            this.m_MenuItmCancel.Text = "Cancel";
            this.m_MenuItmCancel.Click += new System.EventHandler(this.m_MenuItmCancel_Click);
            // 
            // m_TxtBxKey
            // 
            this.m_TxtBxKey.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_TxtBxKey.Location = new System.Drawing.Point(0, 158);
            this.m_TxtBxKey.Name = "m_TxtBxKey";
            this.m_TxtBxKey.Size = new System.Drawing.Size(176, 22);
            this.m_TxtBxKey.TabIndex = 0;
            // 
            // m_LblAPName
            // 
            this.m_LblAPName.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_LblAPName.Location = new System.Drawing.Point(0, 136);
            this.m_LblAPName.Name = "m_LblAPName";
            this.m_LblAPName.Size = new System.Drawing.Size(176, 22);
            // 
            // m_LblDesc
            // 
            this.m_LblDesc.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_LblDesc.Location = new System.Drawing.Point(0, 114);
            this.m_LblDesc.Name = "m_LblDesc";
            this.m_LblDesc.Size = new System.Drawing.Size(176, 22);
            this.m_LblDesc.Text = "Enter key for access point:";
            // 
            // SmrtPhnEditBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.m_LblDesc);
            this.Controls.Add(this.m_LblAPName);
            this.Controls.Add(this.m_TxtBxKey);
            this.Menu = this.m_MainMenu;
            this.Name = "SmrtPhnEditBox";
            this.Text = "Enter Key";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Explicit implementations, so code holding only an IEditBox reaches the base Form
        /// behaviour.
        /// </summary>
        System.Windows.Forms.DialogResult TelterexControls.Interfaces.IEditBox.ShowDialog()
        {
            return base.ShowDialog();
        }

        System.Windows.Forms.Form TelterexControls.Interfaces.IEditBox.Owner
        {
            get
            {
                return base.Owner;
            }
            set
            {
                base.Owner = value;
            }
        }

        System.Windows.Forms.DialogResult TelterexControls.Interfaces.IEditBox.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
        }

        #endregion
    }
}
