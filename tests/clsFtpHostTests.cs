/*
 * Checks that a saved host survives Serialize and Deserialize, with the password taken as the last
 * field.
 */
using Xunit;

namespace BeldaNex.Tests
{
	public class clsFtpHostTests
	{
		[Fact]
		public void ALineReadsBackTheSameHost()
		{
			clsFtpHost saved = new clsFtpHost();
			saved.remoteHost = "127.0.0.1";
			saved.port = 2121;
			saved.username = "user";
			// The comma and space check that the four-way split keeps the whole password.
			saved.password = "p,a ss";
			string line = saved.Serialize();
			Assert.DoesNotContain("\n", line);

			clsFtpHost read = new clsFtpHost();
			read.Deserialize(line);
			Assert.Equal(new object[] { "127.0.0.1", 2121, "user", "p,a ss" }, new object[] { read.remoteHost, read.port, read.username, read.password });
		}
	}
}
