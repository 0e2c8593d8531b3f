namespace BeldaNex
{
	/// <summary>
	/// A saved host: one line of RemoteHosts.rhf, the fields joined by commas in the order
	/// host, port, user name, password. The password comes last and may itself hold commas.
	/// </summary>
	public class clsFtpHost
	{
		public string remoteHost = "";
		public int port = 21;
		public string username = "";
		public string password = "";

		/// <summary>
		/// Returns the host as one line.
		/// </summary>
		public string Serialize()
		{
			return remoteHost + "," + port.ToString() + "," + username + "," + password;
		}

		/// <summary>
		/// Reads back a line written by Serialize.
		/// </summary>
		public void Deserialize(string line)
		{
			string[] fields = line.Split(new char[] {','}, 4);
			remoteHost      = fields[0];
			port            = int.Parse(fields[1]);
			username        = fields[2];
			password        = fields[3];
		}
	}
}
