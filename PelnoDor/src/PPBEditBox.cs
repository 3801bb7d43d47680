/*
 * Shows a borderless modal dialog that asks for a key for a named entry, and exposes it through
 * IEditBox. The base class centres the form on its owner at load, creates the pen that the paint
 * handler draws the frame with, and disposes the pen on closing. The derived form's load and
 * closing handlers hide the base ones, switch the shared input panel on or off, and then call the
 * base, so the pen still lives from load to close. Each time the form gains focus, it moves to the
 * horizontal centre of the screen's working area, near its top.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using TelterexControls;
using TelterexControls.Interfaces;
using SolleRio;
using Util;

namespace PelnoDor
{
    /// <summary>
    /// Base dialog that centres itself on its owner when loaded and draws a 3-pixel black frame
    /// around the whole form.
    /// </summary>
    internal class PPCFormDialog : Form
    {
        Pen m_BlackPen;
        Rectangle m_MyRect;
        /// <summary>
        /// Setting DialogResult before Close makes ShowDialog return this value.
        /// </summary>
        void EndDialog(DialogResult _DlgRes)
        {
            this.DialogResult = _DlgRes;
            this.Close();
        }

        protected void OnCancel(Object sender, System.EventArgs e)
        {
            this.EndDialog(DialogResult.Cancel);
        }

        protected void OnOK(Object sender, System.EventArgs e)
        {
            this.EndDialog(DialogResult.OK);
        }

        protected void OnFormLoad(Object sender, System.EventArgs e)
        {
            // Owner must be set before showing, or this throws. A 240x320 owner and a 235x85
            // dialog give Top 117 and Left 2.
            Top = (Owner.Bounds.Height - Bounds.Height) /2;
            Left = (Owner.Bounds.Width - Bounds.Width) / 2;
            m_BlackPen = new System.Drawing.Pen(Color.Black,3);
            // The rectangle is fixed here from the form's size at load, so a later resize leaves
            // the frame at the old size.
            m_MyRect = new Rectangle(0,0,Bounds.Width, Bounds.Height);
        }
        protected void OnFormClosing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The pen exists only from load onward, so this depends on load having run.
            m_BlackPen.Dispose();
        }

        protected void OnPaint(Object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(m_BlackPen, m_MyRect);
        }
    }

    /// <summary>
    /// Callers set Owner and APName through IEditBox, call ShowDialog, and then read DialogResult
    /// and EditText.
    /// </summary>
    internal class PPCEditBoxForm : PPCFormDialog,IEditBox
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private Label PassLabel;
        private TextBox EditTextBox;
        private Button OKButton;
        private Button ButtonCancel;
        private InputPanel Keyboard;
        public PPCEditBoxForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This private handler has the base's signature, so it hides the base one.
        /// InitializeComponent's Load wiring binds to this handler, and it must call the base to
        /// get the centring and the pen.
        /// </summary>
        private void OnFormLoad(Object sender, System.EventArgs e)
        {
            // The shared input panel stays enabled while the dialog is open, and closing disables
            // it again.
            TelteRexFormLogic.InputPnl.Enabled = true;
            base.OnFormLoad( sender,  e);
        }

        private void OnFormClosing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            TelteRexFormLogic.InputPnl.Enabled = false;
            base.OnFormClosing(sender,e);
        }

        public string EditText
        {
            get { return EditTextBox.Text; }
        }

        public string APName
        {
            get { return Text; }
            // The getter returns the prefixed caption, so "Home" reads back as "Enter key for:
            // Home".
            set { Text = "Enter key for: " + value; }
        }
        
        /// <summary>
        /// The OK button's Click is wired here and does nothing. Both buttons end the modal dialog
        /// through their DialogResult properties.
        /// </summary>
        private void OnCancel( Object sender, System.EventArgs e)
        {
        }

        private void EditTextBox_GotFocus(object sender, System.EventArgs e)
        {
            // The keyboard shows only while the key box has focus.
            Keyboard.Enabled = true;
        }

        private void EditTextBox_LostFocus(object sender, System.EventArgs e)
        {
            Keyboard.Enabled = false;
        }

        private void PPCEditBoxForm_GotFocus(object sender, System.EventArgs e)
        {
            // With a multiplier of 1.5 the dialog sits 6 pixels below the top of the working area.
            // The cast truncates.
            int OffsetFromTopOfScreen = (int)(4 * Globals.YResMulti);
            // This replaces the owner-centred position set at load.
            Location = new Point((Screen.PrimaryScreen.WorkingArea.Width-Width)/2, Screen.PrimaryScreen.WorkingArea.Y + OffsetFromTopOfScreen);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.PassLabel = new System.Windows.Forms.Label();
            this.EditTextBox = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.Keyboard = new Microsoft.WindowsCE.Forms.InputPanel();
            this.SuspendLayout();
            // 
            // PassLabel
            // 
            this.PassLabel.Location = new System.Drawing.Point(5, 5);
            this.PassLabel.Name = "PassLabel";
            this.PassLabel.Size = new System.Drawing.Size(203, 20);
            this.PassLabel.Text = "Please enter your password:";
            // 
            // EditTextBox
            // 
            this.EditTextBox.Location = new System.Drawing.Point(5, 28);
            this.EditTextBox.MaxLength = 64;
            this.EditTextBox.Name = "EditTextBox";
            this.EditTextBox.Size = new System.Drawing.Size(222, 21);
            this.EditTextBox.TabIndex = 1;
            this.EditTextBox.GotFocus += new System.EventHandler(this.EditTextBox_GotFocus);
            this.EditTextBox.LostFocus += new System.EventHandler(this.EditTextBox_LostFocus);
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(74, 60);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(72, 20);
            this.OKButton.TabIndex = 3;
            this.OKButton.Text = "Connect";
            this.OKButton.Click += new System.EventHandler(this.OnCancel);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(154, 60);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(72, 20);
            this.ButtonCancel.TabIndex = 5;
            this.ButtonCancel.Text = "Cancel";
            // 
            // PPCEditBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(235, 85);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.EditTextBox);
            this.Controls.Add(this.PassLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "PPCEditBoxForm";
            this.Text = "TelteRex";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.GotFocus += new System.EventHandler(this.PPCEditBoxForm_GotFocus);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
            this.ResumeLayout(false);
        }
        #endregion

        #region IEditBox Members
        DialogResult IEditBox.ShowDialog()
        {
            return ShowDialog();
        }

        Form IEditBox.Owner
        {
            get { return Owner; }
            set { Owner = value; }
        }

        /// <summary>
        /// OK comes from the Connect button and Cancel from ButtonCancel.
        /// </summary>
        DialogResult IEditBox.DialogResult
        {
            get { return DialogResult; }
        }

        #endregion
    }
}
