// Part of the stand-in for Taobao's seller site (see SellerSite.cs): the shop's goods and
// categories in memory, each page built from them, and each posted form applied to them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;

namespace TaobaoStandIn
{
    public class Shop
    {
        public int PageSize = 20;
        private readonly List<Goods> goods = new List<Goods>();
        private readonly List<Category> categories = new List<Category>();

        public Shop(IEnumerable<string> seed)
        {
            foreach (string line in seed)
            {
                string[] cols = line.Split('|');
                if (cols[0] == "G")
                {
                    this.goods.Add(Goods.Parse(cols));
                }
                else if (cols[0] == "C")
                {
                    this.categories.Add(new Category { Id = cols[1], Parent = cols[2], Name = cols[3] });
                }
            }
        }

        public Goods Find(string id)
        {
            return this.goods.FirstOrDefault(g => g.Id == id);
        }

        // Applies the action that a seller form posts to the goods that it selects.
        public void Apply(NameValueCollection form)
        {
            List<string> ids = new List<string>(form.GetValues("selectedIds") ?? new string[0]);
            if (!string.IsNullOrEmpty(form["selectedItemIds"]))
            {
                ids.AddRange(form["selectedItemIds"].Split(','));
            }
            foreach (Goods item in ids.Select(this.Find).Where(g => g != null))
            {
                int num;
                if (Event(form, "off_shelf"))
                {
                    item.OnSale = false;
                }
                else if (Event(form, "up_shelf"))
                {
                    item.OnSale = true;
                    item.Listed = DateTime.Now;
                    if (int.TryParse(form["goods_num:" + item.Id], out num))
                    {
                        item.Stock = num;
                    }
                }
                else if (Event(form, "delete") || Event(form, "delete_goods_on_sale"))
                {
                    this.goods.Remove(item);
                }
            }
        }

        private static bool Event(NameValueCollection form, string name)
        {
            return form["event_submit_do_" + name] == "1" || form["event_submit_do_execute_" + name] == "1";
        }

        // The goods that a list's filters select, newest listing first. onSale null takes both.
        private List<Goods> Select(bool? onSale, NameValueCollection form, string titleKey)
        {
            string title = form[titleKey] ?? "";
            string outerId = form["outId"] ?? "";
            decimal? priceFrom = Number(form["startPrice"]), priceTo = Number(form["endPrice"]);
            decimal? numFrom = Number(form["startNum"]), numTo = Number(form["endNum"]);
            return this.goods.Where(g => (onSale == null || g.OnSale == onSale) && g.Title.Contains(title)
                    && g.OuterId.Contains(outerId) && this.InCategory(g, form["scatid"] ?? form["cat"])
                    && (priceFrom == null || g.Price >= priceFrom) && (priceTo == null || g.Price <= priceTo)
                    && (numFrom == null || g.Stock >= numFrom) && (numTo == null || g.Stock <= numTo))
                .OrderByDescending(g => g.Listed).ToList();
        }

        private static decimal? Number(string text)
        {
            decimal value;
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
        }

        // ids: empty or "0" for the whole shop, else category ids joined by commas; a top category takes its children's goods.
        private bool InCategory(Goods item, string ids)
        {
            if (string.IsNullOrEmpty(ids) || ids == "0")
            {
                return true;
            }
            Category category = this.categories.FirstOrDefault(c => c.Id == item.Category);
            return ids.Split(',').Any(id => id == item.Category || (category != null && category.Parent == id));
        }

        private IEnumerable<Goods> OnPage(List<Goods> list, string page)
        {
            int number;
            int.TryParse(page, out number);
            return list.Skip((Math.Max(number, 1) - 1) * this.PageSize).Take(this.PageSize);
        }

        private static string Html(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }

        // goods_on_sale.htm and goods_in_stock.htm.
        public string GoodsPage(bool onSale, NameValueCollection form)
        {
            StringBuilder page = new StringBuilder("<table>");
            foreach (Goods g in this.OnPage(this.Select(onSale, form, "title"), form["page"]))
            {
                page.Append(onSale
                    ? "<tr><td><input type=\"checkbox\" name=\"selectedIds\" value=\"" + g.Id + "\"></td>\n"
                    : "<tr><td><input name=\"selectedIds\" type=\"checkbox\" value=\"" + g.Id + "\"></td>\n");
                page.Append("<td><a href=\"http://item.taobao.com/item.htm?id=" + g.Id + "\" target=\"_blank\" title=\"" + Html(g.Title) + "\">" + Html(g.Title) + "</a></td>\n");
                page.Append(onSale
                    ? "<td><font color=\"#FF6600\"><strong>一口价</strong></font><br>" + g.Price.ToString("0.00") + "元</td>\n<td><input type=\"text\" name=\"goods_num:" + g.Id + "\" size=\"4\" value=\"" + g.Stock + "\"></td>\n"
                    : "<td>" + g.Price.ToString("0.00") + "元</td>\n<td><input type=\"text\" name=\"goods_num:" + g.Id + "\" value=\"" + g.Stock + "\" size=\"4\" maxlength=\"6\"></td>\n");
                page.Append("<td><a href=\"http://sell.taobao.com/auction/publish/edit.htm?id=" + g.Id + "&db=1\" target=\"_blank\">编辑宝贝</a></td></tr>\n");
            }
            return page.Append("</table>").ToString();
        }

