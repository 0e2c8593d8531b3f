using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeldaNex
{
	/// <summary>
	/// Asks for one name, such as a new folder's or a file's new name.
	/// </summary>
	public class frmInputDialog : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.TextBox txtInput;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;

		/// <summary>
		/// The label shows prompt; the text box starts with initialText.
		/// </summary>
		public frmInputDialog(string prompt, string initialText)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.lblPrompt.Text = prompt;
			this.txtInput.Text = initialText;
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
			this.lblPrompt = new System.Windows.Forms.Label();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.Location = new System.Drawing.Point(8, 8);
			this.lblPrompt.Size = new System.Drawing.Size(216, 16);
			this.lblPrompt.Text = "label1";
			// 
			// txtInput
			// 
			this.txtInput.Location = new System.Drawing.Point(8, 28);
			this.txtInput.Size = new System.Drawing.Size(216, 22);
			this.txtInput.TabIndex = 0;
			this.txtInput.Text = "";
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(24, 60);
			this.cmdOK.Size = new System.Drawing.Size(88, 24);
			this.cmdOK.TabIndex = 1;
			this.cmdOK.Text = "OK";
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(128, 60);
			this.cmdCancel.Size = new System.Drawing.Size(88, 24);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Cancel";
			// 
			// frmInputDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(232, 92);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblPrompt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "Pipes PPC-FTP";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Returns the text entered.
		/// </summary>
		public string dirName()
		{
			return this.txtInput.Text;
		}
	}
}
