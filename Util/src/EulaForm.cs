/*
 * Shows the license text read-only and records whether it was accepted. On load it reads EULA.TXT
 * from the TelteRex folder; if the file is missing, the form closes with Cancel. Accept sets
 * "EulaShown" through RegKey, closes with OK and starts TelteRex.exe. Decline closes with Cancel
 * only after the user confirms. ShouldShow reads the same flag, so the form is offered until
 * accepted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace Util
{
	/// <summary>
	/// Summary description for EulaForm.
	/// </summary>
	public class EulaForm : System.Windows.Forms.Form
	{
		private string EulaFileName = "EULA.TXT";
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu EulaMenu;
		private System.Windows.Forms.TextBox TextBoxEula;
		private System.Windows.Forms.MenuItem MenuItemDecline;
		private System.Windows.Forms.MenuItem menuItem2;

		protected override void Dispose( bool disposing ) {
			if( disposing )	{
				if (components != null) {
                    components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.EulaMenu = new System.Windows.Forms.MainMenu();
            this.MenuItemDecline = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.TextBoxEula = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // EulaMenu
            // 
            this.EulaMenu.MenuItems.Add(this.MenuItemDecline);
            this.EulaMenu.MenuItems.Add(this.menuItem2);
            // 
            // MenuItemDecline
            // 
            this.MenuItemDecline.Text = "Decline";
            this.MenuItemDecline.Click += new System.EventHandler(this.OnDecline);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Accept";
            this.menuItem2.Click += new System.EventHandler(this.OnAccept);
            // 
            // TextBoxEula
            // 
            this.TextBoxEula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextBoxEula.Location = new System.Drawing.Point(0, 0);
            this.TextBoxEula.Multiline = true;
            this.TextBoxEula.Name = "TextBoxEula";
            this.TextBoxEula.ReadOnly = true;
            this.TextBoxEula.Size = new System.Drawing.Size(176, 180);
            this.TextBoxEula.TabIndex = 0;
            this.TextBoxEula.Text = "TextBoxEula";
            // 
            // EulaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.TextBoxEula);
            this.Menu = this.EulaMenu;
            this.Name = "EulaForm";
            this.Text = "TelteRex";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

		}
		#endregion

		public EulaForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// On Pocket PC the box gains scroll bars and grows from the designer's 176x180 to
			// 240x268.
			if ( PlatformDetector.IsPocketPC() )
			{
				TextBoxEula.ScrollBars = ScrollBars.Both;
				TextBoxEula.Size = new Size( 240 ,268 );
			}
		}

		void OnLoad( object sender, System.EventArgs e )
		{
			string pathToEulaFile = Globals.TelteRexPath( EulaFileName );
			string eula = String.Empty;
			StreamReader reader = null;

			try
			{
				if ( File.Exists( pathToEulaFile ) )
				{
					reader = new StreamReader( pathToEulaFile );
					eula = reader.ReadToEnd();
					TextBoxEula.Text = eula;
				}
				else
				{
					// A missing file ends the dialog exactly as declining does, so no acceptance
					// is recorded.
					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
			catch ( Exception exc )
			{
				// On a read error the box keeps its placeholder text "TextBoxEula" and the form
				// stays open.
				Globals.CrashReport( exc );
			}
			finally
			{
				if ( reader != null )
					reader.Close();
			}
		}

		void OnAccept( object sender, System.EventArgs e )
		{
			DialogResult = DialogResult.OK;
			RegKey key = new RegKey();
			key.Set( "EulaShown" , true );
			key.Close();
			Close();
			Process.Start( Globals.TelteRexPath( "TelteRex.exe" ) , "" );
		}

		void OnDecline( object sender, System.EventArgs e )
		{
			if ( MsgBox.Que( "Are you sure? TelteRex will shut down" ) )
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		public static bool ShouldShow()
		{			
			RegKey key = new RegKey();
			// An unset flag reads as false, so a fresh install returns true.
			bool showEula = !key.GetBool( "EulaShown" , false );
			key.Close();
			return showEula;
		}
	}
}
