/*
 * Scrapes a public item page for its description and for its seller's nickname. For a description
 * it fetches the item page, tries a series of patterns in turn to find the address of the
 * description script, cleans that address, then fetches it up to five times and takes the quoted
 * desc value out of it. Each fetch uses a new PageFetcher set to gb2312, so no cookies carry over
 * between calls.
 */
namespace Taobao.Seller
{
	using System;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Web;

	internal class ItemDescriptionFetcher
	{
		public ItemDescriptionFetcher() { }

		public string GetItemDescription(string itemId)
		{
			string url = "http://item.taobao.com/item.htm?id=" + itemId;
			PageFetcher fetcher = new PageFetcher();
			fetcher.SetCharset("gb2312");
			string page = fetcher.GetPageText(url);
			// Patterns are tried in order and the first non-empty match wins; the later ones are
			// looser address shapes searched anywhere in the page.
			string remarkUrl = ParseContext.GetHandleGroupResultValue(page, "apiItemDesc\".\"(?<RemarkUrl>.+?)\"");
			if (remarkUrl == "")
			{
				remarkUrl = ParseContext.GetHandleGroupResultValue(page, "\"ItemDesc\":\"(?<RemarkUrl>.+?)\"");
			}
			if (remarkUrl == "")
			{
				remarkUrl = ParseContext.GetHandleGroupResultValue(page, "s.src = '(?<RemarkUrl>.+?)'");
			}
			if (remarkUrl == "")
			{
				remarkUrl = ParseContext.GetHandleGroupResultValue(page, "(?<RemarkUrl>http...dsc.{1,5}.taobao.com.+?)'");
			}
			if (remarkUrl == "")
			{
				remarkUrl = ParseContext.GetHandleGroupResultValue(page, "(?<RemarkUrl>http...dsc.taobaocdn.com.+?)'");
			}
			if (remarkUrl != "")
			{
				remarkUrl = remarkUrl.Replace("\\", "");
				int quoteIndex = remarkUrl.IndexOf("\"");
				if (quoteIndex != -1)
				{
					remarkUrl = remarkUrl.Substring(0, quoteIndex);
				}
			}
			if (remarkUrl != "")
			{
				for (int attempt = 1; attempt <= 5; attempt++)
				{
					try
					{
						fetcher = new PageFetcher();
						fetcher.SetCharset("gb2312");
						if (attempt >= 3)
						{
							fetcher.SetProxyAddress("");
						}
						// The desc pattern is greedy, so it runs to the last "; on the line, minus
						// the quote characters on each side.
						string remark = ParseContext.GetHandleGroupResultValue(fetcher.GetPageText(remarkUrl), "var desc=.(?<Remark>.+).;");
						if (remark != "")
						{
							// Escaped line breaks, runs of 1 to 20 backslashes, and bare CR, LF
							// and tab characters are stripped before the text is trimmed.
							remark = Regex.Replace(remark.Replace("\\\r\n", ""), "\\\\{1,20}", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
						}
						if (remark != "")
						{
							return remark;
						}
						// Joining the current thread for 500 ms works as a pause before the next
						// attempt; thrown errors are logged and retried the same way, and after
						// five empty or failed attempts the method returns "".
						Thread.CurrentThread.Join(500);
					}
					catch (Exception ex)
					{
						Logger.WriteErrLog(ex.ToString());
						Thread.CurrentThread.Join(500);
					}
				}
			}
			return "";
		}

		public string GetSellerNick(string itemId, bool isTmall)
		{
			string page;
			return GetSellerNickAndPage(itemId, isTmall, out page);
		}

		/// <summary>
		/// The two sites differ in host and in the nickname pattern; the generic sellerNickName
		/// pattern is a fallback for both and is URL-decoded only when it contains a '%'.
		/// </summary>
		public string GetSellerNickAndPage(string itemId, bool isTmall, out string page)
		{
			page = "";
			string url;
			if (isTmall)
			{
				url = "http://item.tmall.com/item.htm?id=" + itemId;
			}
			else
			{
				url = "http://item.taobao.com/item.htm?id=" + itemId;
			}
			PageFetcher fetcher = new PageFetcher();
			fetcher.SetCharset("gb2312");
			page = fetcher.GetPageText(url);
			string nick = "";
			if (isTmall)
			{
				nick = ParseContext.GetHandleGroupResultValue(page, "seller_nickname\" value=\"(?<1>.+?)\"");
			}
			else
			{
				nick = ParseContext.GetHandleGroupResultValue(page, "sellerNick:\"(?<1>.+?)\"");
			}
			if (nick == "")
			{
				nick = ParseContext.GetHandleGroupResultValue(page, "\"sellerNickName\":\"(?<1>.+?)\"");
				if (nick != "" && nick.IndexOf("%") != -1)
				{
					nick = HttpUtility.UrlDecode(nick);
				}
			}
			return nick;
		}
	}
}
