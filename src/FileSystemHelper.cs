namespace Taobao.Seller
{
	using System.IO;

	internal class FileSystemHelper
	{
		public string e(string fileName)
		{
			return Path.GetExtension(fileName);
		}
	}
}
