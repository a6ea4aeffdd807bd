/*
 * Runs a seller's goods list through HTTP form posts: it queries the on-sale and warehouse
 * listings, deletes selected goods or moves them off or onto the shelf, and edits one item's price
 * or quantity. Each method builds a form body around the caller's token and sends it with
 * HttpHelper.GetHtml. Where a method reads the reply, it pulls values out with ParseContext
 * regular expressions. The two query methods turn each matched table row into a GoodsItem. The a
 * and d values they fill are the ones the bulk delete and shelf methods post back as selectedIds
 * and goods_num.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;
using System.Collections;

namespace Taobao.Seller
{
    /// <summary>
    /// Every override first sets its out error to an empty string, so a caller sees a defined value
    /// even when nothing goes wrong.
    /// </summary>
    public class TaobaoGoodsManager : TaobaoSellerBase
    {
        /// <summary>
        /// Both constructors pass their arguments unchanged to TaobaoSellerBase; one takes a
        /// PageFetcher and the other a string.
        /// </summary>
        public TaobaoGoodsManager(PageFetcher fetcher, bool flag)
            : base(fetcher, flag)
        {
        }

        public TaobaoGoodsManager(string source, bool flag)
            : base(source, flag)
        {
        }

        /// <summary>
        /// Sends one post with event_submit_do_delete=1 that lists every item in goods, so all
        /// selected goods go in a single request; an empty list still sends the form, only without
        /// any selectedIds.
        /// </summary>
        public override bool DeleteSelectedGoods(ArrayList goods, string token, out string error)
        {
            error = "";

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.htm?type=11";
            string postData = "0=0&_tb_token_=" + token + "&pageName=goodsOnSale&banner=&page=1&setVal=1&orderField=1&orderBy=0&singleId=&singleIdNum=&singleIdMinNum=&distributionIds=&action=goodsmanager%2FGoodsManageAction&event_submit_do_recommend=&event_submit_do_delete=1&event_submit_do_off_shelf=&event_submit_do_unrecommend=&event_submit_do_set_lighting_auction=&shopCatName=&searchKeyword=&startPrice=&endPrice=&recommend=&outId=&startNum=&endNum=&category=&scatid=&operate=&pageNO=";

            for (int i = 0; i < goods.Count; i++)
            {
                GoodsItem item = (GoodsItem)goods[i];
                // Each item adds a repeated selectedIds field plus a canoff flag keyed by the same
                // value (%3A is a percent-encoded colon); for a = 123 this appends
                // &selectedIds=123&canoff%3A123=true.
                postData += "&selectedIds=" + item.a + "&canoff%3A" + item.a + "=true";
            }

            HttpHelper.GetHtml(startUrl, postData);

            return true;

        }

        /// <summary>
        /// Posts the filter form for the type=1 listing and parses each matching table row into a
        /// GoodsItem, returned in page order; totalCount and error are filled only in the cases
        /// handled near the end.
        /// </summary>
        public override ArrayList QueryOnSaleGoods(GoodsQuery query, string token, out string totalCount, out string error)
        {

            totalCount = "";
            error = "";

            ArrayList productArray = new ArrayList();

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.htm?type=1";
            string postData = "0=0";

            // f and g are appended as they are, while the other query fields pass through
            // EncodeQueryValue. Only this query sends query.i as banner.
            postData += "&_tb_token_=" + token + "&pageName=goodsOnSale&orderField=4&banner=" + EncodeQueryValue(query.i) + "&orderType=0&singleId=&singleIdNum=&singleIdMinNum=&distributionIds=&action=goodsmanager/GoodsManageAction&event_submit_do_recommend=&event_submit_do_delete=&event_submit_do_off_shelf=&event_submit_do_unrecommend=&event_submit_do_set_lighting_auction=&recommend=&shopCatName=&operate=&pageNO=&searchKeyword=" + EncodeQueryValue(query.b) + "&outId=" + EncodeQueryValue(query.c) + "&category=&scatid=" + EncodeQueryValue(query.h) + "&startNum=" + EncodeQueryValue(query.d) + "&endNum=" + EncodeQueryValue(query.e) + "&startPrice=" + query.f + "&endPrice=" + query.g + "&page=" + query.a;

            string sourceHtml = HttpHelper.GetHtml(startUrl, postData);

            // A row counts only if its text after a tr tag with class goods-sid contains the 复制链接
            // anchor before a closing tr; each match's ItemContext group holds the row body that
            // the field patterns below search.
            ArrayList itemMatches = ParseContext.GetHandleGroupResult(sourceHtml, "<tr class=.goods-sid.*?>(?<ItemContext>.+?复制链接</a>.+?)</tr>");

            for (int i = 0; i < itemMatches.Count; i++)
            {
                string itemHtml = ((GroupCollection)itemMatches[i])["ItemContext"].ToString();

                GoodsItem item = new GoodsItem();

                // The text between selectedIds: and the next double quote becomes a; the delete
                // and shelf methods send this same value back as selectedIds.
                item.a = ParseContext.GetHandleGroupResultValue(itemHtml, "selectedIds:(?<1>.+?)\"");
                item.b = ParseContext.GetHandleGroupResultValue(itemHtml, "title=\"(?<1>.+?)\"");

                // Entities in the title attribute are decoded, so &amp; becomes &; an empty result
                // skips decoding.
                if (item.b != "")
                {
                    item.b = HttpUtility.HtmlDecode(item.b);
                }

                item.c = ParseContext.GetHandleGroupResultValue(itemHtml, "data-price=\"(?<1>.+?)\"");
                item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "data-num=\"(?<1>.+?)\"");

                // Each later pattern runs only while d is still empty, in this order: a non-empty
                // data-num, a possibly empty data-num, the itemnum cell text, then the value
                // attribute after goods_num.
                if (item.d == "")
                {
                    item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "data-num=\"(?<1>.*?)\"");
                }

                if (item.d == "")
                {
                    item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "itemnum\">(?<1>.*?)<");
                }

                if (item.d == "")
                {
                    item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "goods_num.+?value=\"(?<1>.*?)\"");
                }


                // f is the text of the first "<td >" cell that follows the 上架 button value.
                item.f = ParseContext.GetHandleGroupResultValue(itemHtml, "value=\"上架\".+?<td >(?<1>.*?)<");
                // The pattern has fixed width, four characters, dash, two, dash, two, space, two,
                // colon, two, so text of the form YYYY-MM-DD hh:mm right before a closing td is
                // captured.
                item.h = ParseContext.GetHandleGroupResultValue(itemHtml, "(?<1>....\\-..\\-.. ..:..)</td>");

                if (item.h != "")
                {
                    item.h = item.h.Replace("<br />", " ");
                }

                item.e = ParseContext.GetHandleGroupResultValue(itemHtml, "商家编码：(?<1>.*?)<");
                // Items from this listing get j = false, while QueryWarehouseGoods sets true, so
                // each item records which listing produced it.
                item.j = false;

                productArray.Add(item);

            }

            // The total is read from the 共有 … 条记录 text only when query.j is set; otherwise
            // totalCount stays empty.
            if (query.j)
            {
                totalCount = ParseContext.GetHandleGroupResultValue(sourceHtml, "<li>共有(?<1>.+?)条记录");
            }

            // Only a page that yields no rows is handed to ReadPageError. When rows are found, error is
            // always returned empty.
            if (productArray.Count == 0)
            {
                ReadPageError(sourceHtml, ref error);
            }

            return productArray;
        }

        /// <summary>
        /// Posts oldtext, newItemPrice and itemId to the JSON edit endpoint and returns true only
        /// when the reply contains a "currentPrice" key.
        /// </summary>
        public override bool UpdateItemPrice(string itemId, string oldText, string newPrice, string token, out string error)
        {
            error = "";

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.json?_input_charset=utf-8&_output_charset=utf-8&action=goodsmanager/GoodsSkuEditAction&event_submit_do_edit_item=1";
            // The values are appended as given, so the caller must pass them already in form-body
            // form.
            string postData = "0=0&_tb_token_=" + token + "&oldtext=" + oldText + "&newItemPrice=" + newPrice + "&itemId=" + itemId;

            string sourceHtml = HttpHelper.GetHtml(startUrl, postData);

            if (sourceHtml.IndexOf("\"currentPrice\"") != -1)
            {
                return true;
            }
            else if (sourceHtml.IndexOf("安全控件登录") != -1)
            {
                // A reply containing 安全控件登录 is reported with a fixed re-login message instead of
                // any server text.
                error = "店铺需要重新登录";
            }
            else
            {
                // Otherwise the message comes from the "data" field, then from the "error" field,
                // and finally from the whole reply, so the caller gets some text whenever the
                // reply has any.
                error = ParseContext.GetHandleGroupResultValue(sourceHtml, "\"data\" : \"(?<1>.+?)\"");

                if (error == "")
                {
                    error = ParseContext.GetHandleGroupResultValue(sourceHtml, "error\" : \"(?<1>.+?)\"");
                }

                if (error == "")
                {
                    error = sourceHtml;
                }

            }

            return false;

        }

        /// <summary>
        /// Uses the same form as the delete call but with event_submit_do_off_shelf=1, and each
        /// item adds only a selectedIds field.
        /// </summary>
        public override bool TakeGoodsOffShelf(ArrayList goods, string token, out string error)
        {
            error = "";

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.htm?type=11";
            string postData = "0=0&_tb_token_=" + token + "&pageName=goodsOnSale&banner=&page=1&setVal=1&orderField=1&orderBy=0&singleId=&singleIdNum=&singleIdMinNum=&distributionIds=&action=goodsmanager/GoodsManageAction&event_submit_do_recommend=&event_submit_do_delete=&event_submit_do_off_shelf=1&event_submit_do_unrecommend=&event_submit_do_set_lighting_auction=&shopCatName=&searchKeyword=&startPrice=&endPrice=&recommend=&outId=&startNum=&endNum=&category=&scatid=&operate=&pageNO=";

            for (int i = 0; i < goods.Count; i++)
            {
                GoodsItem item = (GoodsItem)goods[i];
                postData += "&selectedIds=" + item.a;
            }

            HttpHelper.GetHtml(startUrl, postData);

            return true;

        }

        /// <summary>
        /// Follows the same flow as QueryOnSaleGoods but posts to the type=11 listing, leaves
        /// banner empty, marks items with j = true, and uses different patterns for f and h.
        /// </summary>
        public override ArrayList QueryWarehouseGoods(GoodsQuery query, string token, out string totalCount, out string error)
        {

            totalCount = "";
            error = "";

            ArrayList productArray = new ArrayList();

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.htm?type=11";
            string postData = "0=0";

            postData += "&_tb_token_=" + token + "&pageName=goodsOnSale&orderField=4&banner=&orderType=0&singleId=&singleIdNum=&singleIdMinNum=&distributionIds=&action=goodsmanager/GoodsManageAction&event_submit_do_recommend=&event_submit_do_delete=&event_submit_do_off_shelf=&event_submit_do_unrecommend=&event_submit_do_set_lighting_auction=&recommend=&shopCatName=&operate=&pageNO=&searchKeyword=" + EncodeQueryValue(query.b) + "&outId=" + EncodeQueryValue(query.c) + "&category=&scatid=" + EncodeQueryValue(query.h) + "&startNum=" + EncodeQueryValue(query.d) + "&endNum=" + EncodeQueryValue(query.e) + "&startPrice=" + query.f + "&endPrice=" + query.g + "&page=" + query.a;

            string sourceHtml = HttpHelper.GetHtml(startUrl, postData);

            ArrayList itemMatches = ParseContext.GetHandleGroupResult(sourceHtml, "<tr class=.goods-sid.*?>(?<ItemContext>.+?复制链接</a>.+?)</tr>");

            for (int i = 0; i < itemMatches.Count; i++)
            {
                string itemHtml = ((GroupCollection)itemMatches[i])["ItemContext"].ToString();

                GoodsItem item = new GoodsItem();

                item.a = ParseContext.GetHandleGroupResultValue(itemHtml, "selectedIds:(?<1>.+?)\"");
                item.b = ParseContext.GetHandleGroupResultValue(itemHtml, "title=\"(?<1>.+?)\"");

                if (item.b != "")
                {
                    item.b = HttpUtility.HtmlDecode(item.b);
                }

                item.c = ParseContext.GetHandleGroupResultValue(itemHtml, "data-price=\"(?<1>.+?)\"");
                item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "data-num=\"(?<1>.+?)\"");

                if (item.d == "")
                {
                    item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "data-num=\"(?<1>.*?)\"");
                }

                if (item.d == "")
                {
                    item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "itemnum\">(?<1>.*?)<");
                }

                if (item.d == "")
                {
                    item.d = ParseContext.GetHandleGroupResultValue(itemHtml, "goods_num.+?value=\"(?<1>.*?)\"");
                }

                // f is the right-aligned cell that follows data-num; if that finds nothing, the
                // cell with a width of 10-something and right alignment is tried.
                item.f = ParseContext.GetHandleGroupResultValue(itemHtml, "data-num=\".+?align=\"right\">(?<1>.*?)<");

                if (item.f == "")
                {
                    item.f = ParseContext.GetHandleGroupResultValue(itemHtml, "<td width=.10.. align=.right.>(?<1>.+?)</");
                }

                // Here the date and time are split by a line break, so YYYY-MM-DD<br />hh:mm is
                // captured and the replacement below turns it into YYYY-MM-DD hh:mm.
                item.h = ParseContext.GetHandleGroupResultValue(itemHtml, "(?<1>....\\-..\\-..<br />.+?)</td>");

                if (item.h != "")
                {
                    item.h = item.h.Replace("<br />", " ");
                }

                item.e = ParseContext.GetHandleGroupResultValue(itemHtml, "商家编码：(?<1>.*?)<");
                item.j = true;

                productArray.Add(item);

            }

            if (query.j)
            {
                totalCount = ParseContext.GetHandleGroupResultValue(sourceHtml, "<li>共有(?<1>.+?)条记录");
            }

            // As in the on-sale query, the page is checked for an error message only when no rows
            // were parsed.
            if (productArray.Count == 0)
            {
                ReadPageError(sourceHtml, ref error);
            }

            return productArray;
        }

        /// <summary>
        /// Success needs both a "num" key and the new quantity in quotes somewhere in the reply;
        /// for newQuantity 8 the reply must contain "8" with its quotes. Every other reply goes
        /// through the same error chain as the price update.
        /// </summary>
        public override bool UpdateItemQuantity(string itemId, string oldText, string newQuantity, string token, out string error)
        {
            error = "";

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.json?_input_charset=utf-8&_output_charset=utf-8&action=goodsmanager/GoodsSkuEditAction&event_submit_do_edit_item=1";
            string postData = "0=0&_tb_token_=" + token + "&oldtext=" + oldText + "&newItemNum=" + newQuantity + "&itemId=" + itemId;

            string sourceHtml = HttpHelper.GetHtml(startUrl, postData);

            if (sourceHtml.IndexOf("\"num\"") != -1 && sourceHtml.IndexOf("\"" + newQuantity + "\"") != -1)
            {
                return true;
            }
            else if (sourceHtml.IndexOf("安全控件登录") != -1)
            {
                error = "店铺需要重新登录";
            }
            else
            {
                error = ParseContext.GetHandleGroupResultValue(sourceHtml, "\"data\" : \"(?<1>.+?)\"");

                if (error == "")
                {
                    error = ParseContext.GetHandleGroupResultValue(sourceHtml, "error\" : \"(?<1>.+?)\"");
                }

                if (error == "")
                {
                    error = sourceHtml;
                }
            }

            return false;

        }

        /// <summary>
        /// Posts to the type=1 listing with event_submit_do_up_shelf=1. Apart from the per-item
        /// fields, the form body is a fixed string whose values are already percent-encoded and do
        /// not come from the goods list.
        /// </summary>
        public override bool PutGoodsOnShelf(ArrayList goods, string token, out string error)
        {
            error = "";

            string startUrl = "http://sell.taobao.com/auction/merchandise/auction_list.htm?type=1";
            string postData = "0=0&_tb_token_=" + token + "&pageName=goodsInStock&banner=%24q.banner&page=1&orderField=1&orderBy=0&otherOrderBy=0&otherOrderBy2=0&singleId=&singleIdNum=&singleIdMinNum=&x_id=1979de617b5ee1606b96f5ccddf3e6068&isarchive=false&action=goodsmanager%2FGoodsManageAction&distributionIds=&lastStartRow=%24q.lastStartRow&lastStopRow=%24q.lastStopRow&lastPageSize=0&shopCatName=%C8%AB%B2%BF%B7%D6%C0%E0&searchKeyword=%C8%AB%D0%C2%D5%FD%B0%E6++%C8%E7%BA%CE%D7%F6%BA%C3%D6%B0%B4%FA%BB%E1+%CC%E1%B0%B8%B9%A4%D7%F7+%B4%F7%C7%EC%B1%A6+%D6%D0%B9%FA%B9%A4%C8%CB%B3%F6%B0%E6%C9%E7&startPrice=&endPrice=&status=inStock&outId=&startNum=&endNum=&category=&scatid=&operate=&operate=&event_submit_do_delete=&event_submit_do_up_shelf=1&pageNO=";
            
            for (int i = 0; i < goods.Count; i++)
            {
                GoodsItem item = (GoodsItem)goods[i];
                // Each pass appends fields holding the [ProductID] placeholder and then replaces
                // it across the whole body. Earlier placeholders were already replaced, so only
                // the new ones change: with items 11 and 22, the second pass fills only the fields
                // it just added with 22. goods_num carries that item's d.
                postData += "&selectedIds=[ProductID]&stuff_status%3A[ProductID]=5&autoEnd%3A[ProductID]=true&prepayCat%3A[ProductID]=true&goods_num%3A[ProductID]=" + item.d;
                postData = postData.Replace("[ProductID]", item.a);
            }

            HttpHelper.GetHtml(startUrl, postData);

            return true;

        }

    }

}
