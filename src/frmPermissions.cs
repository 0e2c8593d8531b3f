/*
 * Lets the user edit a file's permissions with nine check boxes and returns them as three octal
 * digits. The constructor stores the incoming string, and loadPermissions ticks each box whose
 * character is not '-'. OK runs setPermissions, which adds 4, 2 and 1 for each class of user to
 * build a digit string, then sets the dialog result. The caller shows the form modally and reads
 * newPermissions afterwards, which still returns the original string unless OK was pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BeldaNex
{
	public class frmPermissions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.CheckBox chkGroupRead;
		private System.Windows.Forms.CheckBox chkGroupWrite;
		private System.Windows.Forms.CheckBox chkGroupExecute;
		private System.Windows.Forms.CheckBox chkWorldExecute;
		private System.Windows.Forms.CheckBox chkWorldWrite;
		private System.Windows.Forms.CheckBox chkWorldRead;
		private System.Windows.Forms.CheckBox chkOwnerExecute;
		private System.Windows.Forms.CheckBox chkOwnerWrite;
		private System.Windows.Forms.CheckBox chkOwnerRead;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Holds one octal digit per class of user, built in setPermissions from read 4, write 2
		/// and execute 1.
		/// </summary>
		private byte ownerPermissions = 0;
		private byte groupPermissions = 0;
		private byte worldPermissions = 0;

		/// <summary>
		/// Holds the listing-style string until OK is pressed, then the three-digit form such as
		/// "750".
		/// </summary>
		private string filePermissions="";

		public frmPermissions(string filePermissions, string fileName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.filePermissions = filePermissions;
			lblFile.Text = "File Permissions for " + fileName;
			loadPermissions();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.chkGroupRead = new System.Windows.Forms.CheckBox();
			this.chkGroupWrite = new System.Windows.Forms.CheckBox();
			this.chkGroupExecute = new System.Windows.Forms.CheckBox();
			this.chkWorldExecute = new System.Windows.Forms.CheckBox();
			this.chkWorldWrite = new System.Windows.Forms.CheckBox();
			this.chkWorldRead = new System.Windows.Forms.CheckBox();
			this.chkOwnerExecute = new System.Windows.Forms.CheckBox();
			this.chkOwnerWrite = new System.Windows.Forms.CheckBox();
			this.chkOwnerRead = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(128, 224);
			this.cmdCancel.Size = new System.Drawing.Size(88, 24);
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(24, 224);
			this.cmdOK.Size = new System.Drawing.Size(88, 24);
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			
			// 
			// chkGroupRead
			// 
			this.chkGroupRead.Location = new System.Drawing.Point(120, 48);
			this.chkGroupRead.Size = new System.Drawing.Size(88, 16);
			this.chkGroupRead.Text = "Read";
			// 
			// chkGroupWrite
			// 
			this.chkGroupWrite.Location = new System.Drawing.Point(120, 72);
			this.chkGroupWrite.Size = new System.Drawing.Size(88, 16);
			this.chkGroupWrite.Text = "Write";
			// 
			// chkGroupExecute
			// 
			this.chkGroupExecute.Location = new System.Drawing.Point(120, 96);
			this.chkGroupExecute.Size = new System.Drawing.Size(88, 16);
			this.chkGroupExecute.Text = "Execute";
			// 
			// chkWorldExecute
			// 
			this.chkWorldExecute.Location = new System.Drawing.Point(16, 184);
			this.chkWorldExecute.Size = new System.Drawing.Size(88, 16);
			this.chkWorldExecute.Text = "Execute";
			// 
			// chkWorldWrite
			// 
			this.chkWorldWrite.Location = new System.Drawing.Point(16, 160);
			this.chkWorldWrite.Size = new System.Drawing.Size(88, 16);
			this.chkWorldWrite.Text = "Write";
			// 
			// chkWorldRead
			// 
			this.chkWorldRead.Location = new System.Drawing.Point(16, 136);
			this.chkWorldRead.Size = new System.Drawing.Size(88, 16);
			this.chkWorldRead.Text = "Read";
			// 
			// chkOwnerExecute
			// 
			this.chkOwnerExecute.Location = new System.Drawing.Point(16, 96);
			this.chkOwnerExecute.Size = new System.Drawing.Size(88, 16);
			this.chkOwnerExecute.Text = "Execute";
			// 
			// chkOwnerWrite
			// 
			this.chkOwnerWrite.Location = new System.Drawing.Point(16, 72);
			this.chkOwnerWrite.Size = new System.Drawing.Size(88, 16);
			this.chkOwnerWrite.Text = "Write";
			// 
			// chkOwnerRead
			// 
			this.chkOwnerRead.Location = new System.Drawing.Point(16, 48);
			this.chkOwnerRead.Size = new System.Drawing.Size(88, 16);
			this.chkOwnerRead.Text = "Read";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(120, 32);
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.Text = "Group";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(16, 120);
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.Text = "World";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(16, 32);
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.Text = "Owner";
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(8, 8);
			this.lblFile.Size = new System.Drawing.Size(224, 16);
			this.lblFile.Text = "File Permissions For XXXX";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic);
			this.label4.Location = new System.Drawing.Point(16, 252);
			this.label4.Size = new System.Drawing.Size(224, 16);
			this.label4.Text = "Not all servers support permission changes";
			// 
			// frmPermissions
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ControlBox = false;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.chkOwnerExecute);
			this.Controls.Add(this.chkOwnerWrite);
			this.Controls.Add(this.chkOwnerRead);
			this.Controls.Add(this.chkWorldExecute);
			this.Controls.Add(this.chkWorldWrite);
			this.Controls.Add(this.chkWorldRead);
			this.Controls.Add(this.chkGroupExecute);
			this.Controls.Add(this.chkGroupWrite);
			this.Controls.Add(this.chkGroupRead);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "Permissions";
			this.Load += new System.EventHandler(this.Permissions_Load);
		}
		#endregion

		private void Permissions_Load(object sender, System.EventArgs e)
		{
			this.Text = "Pipes PPC-FTP";
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			setPermissions();
			// Setting DialogResult on a modal form closes it, so this handler needs no Close call.
			this.DialogResult = DialogResult.OK;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		public string newPermissions()
		{
			return filePermissions;
		}

		/// <summary>
		/// Reads positions 0 to 8 as the read, write and execute flags for owner, group and world
		/// in that order. Any character other than '-' ticks the box, and a string shorter than
		/// nine characters makes Substring throw.
		/// </summary>
		private void loadPermissions()
		{
			if(filePermissions.Substring(0,1)!="-")
			{
				chkOwnerRead.Checked = true;
			}
			if(filePermissions.Substring(1,1)!="-")
			{
				chkOwnerWrite.Checked = true;
			}
			if(filePermissions.Substring(2,1)!="-")
			{
				chkOwnerExecute.Checked = true;
			}
			if(filePermissions.Substring(3,1)!="-")
			{
				chkGroupRead.Checked = true;
			}
			if(filePermissions.Substring(4,1)!="-")
			{
				chkGroupWrite.Checked = true;
			}
			if(filePermissions.Substring(5,1)!="-")
			{
				chkGroupExecute.Checked = true;
			}
			if(filePermissions.Substring(6,1)!="-")
			{
				chkWorldRead.Checked = true;
			}
			if(filePermissions.Substring(7,1)!="-")
			{
				chkWorldWrite.Checked = true;
			}
			if(filePermissions.Substring(8,1)!="-")
			{
				chkWorldExecute.Checked = true;
			}
		}

		private void setPermissions()
		{
			if(chkOwnerRead.Checked)
			{
				// Read sets the digit outright, and write and execute add to it, so with read
				// unchecked the digit starts from its initial 0.
				ownerPermissions = 4;
			}
			if(chkOwnerWrite.Checked)
			{
				ownerPermissions += 2;
			}
			if(chkOwnerExecute.Checked)
			{
				ownerPermissions += 1;
			}
			if(chkGroupRead.Checked)
			{
				groupPermissions = 4;
			}
			if(chkGroupWrite.Checked)
			{
				groupPermissions += 2;
			}
			if(chkGroupExecute.Checked)
			{
				groupPermissions += 1;
			}
			if(chkWorldRead.Checked)
			{
				worldPermissions = 4;
			}
			if(chkWorldWrite.Checked)
			{
				worldPermissions += 2;
			}
			if(chkWorldExecute.Checked)
			{
				worldPermissions += 1;
			}

			// For rwxr-x--- this gives 7, 5 and 0, so the result is "750".
			filePermissions = ownerPermissions.ToString() + groupPermissions.ToString() + worldPermissions.ToString();

		}
	}
}