        // commodity/auction_list.htm: the list as the page's script data.
        public string AuctionList(NameValueCollection form)
        {
            bool? onSale = form["status"] == "onSale" ? true : form["status"] == "myOff" ? (bool?)false : null;
            List<Goods> list = this.Select(onSale, form, "searchKeyword");
            IEnumerable<string> items = this.OnPage(list, form["page"]).Select(g =>
                "{\"itemKey\":\"" + g.Id + "\",\"id\":\"" + g.Id + "\",\"title\":{\"content\":\"" + Html(g.Title) + "\"},\"price\":{\"value\":\""
                + g.Price.ToString("0.00") + "\"},\"quantity\":{\"value\":\"" + g.Stock + "\"},\"saleQuantity\":\"" + g.Sold + "\"}");
            return "<script>var data = {\"page\":{\"currentPage\":\"" + (form["page"] ?? "1") + "\",\"totalRecord\":\"" + list.Count
                + "\"},\"items\": [" + string.Join(",", items) + "]};</script>";
        }

        // merchandise/auction_list.htm: type=1 the goods on sale, type=11 the warehouse.
        public string MerchandisePage(bool onSale, NameValueCollection form)
        {
            List<Goods> list = this.Select(onSale, form, "searchKeyword");
            StringBuilder page = new StringBuilder("<ul><li>共有" + list.Count + "条记录</li></ul><table>");
            foreach (Goods g in this.OnPage(list, form["page"]))
            {
                page.Append("<tr class=\"goods-sid\">\n<td><input type=\"checkbox\" name=\"selectedIds\" value=\"" + g.Id + "\" id=\"selectedIds:" + g.Id + "\"></td>\n");
                page.Append("<td><a href=\"http://item.taobao.com/item.htm?id=" + g.Id + "\" title=\"" + Html(g.Title) + "\">" + Html(g.Title) + "</a><br>商家编码：" + Html(g.OuterId) + "<br><a href=\"javascript:;\">复制链接</a></td>\n");
                page.Append("<td data-price=\"" + g.Price.ToString("0.00") + "\">" + g.Price.ToString("0.00") + "</td>\n<td data-num=\"" + g.Stock + "\">" + g.Stock + "</td>\n");
                page.Append(onSale
                    ? "<td><input type=\"hidden\" name=\"status\" value=\"上架\"></td><td >" + g.Sold + "</td>\n<td>" + g.Listed.ToString("yyyy-MM-dd HH:mm") + "</td></tr>\n"
                    : "<td align=\"right\">" + g.Sold + "</td>\n<td>" + g.Listed.ToString("yyyy-MM-dd") + "<br />" + g.Listed.ToString("HH:mm") + "</td></tr>\n");
            }
            return page.Append("</table>").ToString();
        }

        // merchandise/auction_list.json: a price or quantity edit.
        public string Edit(NameValueCollection form)
        {
            Goods item = this.Find(form["itemId"]);
            if (item == null)
            {
                return Refusal("宝贝不存在");
            }
            if (form["newItemPrice"] != null)
            {
                decimal price;
                if (!decimal.TryParse(form["newItemPrice"], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out price) || price <= 0 || decimal.Round(price, 2) != price)
                {
                    return Refusal("请输入正确的价格");
                }
                item.Price = price;
                return "{\"success\" : true, \"currentPrice\" : \"" + price.ToString("0.00") + "\"}";
            }
            int num;
            if (!int.TryParse(form["newItemNum"], NumberStyles.None, CultureInfo.InvariantCulture, out num) || num > 999999)
            {
                return Refusal("请输入正确的数量");
            }
            item.Stock = num;
            return "{\"success\" : true, \"num\" : \"" + num + "\"}";
        }

        public static string Refusal(string message)
        {
            return "{\"success\" : false, \"data\" : \"" + message + "\"}";
        }

        // get_shop_category.htm: a top category with children carries their ids, quoted.
        public string CategoryList()
        {
            List<string> rows = new List<string>();
            foreach (Category top in this.categories.Where(c => c.Parent == "0"))
            {
                List<Category> children = this.categories.Where(c => c.Parent == top.Id).ToList();
                string value = children.Count == 0 ? top.Id : "\"" + string.Join(",", children.Select(c => c.Id)) + "\"";
                rows.Add("{\"text\": \"" + top.Name + "\", \"value\": " + value + "}");
                rows.AddRange(children.Select(c => "{\"text\": \"" + c.Name + "\", \"value\": " + c.Id + "}"));
            }
            return "{\"categories\": [\r\n" + string.Join(",\r\n", rows) + "]}";
        }

        // store.taobao.com's category product list: the goods on sale.
        public string StorePage(NameValueCollection query)
        {
            StringBuilder page = new StringBuilder("<table><tr>");
            foreach (Goods g in this.OnPage(this.Select(true, query, "title"), query["page"]))
            {
                page.Append("<td class=\"td-3\"><a href=\"http://item.taobao.com/auction/item_detail-db1-" + g.Id + ".jhtml\" target=\"_blank\">" + Html(g.Title) + "</a></td>\n");
            }
            return page.Append("</tr></table>").ToString();
        }

        // item.taobao.com and item.tmall.com: the item's page, with its seller and description URL.
        public string ItemPage(Goods item, bool tmall, string nick)
        {
            string desc = "\"apiItemDesc\":\"http://dsc.taobaocdn.com/desc/" + item.Id + ".js\"";
            return tmall
                ? "<input type=\"hidden\" name=\"seller_nickname\" value=\"" + nick + "\"><script>TShop.Setup({" + desc + "});</script><h1>" + Html(item.Title) + "</h1>"
                : "<script>var g_config = {sellerNick:\"" + nick + "\", " + desc + "};</script><h3>" + Html(item.Title) + "</h3>";
        }
    }
}
