/*
 * Manages a seller's Taobao or Tmall shop through its web pages, using the shared PageFetcher in
 * client for every request. List methods scrape items into ShopItem objects with regular
 * expressions, from page HTML or from JSON embedded in the page. Action methods build a form body
 * from a fixed template, add the selected items' b values and post it with GetHtml to take items
 * off shelf, put them on shelf, relist or delete them. Most actions need the _tb_token_ form
 * token; the Default and ByFlag wrappers get it through FetchSellToken(5) before calling the
 * method that posts. isTmall picks the host for methods that take no tmall argument, and client
 * must be assigned before any call.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace Taobao.Seller
{
	internal class SellerBot
	{
		/// <summary>
		/// Chooses between the Tmall and Taobao hosts for methods without their own tmall
		/// parameter; every constructor sets it, false unless passed in.
		/// </summary>
		private bool isTmall;

		/// <summary>
		/// Every request goes through this fetcher. The constructors that take no fetcher leave it
		/// null, so any request method throws a NullReferenceException until it is assigned.
		/// </summary>
		public PageFetcher client;

		public SellerBot()
		{
			this.isTmall = false;
		}

		public SellerBot(PageFetcher fetcher)
		{
			this.client = fetcher;
			this.isTmall = false;
		}

		public SellerBot(bool tmall)
		{
			this.isTmall = tmall;
		}

		public SellerBot(PageFetcher fetcher, bool tmall)
		{
			this.client = fetcher;
			this.isTmall = tmall;
		}

		public ArrayList GetShopCategories()
		{
			string url = "http://sell.taobao.com/auction/goods/get_shop_category.htm";
			this.client.SetCharset("gb2312");
			// All line breaks, tabs and spaces are removed before matching, including those inside
			// category names, so the pattern needs no whitespace handling. Each match supplies a
			// text group and a value group; the value is either a bare run of digits and commas or
			// a quoted string.
			ArrayList categoryMatches = ParseContext.GetHandleGroupResult(this.client.GetPageText(url).Replace("\r\n", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(" ", ""), "\"text\":.{0,1}\"(?<text>.*?)\".+?\"value\":(?<value>([\\d,]+|\".*?\"))");
			ArrayList arrayList = new ArrayList();
			string childIds = "";
			for (int i = 0; i < categoryMatches.Count; i++)
			{
				ComboxItem item = new ComboxItem
				{
					Text = ((GroupCollection)categoryMatches[i])["text"].ToString(),
					Value = ((GroupCollection)categoryMatches[i])["value"].ToString()
				};
				// A quoted value marks a parent category, and its unquoted value is kept in childIds.
				// Later numeric values that are one of the ids in childIds are shown as children with a
				// "----" prefix.
				if (item.Value.IndexOf("\"") != -1)
				{
					item.Value = item.Value.Replace("\"", "");
					childIds = item.Value;
				}
				else if (childIds != null && childIds != "" && ("," + childIds + ",").IndexOf("," + item.Value + ",") != -1)
				{
					item.Text = "----" + item.Text;
				}
				arrayList.Add(item);
			}
			return arrayList;
		}

		public void TakeOffShelfItemsDefault(ArrayList items)
		{
			this.TakeOffShelfItemsByFlag(items, this.isTmall);
		}

		public string FetchSellToken(int attempts)
		{
			// Runs at most attempts times; zero or a negative count makes no request and returns
			// "".
			for (int i = 1; i <= attempts; i++)
			{
				try
				{
					string html;
					if (this.isTmall)
					{
						// The Ticks value makes each request URL different from the previous
						// attempt's.
						html = this.client.GetPageText("http://sell.tmall.com/auction/goods/goods_on_sale.htm?r=" + DateTime.Now.Ticks.ToString());
					}
					else
					{
						html = this.client.GetPageText("http://sell.taobao.com/auction/goods/goods_on_sale.htm?r=" + DateTime.Now.Ticks.ToString());
					}
					string token = ParseContext.GetHandleGroupResultValue(html, "<input name='_tb_token_' type='hidden' value='(?<1>.+?)'");
					if (token != null && token != "")
					{
						return token;
					}
					// If the page carries the security-control login notice, further tries will
					// not produce a token, so the loop stops at once with "".
					if (html.IndexOf("您需要安装安全控件，才可使用安全登录") != -1)
					{
						return "";
					}
					// Joining the current thread to itself only waits out the timeout, so this
					// acts as a 500 ms pause before the next attempt.
					Thread.CurrentThread.Join(500);
				}
				catch (Exception ex)
				{
					// A failed request or parse is logged and followed by a longer 10 s pause; the
					// loop then goes on, and "" comes back only after the last attempt fails.
					Logger.WriteErrLog(ex.ToString());
					Thread.CurrentThread.Join(10000);
				}
			}
			return "";
		}

		public void OffShelfItemDefault(string itemIds)
		{
			this.OffShelfItemByFlag(itemIds, this.isTmall);
		}

		public void TakeOffShelfItemsByFlag(ArrayList items, bool tmall)
		{
			// The token is fetched here even if FetchSellToken returns "", and the post is sent
			// with that empty token.
			this.TakeOffShelfItems(items, tmall, this.GetSellTokenDefault());
		}

		public void OffShelfItemByFlag(string itemIds, bool tmall)
		{
			this.OffShelfItems(itemIds, tmall, this.GetSellTokenDefault());
		}

		public ArrayList ListCategoryProducts(string categoryId, int pageNum)
		{
			string url;
			// Empty, null and "0" all mean the whole shop.
			if (categoryId != "" && categoryId != null && categoryId != "0")
			{
				// pageNum is inserted as its decimal text; the rnd parameter keeps each URL
				// distinct.
				url = "http://store.taobao.com/shop/shop_category_product_list_new.htm?type=1&page=" + pageNum + "&_input_charset=utf-8&cat=" + categoryId + "&title=&j=1&rnd=" + DateTime.Now.Ticks.ToString();
			}
			else
			{
				url = "http://store.taobao.com/shop/shop_category_product_list_new.htm?type=1&page=" + pageNum + "&_input_charset=utf-8&cat=0&title=&j=1&rnd=" + DateTime.Now.Ticks.ToString();
			}
			url = url.Replace("[PageNum]", pageNum.ToString()).Replace("[CategoryID]", categoryId);
			ArrayList arrayList = new ArrayList();
			string regularExpression = "<td class=.td.3.>(?<ItemContext>.+?)</td>";
			// Each product cell matched here becomes one ShopItem. The href pattern is run three
			// times on the same cell, once each for a, b and c, with b and c derived from the link
			// through ItemUrlParser.
			ArrayList itemMatches = ParseContext.GetHandleGroupResult(this.client.GetPageText(url), regularExpression);
			for (int i = 0; i < itemMatches.Count; i++)
			{
				string itemHtml = ((GroupCollection)itemMatches[i])["ItemContext"].ToString();
				ShopItem item = new ShopItem
				{
					a = ParseContext.GetHandleGroupResultValue(itemHtml, "href=.(?<Url>.+?)\""),
					b = new ItemUrlParser().GetItemId(ParseContext.GetHandleGroupResultValue(itemHtml, "href=.(?<Url>.+?)\"")),
					c = new ItemUrlParser().GetDatabaseTag(ParseContext.GetHandleGroupResultValue(itemHtml, "href=.(?<Url>.+?)\""))
				};
				arrayList.Add(item);
			}
			return arrayList;
		}

		public void DeleteOnSaleItem(string itemIds, string token)
		{
			string url;
			if (this.isTmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_on_sale.htm";
			}
			else
			{
				url = "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
			}
			// itemIds goes in unchanged as a single selectedIds value, so it must already be in
			// the form the page accepts. Only isTmall, not an argument, picks the host.
			string postData = "0=0&_tb_token_=" + token + "&banner=&page=1&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&event_submit_do_delete_goods_on_sale=1&selectedIds=" + itemIds;
			this.client.GetHtml(url, postData);
		}

		public void TakeOffShelfItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_on_sale.htm";
			}
			else
			{
				url = "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
			}
			string postData = "0=0&_tb_token_=" + token + "&banner=&page=1&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&event_submit_do_off_shelf=1&operate=&pageNO=&recommend=&title=";
			// Each item adds its own selectedIds parameter with its b value, so two items give
			// "&selectedIds=x&selectedIds=y". An empty list posts the action with no selectedIds
			// at all.
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				postData = postData + "&selectedIds=" + shopItem.b;
			}
			this.client.GetHtml(url, postData);
		}

		public ArrayList ListInStockItems(int pageNum, string banner, string title)
		{
			ArrayList arrayList = new ArrayList();
			// Always the Taobao host, whatever isTmall holds.
			string url = "http://sell.taobao.com/auction/goods/goods_in_stock.htm";
			string regularExpression = "<INPUT NAME=.selectedIds(?<ItemContext>.+?编辑宝贝.+?)</tr>";
			string postData = "banner=[Banner]&page=[PageNum]&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&x_id=1146a7243c43f57ed1dc8fc1862376824&isarchive=false&action=ViewPersonalSaleItemAction&recently=true&title=[Title]&operate=&pageNO=";
			// The title is encoded through HtmlPage.GetFormatCodeText before it replaces its
			// placeholder; banner is inserted as given, without encoding.
			postData = postData.Replace("[PageNum]", pageNum.ToString()).Replace("[Banner]", banner).Replace("[Title]", HtmlPage.GetFormatCodeText(title, 54936));
			string html = this.client.GetHtml(url, postData);
			// Only rows whose selectedIds input is followed by the edit-item link text are
			// matched, and each match runs to the end of its table row.
			ArrayList itemMatches = ParseContext.GetHandleGroupResult(html, regularExpression);
			for (int i = 0; i < itemMatches.Count; i++)
			{
				string itemHtml = ((GroupCollection)itemMatches[i])["ItemContext"].ToString();
				ShopItem item = new ShopItem
				{
					a = ParseContext.GetHandleGroupResultValue(itemHtml, "<A HREF=.(?<Url>[^<>]+?). .{1,50}编辑宝贝"),
					b = new ItemUrlParser().GetItemId(ParseContext.GetHandleGroupResultValue(itemHtml, "<A HREF=.(?<Url>[^<>]+?). .{1,50}编辑宝贝")),
					c = new ItemUrlParser().GetDatabaseTag(ParseContext.GetHandleGroupResultValue(itemHtml, "<A HREF=.(?<Url>[^<>]+?). .{1,50}编辑宝贝")),
					d = HttpUtility.HtmlDecode(ParseContext.GetHandleGroupResultValue(itemHtml, "title=.(?<Title>.+?).>")),
					e = ParseContext.GetHandleGroupResultValue(itemHtml, "<td>(?<Price>[^<>]{1,10})元"),
					f = ParseContext.GetHandleGroupResultValue(itemHtml, "value=.(?<Quantity>.{1,8}). size=.4. maxlength=.6.")
				};
				arrayList.Add(item);
			}
			return arrayList;
		}

		public void OffShelfItems(string itemIds, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_on_sale.htm";
			}
			else
			{
				url = "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
			}
			// The page is requested once before the post; its response is not used.
			this.client.GetPageText(url);
			string postData = "0=0&_tb_token_=" + token + "&banner=&page=1&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&event_submit_do_off_shelf=1&operate=&pageNO=&recommend=&title=&selectedIds=" + itemIds;
			this.client.GetHtml(url, postData);
		}

		public ArrayList ListAuctionItems(int pageNum, string keyword, string outerId, string shopCategoryId, string status, int startNum, int endNum, string token, out string totalRecord)
		{
			totalRecord = "";
			string url;
			if (this.isTmall)
			{
				url = "http://sell.tmall.com/auction/commodity/auction_list.htm?type=1";
			}
			else
			{
				url = "http://sell.taobao.com/auction/commodity/auction_list.htm?type=1";
			}
			string postData = "0=0&_tb_token_=" + token + "&orderField=publishTime&status=" + status + "&orderType=desc&oldPage=0&type=1&isFirstLogin=false&shopCatName=&searchKeyword=" + HtmlPage.GetFormatCodeText(keyword, 54936) + "&outID=" + HtmlPage.GetFormatCodeText(outerId, 54936) + "&category=&scatid=" + shopCategoryId;
			// A negative startNum or endNum sends that field empty instead of a number.
			if (startNum >= 0)
			{
				postData = postData + "&startNum=" + startNum.ToString();
			}
			else
			{
				postData += "&startNum=";
			}
			if (endNum >= 0)
			{
				postData = postData + "&endNum=" + endNum.ToString();
			}
			else
			{
				postData += "&endNum=";
			}
			postData = postData + "&startPrice=&endPrice=&page=" + pageNum.ToString();
			string html = this.client.GetHtml(url, postData);
			totalRecord = ParseContext.GetHandleGroupResultValue(html, ",\"totalRecord\":\"(?<1>.+?)\"");
			// No items are parsed when the total is empty or "0"; totalRecord still goes back to
			// the caller.
			if (totalRecord == "" || totalRecord == "0")
			{
				return new ArrayList();
			}
			ArrayList arrayList = new ArrayList();
			// itemsJson runs from the "items": key to the closing script tag. firstKey is the name
			// of the first key in the first item object, and each later occurrence of that quoted
			// key marks the start of the next item.
			string itemsJson = ParseContext.GetHandleGroupResultValue(html, "(?<1>\"items\":.+?)</script>");
			string firstKey = ParseContext.GetHandleGroupResultValue(itemsJson, "\"items\": \\[\\{\"(?<1>.+?)\"");
			int length = itemsJson.Length;
			int keyIndex = 0;
			// i starts at firstKey.Length + 10, inside the first quoted key: with key "id" the
			// text begins "items": [{"id" with that key at offsets 11–14, so the search starts at
			// 12 and skips it. After each find, i moves past the closing quote of that occurrence.
			for (int i = firstKey.Length + 10; i < length; i = (keyIndex != -1) ? (keyIndex + firstKey.Length + 2) : length)
			{
				string chunk = "";
				// Each chunk holds the text between two occurrences of the key, that is, one item.
				// After the last occurrence, the chunk runs to the character before the end.
				keyIndex = itemsJson.IndexOf("\"" + firstKey + "\"", i);
				if (keyIndex != -1)
				{
					if (keyIndex - i > 0)
					{
						chunk = itemsJson.Substring(i, keyIndex - i);
					}
				}
				else if (length - 1 - i > 0)
				{
					chunk = itemsJson.Substring(i, length - 1 - i);
				}
				// A chunk under 50 characters is too short to be an item, so parsing stops there;
				// this also ends the loop when two occurrences are adjacent.
				if (chunk.Length < 50)
				{
					break;
				}
				ShopItem item = new ShopItem
				{
					b = new ItemUrlParser().GetItemId(ParseContext.GetHandleGroupResultValue(chunk, "\"id\":\"(?<1>.+?)\"")),
					d = HttpUtility.HtmlDecode(ParseContext.GetHandleGroupResultValue(chunk, "\"title\".+?\"content\":\"(?<1>.+?)\"")),
					e = ParseContext.GetHandleGroupResultValue(chunk, "\"price\".+?value\":\"(?<1>.+?)\""),
					f = ParseContext.GetHandleGroupResultValue(chunk, "\"quantity\":.+?\"value\":\"(?<1>.+?)\""),
					g = ParseContext.GetHandleGroupResultValue(chunk, "\"saleQuantity\".+?\"(?<1>.+?)\"")
				};
				arrayList.Add(item);
			}
			return arrayList;
		}

		public string GetSellTokenDefault()
		{
			// Always allows five attempts, each with its own pauses.
			return this.FetchSellToken(5);
		}

		public void DeleteOnSaleItemsDefault(ArrayList items)
		{
			this.DeleteOnSaleItemsByFlag(items, this.isTmall);
		}

		public void DeleteOnSaleItemDefault(string itemIds)
		{
			this.DeleteOnSaleItem(itemIds, this.GetSellTokenDefault());
		}

		public void DeleteOnSaleItemsByFlag(ArrayList items, bool tmall)
		{
			this.DeleteOnSaleItems(items, tmall, this.GetSellTokenDefault());
		}

		public void PutOnShelfItem(string itemIds, bool tmall)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_on_sale.htm";
			}
			else
			{
				url = "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
			}
			// Here the token is read straight from the fetched page, with no retry and no check
			// for an empty value. The tmall argument, not isTmall, picks the host.
			string html = this.client.GetPageText(url);
			string postData = "0=0&_tb_token_=" + ParseContext.GetHandleGroupResultValue(html, "name='_tb_token_' type='hidden' value='(?<1>.+?)'") + "&banner=&page=1&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&event_submit_do_up_shelf=1&operate=&pageNO=&recommend=&title=&selectedIds=" + itemIds;
			this.client.GetHtml(url, postData);
		}

		public void OffShelfAuctionItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/commodity/auction_list.htm?type=1";
			}
			else
			{
				url = "http://sell.taobao.com/auction/commodity/auction_list.htm?type=1";
			}
			string postData = "0=0&_tb_token_=" + token + "&orderField=publishTime&status=onSale&orderType=desc&oldPage=0&type=1&isFirstLogin=false&shopCatName=&searchKeyword=&outID=&category=&scatid=&startNum=&endNum=&startPrice=&endPrice=&event_submit_do_execute_off_shelf=1&action=goodsmanager%2FGoodsOffShelfAction&name=off&page=1";
			// Ids are joined with commas under a single selectedItemIds parameter: items with b
			// "1" and "2" give "&selectedItemIds=1,2". An empty list sends no selectedItemIds
			// parameter.
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				if (i == 0)
				{
					postData += "&selectedItemIds=";
				}
				else
				{
					postData += ",";
				}
				postData += shopItem.b;
			}
			this.client.GetHtml(url, postData);
		}

		public ArrayList ListOnSaleItems(int pageNum, string title, string recommend)
		{
			ArrayList arrayList = new ArrayList();
			// Always the Taobao host, whatever isTmall holds.
			string url = "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
			string regularExpression = "<input[^<>]+?selectedIds(?<ItemContext>.+?编辑宝贝.+?)</tr>";
			string postData = "banner=&page=[PageNum]&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&recommend=[Recommend]&title=[Title]&operate=&pageNO=";
			// recommend is called through ToString(), so a null recommend throws a
			// NullReferenceException before any request is made.
			postData = postData.Replace("[PageNum]", pageNum.ToString()).Replace("[Recommend]", recommend.ToString()).Replace("[Title]", HtmlPage.GetFormatCodeText(title, 54936));
			string html = this.client.GetHtml(url, postData);
			ArrayList itemMatches = ParseContext.GetHandleGroupResult(html, regularExpression);
			for (int i = 0; i < itemMatches.Count; i++)
			{
				string itemHtml = ((GroupCollection)itemMatches[i])["ItemContext"].ToString();
				ShopItem item = new ShopItem
				{
					a = ParseContext.GetHandleGroupResultValue(itemHtml, "<A HREF=.(?<Url>[^<>]+?). .{1,50}编辑宝贝"),
					b = new ItemUrlParser().GetItemId(ParseContext.GetHandleGroupResultValue(itemHtml, "<A HREF=.(?<Url>[^<>]+?). .{1,50}编辑宝贝")),
					c = new ItemUrlParser().GetDatabaseTag(ParseContext.GetHandleGroupResultValue(itemHtml, "<A HREF=.(?<Url>[^<>]+?). .{1,50}编辑宝贝")),
					d = HttpUtility.HtmlDecode(ParseContext.GetHandleGroupResultValue(itemHtml, "title=.(?<Title>.+?).>")),
					e = ParseContext.GetHandleGroupResultValue(itemHtml, "</strong></font><br>(?<Price>.{1,10})元"),
					f = ParseContext.GetHandleGroupResultValue(itemHtml, "goods.num[^<>]+?value=.(?<Quantity>.{1,8})\"")
				};
				arrayList.Add(item);
			}
			return arrayList;
		}

		public void RelistItemsDefault(ArrayList items, bool tmall)
		{
			// The tmall flag is passed through, but the token comes from FetchSellToken, which
			// picks its host from isTmall.
			this.RelistItems(items, tmall, this.GetSellTokenDefault());
		}

		public void DeleteAuctionItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/commodity/auction_list.htm?type=1";
			}
			else
			{
				url = "http://sell.taobao.com/auction/commodity/auction_list.htm?type=1";
			}
			// Like OffShelfAuctionItems, this uses the auction list endpoint with comma-joined
			// selectedItemIds; only the event, action and name fields differ.
			string postData = "0=0&_tb_token_=" + token + "&orderField=publishTime&status=onSale&orderType=desc&oldPage=0&type=1&isFirstLogin=false&shopCatName=&searchKeyword=&outID=&category=&scatid=&startNum=&endNum=&startPrice=&endPrice=&event_submit_do_execute_delete=1&action=goodsmanager%2FGoodsDeleteAction&name=delete&page=1";
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				if (i == 0)
				{
					postData += "&selectedItemIds=";
				}
				else
				{
					postData += ",";
				}
				postData += shopItem.b;
			}
			this.client.GetHtml(url, postData);
		}

		public void DeleteInStockItemsDefault(ArrayList items, bool tmall)
		{
			this.DeleteInStockItems(items, tmall, this.GetSellTokenDefault());
		}

		public void DeleteOnSaleItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_on_sale.htm";
			}
			else
			{
				url = "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
			}
			// The same delete event as DeleteOnSaleItem, but with one selectedIds parameter per
			// item instead of a prepared id string.
			string postData = "0=0&_tb_token_=" + token + "&banner=&page=1&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&event_submit_do_delete_goods_on_sale=1";
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				postData = postData + "&selectedIds=" + shopItem.b;
			}
			this.client.GetHtml(url, postData);
		}

		public void RelistItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_in_stock.htm";
			}
			else
			{
				// The Taobao branch posts to an https merchandise list, while the Tmall branch
				// uses the in-stock goods page.
				url = "https://sell.taobao.com/auction/merchandise/auction_list.htm?type=11";
			}
			string postData = "0=0&_tb_token_=" + token + "&pageName=goodsInStock&banner=0&page=1&orderField=1&orderBy=0&otherOrderBy=0&otherOrderBy2=0&singleId=&singleIdNum=&singleIdMinNum=&x_id=1979de617b5ee1606b96f5ccddf3e6068&isarchive=false&action=ViewPersonalSaleItemAction&distributionIds=&lastStartRow=%24q.lastStartRow&lastStopRow=%24q.lastStopRow&lastPageSize=0&shopCatName=%C8%AB%B2%BF%B7%D6%C0%E0&title=%D5%FD%B0%E6%C2%FA%B0%FC%D3%CA%D6%D0%B9%FA%CE%B4%BD%E2%D6%AE%C3%D5&searchPriceFrom=&searchPriceTo=&state=0&outerId=&searchNumFrom=&searchNumTo=&topCategory=&scatid=&operate=&operate=&event_submit_do_delete=&event_submit_do_up_shelf=1&pageNO=";
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				// Each item adds its selectedIds and per-item fields, with f sent as goods_num.
				// Replace then fills [ProductID] with b; earlier items' placeholders are already
				// filled, so only the new ones change.
				postData = (postData + "&selectedIds=[ProductID]&stuff_status%3A[ProductID]=5&autoEnd%3A[ProductID]=true&prepayCat%3A[ProductID]=true&goods_num%3A[ProductID]=" + shopItem.f).Replace("[ProductID]", shopItem.b);
			}
			// Referer is set to the same URL that is posted to, and it must be set before GetHtml runs.
			if (tmall)
			{
				this.client.Referer = "http://sell.tmall.com/auction/goods/goods_in_stock.htm";
			}
			else
			{
				this.client.Referer = "https://sell.taobao.com/auction/merchandise/auction_list.htm?type=11";
			}
			this.client.GetHtml(url, postData);
		}

		public void UpShelfAuctionItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/commodity/auction_list.htm?type=1";
			}
			else
			{
				url = "http://sell.taobao.com/auction/commodity/auction_list.htm?type=1";
			}
			// status=myOff selects the off-shelf list; the selected ids are comma-joined as in
			// OffShelfAuctionItems.
			string postData = "0=0&_tb_token_=" + token + "&orderField=publishTime&status=myOff&orderType=desc&oldPage=0&type=1&isFirstLogin=false&shopCatName=&searchKeyword=&outID=&category=&scatid=&startNum=&endNum=&startPrice=&endPrice=&event_submit_do_execute_up_shelf=1&action=goodsmanager%2FGoodsUpShelfAction&name=up&page=1";
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				if (i == 0)
				{
					postData += "&selectedItemIds=";
				}
				else
				{
					postData += ",";
				}
				postData += shopItem.b;
			}
			// Unlike RelistItems, the Referer here is the in-stock goods page, not the URL being
			// posted to.
			if (tmall)
			{
				this.client.Referer = "http://sell.tmall.com/auction/goods/goods_in_stock.htm";
			}
			else
			{
				this.client.Referer = "http://sell.taobao.com/auction/goods/goods_in_stock.htm";
			}
			this.client.GetHtml(url, postData);
		}

		public void DeleteInStockItems(ArrayList items, bool tmall, string token)
		{
			string url;
			if (tmall)
			{
				url = "http://sell.tmall.com/auction/goods/goods_in_stock.htm";
			}
			else
			{
				url = "http://sell.taobao.com/auction/goods/goods_in_stock.htm";
			}
			// The in-stock page is posted the same delete event name as the on-sale page, with one
			// selectedIds parameter per item's b value.
			string postData = "0=0&_tb_token_=" + token + "&banner=&page=1&orderField=0&orderBy=1&singleId=&singleIdNum=&singleIdMinNum=&action=ViewPersonalSaleItemAction&event_submit_do_delete_goods_on_sale=1";
			for (int i = 0; i < items.Count; i++)
			{
				ShopItem shopItem = (ShopItem)items[i];
				postData = postData + "&selectedIds=" + shopItem.b;
			}
			this.client.GetHtml(url, postData);
		}
	}
}
