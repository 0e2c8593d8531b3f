using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace BeldaNex
{
	/// <summary>
	/// FTP client on TCP sockets: commands and replies go over the control connection, and each
	/// listing or transfer over a passive data connection of its own. Every reply line from the
	/// server is shown through frmMain.setStatus.
	/// </summary>
	public class clsFtpConnection
	{
		#region Global Variables & Constants
		private string mRemoteHost = "";
		private int mRemotePort = 21;
		private string mRemoteUser = "";
		private string mRemotePass = "";
		private string mRemotePath = ".";
		private TcpClient mControl;
		private NetworkStream mControlStream;
		private StreamReader mReader;
		/// <summary>
		/// Transfers move the data in blocks of this size and report the blocks done so far.
		/// </summary>
		public const int cmBlockSize = 512;
		private const string cmNoFiles = "No files in current directory.";
		#endregion

		#region Settings
		public void setRemoteHost(string remoteHost)
		{
			mRemoteHost = remoteHost;
		}

		public string getRemoteHost()
		{
			return mRemoteHost;
		}

		public void setRemotePort(int remotePort)
		{
			mRemotePort = remotePort;
		}

		public void setRemoteUser(string remoteUser)
		{
			mRemoteUser = remoteUser;
		}

		public void setRemotePass(string remotePass)
		{
			mRemotePass = remotePass;
		}

		/// <summary>
		/// The folder entered after login; "." stays in the login folder.
		/// </summary>
		public void setRemotePath(string remotePath)
		{
			mRemotePath = remotePath;
		}
		#endregion

		#region Session
		/// <summary>
		/// Connects, reads the greeting, logs in and sets binary type. A refused step throws with
		/// the server's reply, an unreachable host with the socket's error.
		/// </summary>
		public void login()
		{
			mControl       = new TcpClient(mRemoteHost, mRemotePort);
			mControlStream = mControl.GetStream();
			mReader        = new StreamReader(mControlStream, Encoding.UTF8);
			expect(readReply(), '2');
			string reply   = sendCommand("USER " + mRemoteUser);
			// 331 asks for the password; 230 logs in without one.
			if(reply[0] == '3')
			{
				reply      = sendCommand("PASS " + mRemotePass);
			}
			expect(reply, '2');
			expect(sendCommand("TYPE I"), '2');
			if(mRemotePath != ".")
			{
				changeDir(mRemotePath);
			}
		}

		/// <summary>
		/// Returns the SYST reply line as sent, or "ERROR" when SYST fails.
		/// </summary>
		public string serverType()
		{
			try
			{
				return expect(sendCommand("SYST"), '2');
			}
			catch
			{
				return "ERROR";
			}
		}

		/// <summary>
		/// Returns "OK" when the server answers NOOP, else what went wrong. Never throws.
		/// </summary>
		public string checkConnection()
		{
			try
			{
				expect(sendCommand("NOOP"), '2');
				return "OK";
			}
			catch(Exception ex)
			{
				return ex.Message;
			}
		}

		/// <summary>
		/// Says QUIT and closes the connection.
		/// </summary>
		public void close()
		{
			if(mControl != null)
			{
				try
				{
					sendCommand("QUIT");
				}
				finally
				{
					mControl.Close();
					mControl = null;
				}
			}
		}
		#endregion

		#region Folders
		/// <summary>
		/// Lists the current folder in the long form the program asks for ("details", LIST), one
		/// entry a line. An empty folder gives the words of "No files in current directory.".
		/// </summary>
		public string[] getFileList(string listType)
		{
			ArrayList lines = new ArrayList();
			TcpClient data  = openDataConnection();
			try
			{
				expect(sendCommand("LIST"), '1');
				StreamReader listing = new StreamReader(data.GetStream(), Encoding.UTF8);
				string line;
				while((line = listing.ReadLine()) != null)
				{
					if(line != "")
					{
						lines.Add(line);
					}
				}
			}
			finally
			{
				data.Close();
			}
			expect(readReply(), '2');
			if(lines.Count == 0)
			{
				return cmNoFiles.Split(' ');
			}
			return (string[])lines.ToArray(typeof(string));
		}

		public void changeDir(string dirName)
		{
			expect(sendCommand("CWD " + dirName), '2');
		}

		public void upDir()
		{
			expect(sendCommand("CDUP"), '2');
		}

		/// <summary>
		/// Returns the last segment of the folder the connection is in; "" at the server's root.
		/// </summary>
		public string getRemotePath()
		{
			// 257 "/a/b" is the current directory.
			string path = expect(sendCommand("PWD"), '2');
			path        = path.Substring(path.IndexOf('"') + 1);
			path        = path.Substring(0, path.LastIndexOf('"'));
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		public bool makeDir(string dirName)
		{
			return sendCommand("MKD " + dirName)[0] == '2';
		}

		public bool deleteRemoteDir(string dirName)
		{
			return sendCommand("RMD " + dirName)[0] == '2';
		}
		#endregion

		#region Files
		public void deleteRemoteFile(string fileName)
		{
			expect(sendCommand("DELE " + fileName), '2');
		}

		public void renameRemoteFile(string fromName, string toName)
		{
			expect(sendCommand("RNFR " + fromName), '3');
			expect(sendCommand("RNTO " + toName), '2');
		}

		/// <summary>
		/// mode is the digits of the new mode, for example "644".
		/// </summary>
		public void changePermissions(string mode, string fileName)
		{
			expect(sendCommand("SITE CHMOD " + mode + " " + fileName), '2');
		}

		/// <summary>
		/// Stores the local file in the current remote folder under its own name.
		/// </summary>
		public void upload(string localPath)
		{
			string fileName  = localPath.Substring(localPath.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
			FileStream input = new FileStream(localPath, FileMode.Open, FileAccess.Read);
			try
			{
				TcpClient data = openDataConnection();
				try
				{
					expect(sendCommand("STOR " + fileName), '1');
					copyBlocks(input, data.GetStream());
				}
				finally
				{
					data.Close();
				}
			}
			finally
			{
				input.Close();
			}
			expect(readReply(), '2');
		}

		/// <summary>
		/// Retrieves the remote file of the current folder into the local file.
		/// </summary>
		public void download(string remoteName, string localPath)
		{
			TcpClient data = openDataConnection();
			try
			{
				expect(sendCommand("RETR " + remoteName), '1');
				FileStream output = new FileStream(localPath, FileMode.Create, FileAccess.Write);
				try
				{
					copyBlocks(data.GetStream(), output);
				}
				finally
				{
					output.Close();
				}
			}
			finally
			{
				data.Close();
			}
			expect(readReply(), '2');
		}
		#endregion

		#region Helper Methods
		private string sendCommand(string command)
		{
			byte[] line = Encoding.UTF8.GetBytes(command + "\r\n");
			mControlStream.Write(line, 0, line.Length);
			return readReply();
		}

		/// <summary>
		/// Reads one reply and returns its last line. A reply of several lines starts "123-" and
		/// ends with the line that starts "123 ".
		/// </summary>
		private string readReply()
		{
			string line = readLine();
			if(line.Length > 3 && line[3] == '-')
			{
				string last = line.Substring(0, 3) + " ";
				while(!line.StartsWith(last))
				{
					line = readLine();
				}
			}
			return line;
		}

		private string readLine()
		{
			string line = mReader.ReadLine();
			if(line == null)
			{
				throw new IOException("Connection closed by the server.");
			}
			frmMain.setStatus(line);
			return line;
		}

		/// <summary>
		/// Returns the reply when its first digit is success, else throws with the reply.
		/// </summary>
		private string expect(string reply, char success)
		{
			if(reply == "" || reply[0] != success)
			{
				throw new Exception(reply);
			}
			return reply;
		}

		/// <summary>
		/// Enters passive mode and connects to the address of the reply
		/// "227 Entering passive mode (h1,h2,h3,h4,p1,p2).".
		/// </summary>
		private TcpClient openDataConnection()
		{
			string reply   = expect(sendCommand("PASV"), '2');
			int start      = reply.IndexOf('(') + 1;
			string[] parts = reply.Substring(start, reply.IndexOf(')') - start).Split(',');
			string host    = parts[0] + "." + parts[1] + "." + parts[2] + "." + parts[3];
			return new TcpClient(host, int.Parse(parts[4]) * 256 + int.Parse(parts[5]));
		}

		private void copyBlocks(Stream source, Stream target)
		{
			byte[] block = new byte[cmBlockSize];
			long total   = 0;
			int read;
			while((read = source.Read(block, 0, cmBlockSize)) > 0)
			{
				target.Write(block, 0, read);
				total += read;
				frmMain.setProgress((int)(total / cmBlockSize));
			}
		}
		#endregion
	}
}
