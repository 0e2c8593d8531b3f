/*
 * Shows an About dialog. The constructor builds the controls and makes the disclaimer box
 * read-only and disabled. The Load handler then fills in the header, the version taken from the
 * running assembly, and the disclaimer text. The Ok button closes the form, which ends the modal
 * ShowDialog call made from frmMain.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BeldaNex
{
	/// <summary>
    /// Pops up a standard window attached to both mobile devices and desktop 
    /// devices to denote license and app information
    /// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{

		#region Windows Form Designer generated code
		private System.Windows.Forms.PictureBox picPipes;
		private System.Windows.Forms.TextBox txtDisclaimer;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Label lblVersion;
		/// <summary>
		/// InitializeComponent has to run first, since txtDisclaimer is null until it creates the
		/// controls.
		/// </summary>
		public frmAbout()
		{

            // Required for Windows Form Designer support
			InitializeComponent();

            // Clears the text when the form loads
            this.txtDisclaimer.Clear();
            this.txtDisclaimer.ReadOnly = true;
            // Disabled as well as read-only, so the box takes no focus or edits; Load still sets
            // its text in code.
            this.txtDisclaimer.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.picPipes = new System.Windows.Forms.PictureBox();
            this.txtDisclaimer = new System.Windows.Forms.TextBox();
            this.cmdOk = new System.Windows.Forms.Button();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picPipes
            // 
            this.picPipes.Location = new System.Drawing.Point(8, 0);
            this.picPipes.Size = new System.Drawing.Size(24, 24);
            // 
            // txtDisclaimer
            // 
            this.txtDisclaimer.Location = new System.Drawing.Point(8, 24);
            this.txtDisclaimer.Multiline = true;
            this.txtDisclaimer.Size = new System.Drawing.Size(216, 168);
            // 
            // cmdOk
            // 
            this.cmdOk.Location = new System.Drawing.Point(160, 200);
            this.cmdOk.Size = new System.Drawing.Size(64, 24);
            this.cmdOk.Text = "Ok";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // lblHeader
            // 
            this.lblHeader.Location = new System.Drawing.Point(32, 8);
            this.lblHeader.Size = new System.Drawing.Size(112, 16);
            this.lblHeader.Text = "label1";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(152, 8);
            this.lblVersion.Size = new System.Drawing.Size(72, 16);
            this.lblVersion.Text = "label2";
            // 
            // frmAbout
            // 
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.txtDisclaimer);
            this.Controls.Add(this.picPipes);
            this.MinimizeBox = false;
            this.Text = "About";
            this.Load += new System.EventHandler(this.frmAbout_Load);
            this.ResumeLayout(false);

		}
		#endregion

		#region EventHandlers
		private void cmdOk_Click(object sender, System.EventArgs e)
		{
            // Closes the current form
			this.Close();
		}

		private void frmAbout_Load(object sender, System.EventArgs e)
		{
            this.Text = "About";
            Assembly asmb = Assembly.GetExecutingAssembly();
            Version ver = asmb.GetName().Version;
            this.lblVersion.Text = "Version: " + ver.Major + @"." + ver.Minor;
            this.lblHeader.Text  = "Pipes PPC-FTP";
            // Builds a new font from the box's current one, with only the style changed to
            // Regular.
            this.txtDisclaimer.Font = new Font(this.txtDisclaimer.Font, FontStyle.Regular);
            this.txtDisclaimer.Text = @"Pipes-PPC FTP
Copyright © 2004 Sam Writer (sam.writer@maker.example)
This software is licensed under the terms of the GNU Lesser General
Public License (LGPL).  Please see the included file GPL.txt for 
more details. This application is based on FtpLib written by Alex Sample.
This version has been modified from the original and is in no way supported.
Problems reported to alex@sample.example or http://www.sample.example will be
ignored.

FtpLib uses a Jakarta (Apache) commons net adpater.  The original software
can be obtained at http://jakarta.apache.org.";

		}
		#endregion
	}
}
