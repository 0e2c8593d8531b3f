using System.Drawing;

using System.Windows.Forms;


namespace BeldaNex
{
	/// <summary>
	/// Blank 240x90 window shown by clsInputPanel to stand in for an input panel.
	/// </summary>
	public class frmInputPanel : Form
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Default Constructor
		/// </summary>
		public frmInputPanel()
		{
			InitializeComponent();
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
			// 
			// frmInputPanel
			//
			// This is the size of a familiar PPC Input Panel
            this.Size = new Size(240, 90);
            this.Text = "options";
            // Sits at the bottom of the screen, as the device's input panel does, clear of the
            // calling form.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(0, Screen.PrimaryScreen.WorkingArea.Bottom - this.Height);
            // Hidden until a text box takes focus; disabled, so that showing it leaves the focus
            // in that text box.
            this.Visible = false;
            this.Enabled = false;
		}


		#endregion
	}
}
