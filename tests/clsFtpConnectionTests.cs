/*
 * Runs clsFtpConnection against its own pyftpdlib server for each test, because xUnit builds a new
 * instance per test and Dispose stops that server and deletes its folder. Each test logs in, sends
 * commands and then checks three things: the server's folder on disk, the replies or exceptions,
 * and the status list and progress bar that the connection fills through frmMain's static fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BeldaNex.Tests
{
	public class clsFtpConnectionTests : IDisposable
	{
		private readonly FtpServer mServer = new FtpServer();

		public void Dispose()
		{
			mServer.Dispose();
		}

		[Fact]
		public void LoginRefusedOrUnreachableThrowsTheReason()
		{
			// The wrong password makes PASS fail, and expect throws with the server's reply as its
			// message, so the message starts with the reply code.
			Exception refused = Assert.Throws<Exception>(() => mServer.Login("wrong"));
			Assert.StartsWith("530 ", refused.Message);

			clsFtpConnection ftp = new clsFtpConnection();
			ftp.setRemoteHost("127.0.0.1");
			ftp.setRemotePort(1);
			// Nothing listens on port 1, so the TcpClient constructor throws before any reply is
			// read, and the socket's own message is what surfaces.
			Assert.Contains("refused", Assert.ThrowsAny<Exception>(() => ftp.login()).Message.ToLower());
		}

		[Fact]
		public void LoginListsTheFolderAndShowsEveryReply()
		{
			FtpServer.MakeFile(mServer["b.txt"], 6);
			Directory.CreateDirectory(mServer["adir"]);
			clsFtpConnection ftp = mServer.Login();

			Assert.Equal("215 UNIX Type: L8", ftp.serverType());
			string[] listing = ftp.getFileList("details");
			Assert.Equal(2, listing.Length);
			Assert.StartsWith("d", listing[0]);
			Assert.EndsWith(" adir", listing[0]);
			Assert.EndsWith(" b.txt", listing[1]);
			ListBox status = MainForm.Shared<ListBox>("lstStatus");
			string[] lines = status.Items.Cast<string>().ToArray();
			Assert.Contains(lines, l => l.StartsWith("230 "));
			// getFileList reads the final reply only after the data connection is closed, so the
			// transfer-complete line is the last one added to the status list.
			Assert.Equal("226 Transfer complete.", lines.Last());
			ftp.close();
		}

		[Fact]
		public void EmptyFolderGivesTheNoFilesWords()
		{
			// Splitting "No files in current directory." on spaces gives five words, which are
			// returned in place of a listing.
			Assert.Equal(new[] { "No", "files", "in", "current", "directory." }, mServer.Login().getFileList("details"));
		}

		[Fact]
		public void FoldersInAndOutKeepTheRemotePath()
		{
			FtpServer.MakeFile(mServer[Path.Combine("a", "b", "f")], 1);
			clsFtpConnection ftp = mServer.Login();

			ftp.changeDir("a");
			Assert.Equal("a", ftp.getRemotePath());
			ftp.changeDir("b");
			Assert.Equal("b", ftp.getRemotePath());
			ftp.upDir();
			Assert.Equal("a", ftp.getRemotePath());
			Assert.Throws<Exception>(() => ftp.changeDir("missing"));

			Assert.True(ftp.makeDir("c"));
			// The second MKD of the same name gets a non-2 reply, so false comes back instead of
			// an exception.
			Assert.False(ftp.makeDir("c"));
			// b still holds f, so the server refuses RMD and the method returns false.
			Assert.False(ftp.deleteRemoteDir("b"));
			Assert.True(ftp.deleteRemoteDir("c"));
			Assert.False(Directory.Exists(mServer[Path.Combine("a", "c")]));
		}

		[Fact]
		public void LoginEntersTheRemotePath()
		{
			Directory.CreateDirectory(mServer["start"]);
			clsFtpConnection ftp = new clsFtpConnection();
			ftp.setRemoteHost("127.0.0.1");
			ftp.setRemotePort(mServer.Port);
			ftp.setRemoteUser("user");
			ftp.setRemotePass("pass");
			ftp.setRemotePath("start");
			ftp.login();
			Assert.Equal("start", ftp.getRemotePath());
		}

		[Fact]
		public void UploadAndDownloadKeepEveryByteAndReportBlocks()
		{
			string local = FtpServer.NewFolder();
			byte[] data = FtpServer.MakeFile(Path.Combine(local, "up.bin"), 5000);
			clsFtpConnection ftp = mServer.Login();
			ProgressBar progress = MainForm.Shared<ProgressBar>("pgbProgress");
			// copyBlocks reports total / 512 after each write, so a 5000-byte file ends at 5000 /
			// 512 = 9, which is also the bar's maximum.
			progress.Maximum = 5000 / 512;

			ftp.upload(local + "\\up.bin");
			Assert.Equal(data, File.ReadAllBytes(mServer["up.bin"]));
			Assert.Equal(9, progress.Value);

			progress.Value = 0;
			ftp.download("up.bin", Path.Combine(local, "down.bin"));
			Assert.Equal(data, File.ReadAllBytes(Path.Combine(local, "down.bin")));
			Assert.Equal(9, progress.Value);

			Assert.Throws<Exception>(() => ftp.download("missing", Path.Combine(local, "missing")));
			// RETR fails before the local FileStream is created, so no empty file is left behind.
			Assert.False(File.Exists(Path.Combine(local, "missing")));
			Assert.Equal("OK", ftp.checkConnection());
		}

		[Fact]
		public void RenameDeleteAndChmodChangeTheServerFiles()
		{
			FtpServer.MakeFile(mServer["b.txt"], 10);
			clsFtpConnection ftp = mServer.Login();

			ftp.changePermissions("600", "b.txt");
			Assert.Equal("600", FtpServer.Shell(mServer.Root, "stat", "-c %a b.txt"));
			ftp.renameRemoteFile("b.txt", "c.txt");
			Assert.True(File.Exists(mServer["c.txt"]));
			// b.txt no longer exists, so RNFR gets a reply that does not start with 3 and the
			// rename throws before RNTO is sent.
			Assert.Throws<Exception>(() => ftp.renameRemoteFile("b.txt", "d.txt"));
			ftp.deleteRemoteFile("c.txt");
			Assert.False(File.Exists(mServer["c.txt"]));
			Assert.Throws<Exception>(() => ftp.deleteRemoteFile("c.txt"));
		}

		[Fact]
		public void CheckConnectionFailsOnceTheServerIsGone()
		{
			clsFtpConnection ftp = mServer.Login();
			Assert.Equal("OK", ftp.checkConnection());
			mServer.Stop();
			// Once the server process is killed, NOOP fails and checkConnection returns the
			// error's message instead of throwing.
			Assert.NotEqual("OK", ftp.checkConnection());
		}
	}
}
