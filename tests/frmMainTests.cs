/*
 * Drives frmMain end to end through MainForm against its own pyftpdlib server and local folder for
 * each test. The tests check list views, labels, menus, the messages shown and the files that end
 * up on either side. MainForm answers modal boxes with Reply, which stays Yes unless changed, and
 * with InputText, so a test sets InputText before any handler that asks for a name. Tests that
 * write at the filesystem root need write access there and remove their files in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BeldaNex.Tests
{
	public class frmMainTests : IDisposable
	{
		private readonly FtpServer mServer = new FtpServer();
		private readonly string mLocal = FtpServer.NewFolder();

		public void Dispose()
		{
			// Deletes the server's folder and the local folder that this test's instance created.
			mServer.Dispose();
			Directory.Delete(mLocal, true);
		}

		/// <summary>
		/// adir holding inner.txt, b.txt, lnk -> adir, and zdir, with modes 755 and 644.
		/// </summary>
		private void makeServerFolder()
		{
			FtpServer.MakeFile(mServer[Path.Combine("adir", "inner.txt")], 3);
			FtpServer.MakeFile(mServer["b.txt"], 6);
			Directory.CreateDirectory(mServer["zdir"]);
			// The link is made relative inside the server root, so lnk points at adir and should
			// open the same contents.
			FtpServer.Shell(mServer.Root, "ln", "-s adir lnk");
			FtpServer.Shell(mServer.Root, "chmod", "755 adir zdir");
			FtpServer.Shell(mServer.Root, "chmod", "644 b.txt");
		}

		[Fact]
		public void ConnectShowsFoldersLinksThenFilesAndEnablesTheMenus()
		{
			makeServerFolder();
			using(MainForm main = new MainForm())
			{
				main.Connect(mServer);
				Assert.Equal(new[] { "Sucessfully connected to 127.0.0.1" }, main.Messages);
				Assert.Equal("Connected", main.Get<Label>("lblConnected").Text);
				// The expected order is folders first, then links, then files, each group in
				// listing order; image index 0 is a folder, 1 a link and 2 a file.
				Assert.Equal(new[] { "adir", "zdir", "lnk", "b.txt" }, MainForm.Names(main.Remote));
				Assert.Equal(new[] { 0, 0, 1, 2 }, main.Remote.Items.Cast<ListViewItem>().Select(i => i.ImageIndex).ToArray());
				foreach(string menu in new[] { "mnuRemoteDownload", "mnuRemoteMkd", "mnuRemoteRename", "mnuRemoteDelete", "mnuRemoteChmod", "mnuLocalUpload" })
				{
					Assert.True(main.Get<MenuItem>(menu).Enabled, menu);
				}
				// RemoteHosts.rhf is a relative path, so it resolves in the fresh working folder
				// that MainForm set, which holds only this connection's line.
				Assert.Equal(new[] { "127.0.0.1," + mServer.Port + ",user,pass" }, File.ReadAllLines("RemoteHosts.rhf"));
			}
		}

		[Fact]
		public void ConnectChecksTheFormFirst()
		{
			using(MainForm main = new MainForm())
			{
				main.Click("cmdConnect_Click");
				Assert.Equal(new[] { "You must specify a host to connect to." }, main.Messages);

				main.Messages.Clear();
				// The port "21x" is not a number, so the form must stop before connecting and
				// leave Connect enabled.
				main.Connect(mServer, "21x");
				Assert.Equal(new[] { "You must enter a valid number for the port." }, main.Messages);
				Assert.True(main.Get<Button>("cmdConnect").Enabled);
			}
		}

		[Fact]
		public void SavedHostConnectsWithoutSavingItAgain()
		{
			string work = FtpServer.NewFolder();
			File.WriteAllText(Path.Combine(work, "RemoteHosts.rhf"), "127.0.0.1," + mServer.Port + ",user,pass\n");
			using(MainForm main = new MainForm(work))
			{
				ComboBox hosts = main.Get<ComboBox>("cboRemoteHost");
				// The combo box shows host and user only, and the port comes from the saved line
				// once an entry is selected.
				Assert.Equal(new[] { "127.0.0.1,user" }, hosts.Items.Cast<string>().ToArray());
				hosts.SelectedIndex = 0;
				Assert.Equal(mServer.Port.ToString(), main.Get<TextBox>("txtPort").Text);
				main.Click("cmdConnect_Click");
				Assert.Equal("Connected", main.Get<Label>("lblConnected").Text);
				// Connecting to a host that is already saved must not append a second line.
				Assert.Single(File.ReadAllLines(Path.Combine(work, "RemoteHosts.rhf")));
			}
		}

		[Fact]
		public void ToolbarDisconnectsAndALostServerIsNoticed()
		{
			using(MainForm main = new MainForm())
			{
				main.Connect(mServer);
				ToolBar toolbar = main.Get<ToolBar>("toolBar");
				// The toolbar handler picks its action from the clicked button in the event
				// arguments, so the disconnect button is passed directly.
				main.Call("toolBar_ButtonClick", toolbar, new ToolBarButtonClickEventArgs(main.Get<ToolBarButton>("tlbDisconnect")));
				Assert.Equal("Disconnected from 127.0.0.1", main.Messages.Last());
				Assert.Equal("Not Connected", main.Get<Label>("lblConnected").Text);

				main.Connect(mServer);
				main.Messages.Clear();
				mServer.Stop();
				// The tick is called by hand and not left to the timer, so the lost connection is
				// detected at a known point.
				main.Click("tmrCheck_Tick");
				Assert.Equal(new[] { "Connection Lost" }, main.Messages);
				Assert.Equal("NOT CONNECTED", main.Get<Label>("lblConnected").Text);
				Assert.True(main.Get<Button>("cmdConnect").Enabled);
			}
		}

		[Fact]
		public void LocalTabStartsAtTheRootAndOpensFolders()
		{
			using(MainForm main = new MainForm())
			{
				string root = Path.DirectorySeparatorChar.ToString();
				Assert.Equal(root, main.LocalPath);
				// On a Unix test machine /tmp exists under the root, so it serves as a folder that
				// is sure to be there.
				main.Select(main.Local, "tmp");
				main.Click("lvwLocal_ItemActivate");
				Assert.Equal(root + "tmp", main.LocalPath);
				main.Click("cmdLocalUp_Click");
				Assert.Equal(root, main.LocalPath);
				// At the root, going up changes nothing and only shows a message.
				main.Click("cmdLocalUp_Click");
				Assert.Equal(new[] { "You are at the root directory" }, main.Messages);
			}
		}

		[Fact]
		public void TheLocalRootWorksLikeAnyFolder()
		{
			string name = "pipes-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string root = Path.DirectorySeparatorChar.ToString();
			// A file made directly at the root checks that paths joined from a root that already
			// ends in a separator still work.
			byte[] data = FtpServer.MakeFile(root + name + ".bin", 600);
			try
			{
				using(MainForm main = new MainForm())
				{
					main.Connect(mServer);
					main.Call("loadFiles", root);
					main.Select(main.Local, name + ".bin");
					main.Click("mnuLocalUpload_Click");
					Assert.Equal(data, File.ReadAllBytes(mServer[name + ".bin"]));
					main.Select(main.Local, name + ".bin");
					// The Yes answer deletes the local copy, so the later download must recreate
					// it byte for byte.
					main.Click("mnuLocalDelete_Click");
					main.Select(main.Remote, name + ".bin");
					main.Click("mnuRemoteDownload_Click");
					Assert.Equal(data, File.ReadAllBytes(root + name + ".bin"));

					main.InputText = name;
					main.Click("mnuLocalMkd_Click");
					Assert.True(Directory.Exists(root + name));
					Assert.Equal(new[] { "Sucessfully connected to 127.0.0.1", "Are You sure you want to delete the selected file?", "Directory " + name + " Created Succesfully" }, main.Messages);
				}
			}
			finally
			{
				// Runs even when an assertion fails, so nothing is left at the filesystem root.
				File.Delete(root + name + ".bin");
				Directory.Delete(root + name);
			}
		}

		[Fact]
		public void LocalMakeRenameAndDelete()
		{
			FtpServer.MakeFile(Path.Combine(mLocal, "a.txt"), 5);
			using(MainForm main = new MainForm())
			{
				main.Call("loadFiles", mLocal);
				main.InputText = "made";
				main.Click("mnuLocalMkd_Click");
				// The file is added after the folder is made, so the later delete has to remove a
				// folder that is not empty.
				FtpServer.MakeFile(Path.Combine(mLocal, "made", "inside.txt"), 1);
				main.Select(main.Local, "a.txt");
				main.InputText = "b.txt";
				main.Click("mnuLocalRename_Click");
				// Folders come before files in the local list as well.
				Assert.Equal(new[] { "made", "b.txt" }, MainForm.Names(main.Local));

				main.Select(main.Local, "b.txt");
				main.Click("mnuLocalDelete_Click");
				main.Select(main.Local, "made");
				main.Click("mnuLocalDelete_Click");
				Assert.Empty(Directory.GetFileSystemEntries(mLocal));
				Assert.Empty(MainForm.Names(main.Local));
			}
		}

		[Fact]
		public void RemoteOpenUpMakeRenameAndDelete()
		{
			makeServerFolder();
			using(MainForm main = new MainForm())
			{
				main.Connect(mServer);
				foreach(string folder in new[] { "adir", "lnk" })
				{
					main.Select(main.Remote, folder);
					// lnk is opened like a folder, and both entries must show inner.txt; going up
					// must show the four entries again.
					main.Click("lvwRemote_ItemActivate");
					Assert.Equal(new[] { "inner.txt" }, MainForm.Names(main.Remote));
					main.Click("cmdRemoteUp_Click");
					Assert.Equal(4, main.Remote.Items.Count);
				}

				main.InputText = "made";
				main.Click("mnuRemoteMkd_Click");
				main.Select(main.Remote, "b.txt");
				main.InputText = "c.txt";
				main.Click("mnuRemoteRename_Click");
				Assert.Equal(new[] { "adir", "made", "zdir", "lnk", "c.txt" }, MainForm.Names(main.Remote));

				main.Select(main.Remote, "c.txt");
				main.Click("mnuRemoteDelete_Click");
				main.Select(main.Remote, "adir");
				main.Click("mnuRemoteDelete_Click");
				// Deleting adir also removes inner.txt, since the server folder is gone
				// afterwards.
				Assert.Equal(new[] { "made", "zdir", "lnk" }, MainForm.Names(main.Remote));
				Assert.False(Directory.Exists(mServer["adir"]));
				// Index 0 is the connect message, so the folder message comes right after it,
				// ahead of any delete confirmations.
				Assert.Equal("Directory made Created Succesfully", main.Messages[1]);
			}
		}

		[Fact]
		public void ChangePermissionsStartsFromTheSelectedEntry()
		{
			makeServerFolder();
			using(MainForm main = new MainForm())
			{
				main.Connect(mServer);
				string shown = null;
				main.OnPermissions = delegate(frmPermissions dialog)
				{
					// The dialog starts from the listing's mode for zdir, set to 755 by
					// makeServerFolder.
					shown = dialog.newPermissions();
					((CheckBox)MainForm.Field(dialog, "chkWorldExecute")).Checked = false;
				};
				main.Select(main.Remote, "zdir");
				main.Click("mnuRemoteChmod_Click");
				Assert.Equal("rwxr-xr-x", shown);
				// Clearing world execute turns 755 into 754.
				Assert.Equal("754", FtpServer.Shell(mServer.Root, "stat", "-c %a zdir"));
			}
		}

		[Fact]
		public void UploadAFileAndTwoFolderTrees()
		{
			FtpServer.MakeFile(Path.Combine(mLocal, "f.bin"), 700);
			// At 1300 bytes, f1 spans three 512-byte blocks, so the copy loop runs more than once.
			FtpServer.MakeFile(Path.Combine(mLocal, "X", "f1"), 1300);
			FtpServer.MakeFile(Path.Combine(mLocal, "X", "s1", "g1"), 10);
			FtpServer.MakeFile(Path.Combine(mLocal, "X", "s2", "g2"), 20);
			FtpServer.MakeFile(Path.Combine(mLocal, "Y", "t1", "h1"), 30);
			FtpServer.MakeFile(Path.Combine(mLocal, "Y", "t2", "h2"), 40);
			using(MainForm main = new MainForm())
			{
				main.Connect(mServer);
				main.Call("loadFiles", mLocal);
				main.Select(main.Local, "f.bin");
				main.Click("mnuLocalUpload_Click");
				Assert.Equal(File.ReadAllBytes(Path.Combine(mLocal, "f.bin")), File.ReadAllBytes(mServer["f.bin"]));

				main.Select(main.Local, "X");
				main.Click("mnuLocalUpload_Click");
				FtpServer.AssertSameTree(Path.Combine(mLocal, "X"), mServer["X"]);
				main.Select(main.Local, "Y");
				main.Click("mnuLocalUpload_Click");
				// After a folder upload the remote view stays inside that folder, so Y lands under
				// X.
				FtpServer.AssertSameTree(Path.Combine(mLocal, "Y"), mServer[Path.Combine("X", "Y")]);
				// Only the two folder uploads ask for confirmation; the single file does not.
				Assert.Equal(new[] { "Sucessfully connected to 127.0.0.1", "This will replace directory contents on remote site, do you wish to continue?", "This will replace directory contents on remote site, do you wish to continue?" }, main.Messages);
			}
		}

		[Fact]
		public void DownloadAFileAndAFolderTreeAlsoOverAnOldOne()
		{
			FtpServer.MakeFile(mServer["b.txt"], 600);
			FtpServer.MakeFile(mServer[Path.Combine("A", "f1")], 1500);
			FtpServer.MakeFile(mServer[Path.Combine("A", "s1", "g1")], 10);
			FtpServer.MakeFile(mServer[Path.Combine("A", "s2", "g2")], 20);
			FtpServer.MakeFile(mServer[Path.Combine("A", "z.txt")], 30);
			using(MainForm main = new MainForm())
			{
				main.Connect(mServer);
				main.Call("loadFiles", mLocal);
				main.Select(main.Remote, "b.txt");
				main.Click("mnuRemoteDownload_Click");
				Assert.Equal(File.ReadAllBytes(mServer["b.txt"]), File.ReadAllBytes(Path.Combine(mLocal, "b.txt")));

				main.Select(main.Remote, "A");
				main.Click("mnuRemoteDownload_Click");
				FtpServer.AssertSameTree(mServer["A"], Path.Combine(mLocal, "A"));

				// A file that the server does not have is added, so the tree check after the
				// second download shows that the old local folder was replaced and not merged.
				FtpServer.MakeFile(Path.Combine(mLocal, "A", "s1", "old"), 1);
				main.Call("loadFiles", mLocal);
				main.Select(main.Remote, "A");
				main.Click("mnuRemoteDownload_Click");
				// Only the second folder download asks, because the first one had no local A yet.
				Assert.Equal(new[] { "Sucessfully connected to 127.0.0.1", "Do you want to replace the existing directory & files?" }, main.Messages);
				FtpServer.AssertSameTree(mServer["A"], Path.Combine(mLocal, "A"));
			}
		}

		[Fact]
		public void WindowsStyleServerListsFoldersThenFiles()
		{
			// The stub script is started with the same options as pyftpdlib, but it gives a
			// different listing format.
			using(FtpServer dos = new FtpServer(Path.Combine(Repository(), "stubs", "dos_ftpd.py")))
			using(MainForm main = new MainForm())
			{
				FtpServer.MakeFile(dos["f.txt"], 1234);
				Directory.CreateDirectory(dos["sub"]);
				main.Connect(dos);
				Assert.Equal(new[] { "Sucessfully connected to 127.0.0.1" }, main.Messages);
				Assert.Equal(new[] { "sub", "f.txt" }, MainForm.Names(main.Remote));
				// 1234 bytes is 1234 / 1024 ≈ 1.205, shown as "1.21 KB".
				Assert.Equal("1.21 KB", main.Remote.Items[1].SubItems[1].Text);
			}
		}

		[Fact]
		public void ParseUnixKeepsNamesWithSpacesAndDropsLinesThatAreNoEntries()
		{
			using(MainForm main = new MainForm())
			{
				// Setting the server type by hand picks the Unix parser without connecting.
				main.Set("mServerType", "215 UNIX Type: L8");
				main.Call("updateRemoteListView", (object)new[] {
					"total 12",
					"Listing of this folder follows",
					"-rw-r--r--   1 root     root         2048 Dec 14 01:01 my file.txt",
					"lrwxrwxrwx   1 root     root            4 Dec 14 01:01 www -> var/www",
					"drwxr-xr-x   2 root     root         4096 Dec 14 01:01 a dir" });
				// The lines "total" and "Listing..." are dropped, names keep their spaces, and the
				// link shows only the part before " -> ".
				Assert.Equal(new[] { "a dir", "www", "my file.txt" }, MainForm.Names(main.Remote));
				// 2048 bytes is exactly 2 KB, so it is shown without decimals.
				Assert.Equal("2 KB", main.Remote.Items[2].SubItems[1].Text);
			}
		}

		[Fact]
		public void AboutAndTheInputPanelLeaveTheMainFormAsItWas()
		{
			using(MainForm main = new MainForm())
			{
				frmAbout about = new frmAbout();
				// The dialog closes itself once it is shown, so ShowDialog returns without a reply
				// from MainForm.
				about.Shown += delegate { about.Close(); };
				about.ShowDialog();
				Assert.Equal("About", about.Text);
				Assert.Equal("Pipes PPC-FTP", main.Form.Text);

				clsInputPanel panel = new clsInputPanel();
				Assert.False(((Form)MainForm.Field(panel, "mInputPanel")).Visible);
				panel.Enabled = true;
				// Enabling the input panel must leave the main form enabled.
				Assert.True(main.Form.Enabled);
				panel.Enabled = false;
			}
		}

		private static string Repository()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			// Climbs from the test binaries' folder until it reaches one that holds stubs, taken
			// as the repository root.
			while(!Directory.Exists(Path.Combine(folder, "stubs")))
			{
				folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
			}
			return folder;
		}
	}
}
