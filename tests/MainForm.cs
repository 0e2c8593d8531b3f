using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

namespace BeldaNex.Tests
{
	/// <summary>
	/// Drives frmMain as a user does, by calling its handlers, and answers the modal boxes they
	/// open: message boxes with Reply (their texts go to Messages), frmInputDialog with InputText,
	/// frmPermissions through OnPermissions and then OK, frmAbout by closing it.
	/// </summary>
	public class MainForm : IDisposable
	{
		private const BindingFlags cmAny = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		public readonly frmMain Form;
		public readonly List<string> Messages = new List<string>();
		public DialogResult Reply = DialogResult.Yes;
		public string InputText = "";
		public Action<frmPermissions> OnPermissions = delegate { };
		private readonly HashSet<Form> mAnswered = new HashSet<Form>();

		/// <summary>
		/// Starts the program's main form in a folder of its own, where it keeps RemoteHosts.rhf.
		/// </summary>
		public MainForm(string workFolder = null)
		{
			Environment.CurrentDirectory = workFolder ?? FtpServer.NewFolder();
			Form = new frmMain();
			Form.Show();
		}

		public T Get<T>(string name)
		{
			return (T)Field(Form, name);
		}

		public ListView Local { get { return Get<ListView>("lvwLocal"); } }
		public ListView Remote { get { return Get<ListView>("lvwRemote"); } }
		public string LocalPath { get { return Get<Label>("lblLocalPath").Text; } }

		public static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, cmAny).GetValue(owner);
		}

		/// <summary>
		/// A static field of frmMain, such as the status list or the progress bar.
		/// </summary>
		public static T Shared<T>(string name)
		{
			return (T)typeof(frmMain).GetField(name, cmAny).GetValue(null);
		}

		public void Set(string name, object value)
		{
			typeof(frmMain).GetField(name, cmAny).SetValue(Form, value);
		}

		public static string[] Names(ListView view)
		{
			return view.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		/// <summary>
		/// Fills in the Connection tab and presses Connect.
		/// </summary>
		public void Connect(FtpServer server, string port = null)
		{
			Get<TextBox>("txtRemoteHost").Text = "127.0.0.1";
			Get<TextBox>("txtPort").Text = port ?? server.Port.ToString();
			Get<TextBox>("txtUserName").Text = "user";
			Get<TextBox>("txtPassword").Text = "pass";
			Click("cmdConnect_Click");
		}

		/// <summary>
		/// Shows the view's tab and selects the item of that name, as a click does.
		/// </summary>
		public void Select(ListView view, string name)
		{
			Get<TabControl>("tbcFTP").SelectedIndex = view == Local ? 1 : 2;
			foreach(ListViewItem item in view.Items)
			{
				item.Selected = item.Text == name;
			}
			Assert.Contains(name, Names(view));
		}

		/// <summary>
		/// Calls a private method of frmMain, answering the boxes it opens meanwhile.
		/// </summary>
		public object Call(string method, params object[] arguments)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate { foreach(Form open in Application.OpenForms.Cast<Form>().ToArray()) answer(open); };
			timer.Start();
			try
			{
				return typeof(frmMain).GetMethod(method, cmAny).Invoke(Form, arguments);
			}
			catch(TargetInvocationException ex)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				throw;
			}
			finally
			{
				timer.Stop();
			}
		}

		public object Click(string handler)
		{
			return Call(handler, Form, EventArgs.Empty);
		}

		private void answer(Form open)
		{
			if(open is frmMain || open is frmInputPanel || !open.Visible || !mAnswered.Add(open))
			{
				return;
			}
			if(open is frmInputDialog)
			{
				((TextBox)Field(open, "txtInput")).Text = InputText;
				open.DialogResult = DialogResult.OK;
			}
			else if(open is frmPermissions)
			{
				OnPermissions((frmPermissions)open);
				open.GetType().GetMethod("cmdOK_Click", cmAny).Invoke(open, new object[] { open, EventArgs.Empty });
			}
			else if(open is frmAbout)
			{
				open.Close();
			}
			else
			{
				Messages.Add((string)Field(open, "msgbox_text"));
				open.DialogResult = Reply;
			}
		}

		public void Dispose()
		{
			// The form is only hidden: its status list and progress bar are static and pass to
			// the next frmMain.
			Get<Timer>("tmrCheck").Enabled = false;
			Form.Hide();
		}
	}
}
