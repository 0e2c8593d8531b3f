using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeldaNex.Tests
{
	/// <summary>
	/// A pyftpdlib server on 127.0.0.1, on a free port, over a new temporary folder; user "user",
	/// password "pass", writes allowed. With a script, that script is started with the same options.
	/// </summary>
	public class FtpServer : IDisposable
	{
		public readonly string Root = NewFolder();
		public readonly int Port;
		private readonly Process mProcess;

		public FtpServer(string script = "-m pyftpdlib")
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3",
				script + " -i 127.0.0.1 -p " + Port + " -w -d " + Root + " -u user -P pass");
			start.UseShellExecute = false;
			start.RedirectStandardError = true;
			start.RedirectStandardOutput = true;
			mProcess = Process.Start(start);
			mProcess.BeginErrorReadLine();
			mProcess.BeginOutputReadLine();
			for(int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", Port).Close();
					return;
				}
				catch(SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new Exception("The FTP server did not start.");
		}

		public string this[string relativePath]
		{
			get { return Path.Combine(Root, relativePath); }
		}

		/// <summary>
		/// Logs in as the program does and returns the connection.
		/// </summary>
		public clsFtpConnection Login(string password = "pass")
		{
			clsFtpConnection ftp = new clsFtpConnection();
			ftp.setRemoteHost("127.0.0.1");
			ftp.setRemotePort(Port);
			ftp.setRemoteUser("user");
			ftp.setRemotePass(password);
			ftp.login();
			return ftp;
		}

		public void Stop()
		{
			if(!mProcess.HasExited)
			{
				mProcess.Kill();
				mProcess.WaitForExit();
			}
		}

		public void Dispose()
		{
			Stop();
			Directory.Delete(Root, true);
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "pipes-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Writes a file of the given size, making its folders.
		/// </summary>
		public static byte[] MakeFile(string path, int size)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			byte[] data = new byte[size];
			new Random(size).NextBytes(data);
			File.WriteAllBytes(path, data);
			return data;
		}

		/// <summary>
		/// Runs a command such as chmod or ln in a folder and returns what it printed.
		/// </summary>
		public static string Shell(string folder, string command, string arguments)
		{
			ProcessStartInfo start = new ProcessStartInfo(command, arguments);
			start.WorkingDirectory = folder;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			Process process = Process.Start(start);
			string output = process.StandardOutput.ReadToEnd().Trim();
			process.WaitForExit();
			return output;
		}

		/// <summary>
		/// Both folders hold the same files, byte for byte, in the same shape.
		/// </summary>
		public static void AssertSameTree(string expected, string actual)
		{
			string[] names = Directory.GetFiles(expected, "*", SearchOption.AllDirectories).Select(f => f.Substring(expected.Length)).OrderBy(f => f).ToArray();
			Assert.Equal(names, Directory.GetFiles(actual, "*", SearchOption.AllDirectories).Select(f => f.Substring(actual.Length)).OrderBy(f => f).ToArray());
			Assert.Equal(Directory.GetDirectories(expected, "*", SearchOption.AllDirectories).Length, Directory.GetDirectories(actual, "*", SearchOption.AllDirectories).Length);
			foreach(string name in names)
			{
				Assert.Equal(File.ReadAllBytes(expected + name), File.ReadAllBytes(actual + name));
			}
		}
	}
}
