/*
 * Base for seller-page operations: derived classes implement listing, shelving, deleting and
 * editing goods over the shared HttpHelper fetcher, each reporting problems through an out error
 * string.
 */
namespace Taobao.Seller
{
	using System.Collections;

	/// <summary>
	/// The seller pages' forms, posted through HttpHelper: either a fetcher that is already signed
	/// in, or the cookie text ("k=v; k2=v2") of a signed-in browser session.
	/// </summary>
	public abstract class TaobaoSellerBase
	{
		protected PageFetcher HttpHelper;

		protected TaobaoSellerBase(PageFetcher fetcher, bool flag)
		{
			this.HttpHelper = fetcher;
		}

		/// <summary>
		/// The cookie text is parsed into a new fetcher set to gb2312, with each cookie added for
		/// both seller hosts.
		/// </summary>
		protected TaobaoSellerBase(string source, bool flag)
		{
			this.HttpHelper = new PageFetcher();
			this.HttpHelper.SetCharset("gb2312");
			this.HttpHelper.CookieHeader = source;
			this.HttpHelper.ParseCookieHeader();
		}

		protected string EncodeQueryValue(string value)
		{
			// Query values are URL-encoded with code page 54936.
			return HtmlPage.GetFormatCodeText(value, 54936);
		}

		protected void ReadPageError(string html, ref string error)
		{
			// When the page contains the fixed marker text, error is set to a fixed message;
			// otherwise error is left as it was.
			if (html.IndexOf("安全控件登录") != -1)
			{
				error = "店铺需要重新登录";
			}
		}

		public abstract bool DeleteSelectedGoods(ArrayList goods, string token, out string error);

		public abstract ArrayList QueryOnSaleGoods(GoodsQuery query, string token, out string totalCount, out string error);

		public abstract bool UpdateItemPrice(string itemId, string oldText, string newPrice, string token, out string error);

		public abstract bool TakeGoodsOffShelf(ArrayList goods, string token, out string error);

		public abstract ArrayList QueryWarehouseGoods(GoodsQuery query, string token, out string totalCount, out string error);

		public abstract bool UpdateItemQuantity(string itemId, string oldText, string newQuantity, string token, out string error);

		public abstract bool PutGoodsOnShelf(ArrayList goods, string token, out string error);
	}
}
