/*
 * Returns a file name's extension, dot included, through Path.GetExtension.
 */
namespace Taobao.Seller
{
	using System.IO;

	internal class FileSystemHelper
	{
		public string GetExtension(string fileName)
		{
			return Path.GetExtension(fileName);
		}
	}
}
