using System.Windows.Forms;

namespace BeldaNex
{
	/// <summary>
	/// Message boxes of the program, all under its title.
	/// </summary>
	public class clsApp
	{
		#region Global Variables & Constants
		private const string cmTitle = "Pipes PPC-FTP";
		#endregion

		/// <summary>
		/// Shows a message with an OK button.
		/// </summary>
		public static void MsgOKOnly(string message)
		{
			MessageBox.Show(message, cmTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Asks a question with Yes and No buttons and returns the answer.
		/// </summary>
		public static DialogResult MsgYesNo(string message)
		{
			return MessageBox.Show(message, cmTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}
	}
}
