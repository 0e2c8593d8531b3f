/*
 * Holds one entry from a server file listing as plain public fields, with no parsing logic of its
 * own.
 */
namespace BeldaNex
{
	public class clsServerListParse
	{
		public clsServerListParse()
		{
		}


		public bool isDirectory;
		public string fileName;
		public int size;
		public string type;
		public string date;
		public string permission;
		public string owner;
		public string group;
	}
}
