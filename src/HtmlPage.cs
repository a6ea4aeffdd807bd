/*
 * URL-encodes text with the code page given by number, so the escaped bytes depend on that
 * encoding.
 */
namespace Taobao.Seller
{
	using System.Text;
	using System.Web;

	internal class HtmlPage
	{
		public static string GetFormatCodeText(string text, int codePage)
		{
			return HttpUtility.UrlEncode(text, Encoding.GetEncoding(codePage));
		}
	}
}
