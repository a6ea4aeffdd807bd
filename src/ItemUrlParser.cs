/*
 * Extracts a category id, an item id and a database tag from URLs by testing marker substrings in
 * a fixed order, then applying a ParseContext regex or taking the text after the last dash.
 */
namespace Taobao.Seller
{
	using System;

	public class ItemUrlParser
	{
		public ItemUrlParser() { }

		public string GetCategoryId(string url)
		{
			// Both query patterns need a trailing '&', so a parameter that ends the URL does not
			// match them.
			if (url.IndexOf("catId") != -1)
			{
				return ParseContext.GetHandleGroupResultValue(url, "catId=(?<catId>.+?)&");
			}
			if (url.IndexOf("scid") != -1)
			{
				return ParseContext.GetHandleGroupResultValue(url, "scid=(?<scid>.+?)&");
			}
			if (url.IndexOf("wui_page-cat") != -1)
			{
				return ParseContext.GetHandleGroupResultValue(url, "wui.page.cat..{9}(?<scid>.{8})");
			}
			return ParseContext.GetHandleGroupResultValue(url, "show.list.cat..{9}(?<scid>.{8})");
		}

		public string GetItemId(string url)
		{
			if (url.IndexOf("item_detail.jhtml") != -1)
			{
				return ParseContext.GetHandleGroupResultValue(url, "item.id=(?<itemid>.+?)&");
			}
			if (url.IndexOf("edit.htm") != -1)
			{
				return ParseContext.GetHandleGroupResultValue(url, "id=(?<itemid>.+?)&");
			}
			// Example: item-1-12345.htm gives 12345; with no dash, LastIndexOf is -1 and the whole
			// URL is kept before the extensions are stripped.
			int dashIndex = url.LastIndexOf("-");
			return url.Substring(dashIndex + 1, url.Length - (dashIndex + 1)).Replace(".htm", "").Replace(".php", "").Replace(".jhtml", "");
		}

		public string GetDatabaseTag(string url)
		{
			if (url.IndexOf("db1") > 0)
			{
				return "0db1";
			}
			if (url.IndexOf("-1-") > 0)
			{
				return "0db1";
			}
			return "0db2";
		}
	}
}
