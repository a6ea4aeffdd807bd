/*
 * Runs SellerBot, TaobaoLogin, TaobaoGoodsManager and ItemDescriptionFetcher against the
 * SellerSite built by StandInTest, and checks each parsed field against the seeded goods. Most
 * tests call SignIn first, which stores the logged-in PageFetcher and the sell token in Fetcher
 * and Token for the calls that follow. Some tests change Site.Shop.PageSize partway through to
 * force paging. Site.Requests keeps one line per request, holding the method, the URL and a
 * trailing gzip flag, so tests can check what was actually sent.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Taobao.Seller;
using TaobaoStandIn;
using Xunit;

public class SellerSiteTests : StandInTest
{
    [Fact]
    public void LoginGivesATokenUntilLogoutForTaobaoAndTmallShops()
    {
        // Covers both shop kinds with the same flow; each pass signs in again because the Logout
        // at the end of the previous pass ends that session.
        foreach (bool tmall in new[] { false, true })
        {
            TaobaoLogin login = this.SignIn(tmall);
            Assert.Equal(12, this.Token.Length);
            // While logged in, FetchSellToken returns the same 12-character token as
            // GetSellTokenDefault; after logout it returns an empty string.
            Assert.Equal(this.Token, new SellerBot(this.Fetcher, tmall).FetchSellToken(1));
            Assert.True(login.Logout());
            Assert.Equal("", new SellerBot(this.Fetcher, tmall).FetchSellToken(3));
        }
        // The Tmall on-sale page must be requested with exactly this spm and scm query and with
        // gzip accepted.
        Assert.Contains("GET http://sell.tmall.com/auction/goods/goods_on_sale.htm?spm=a1z0e.6651725.0.0.F9gbWC&scm=1028.1.1.20081 gzip", this.Site.Requests);
        // SignIn itself asserts that Login returns false for a wrong password.
        this.SignIn(false, "wrong");
    }

    [Fact]
    public void ShopCategoriesShowChildrenUnderTheirParentOnly()
    {
        this.SignIn(false);
        using (Form form = new Form())
        {
            ComboBox box = new ComboBox();
            form.Controls.Add(box);
            // InitCombox binds Text and Value, and child categories appear under their parent with
            // a four-dash prefix.
            Util.InitCombox(box, new SellerBot(this.Fetcher).GetShopCategories(), "Text", "Value");
            Assert.Equal(new[] { "服装", "----上衣", "----裤子", "图书" }, box.Items.Cast<object>().Select(box.GetItemText));
            box.SelectedIndex = 0;
            // A parent's value is its children's ids joined by commas ("12,13"), while 图书 at index
            // 3 has no children and keeps its own id, 1.
            Assert.Equal("12,13", box.SelectedValue);
            box.SelectedIndex = 3;
            Assert.Equal("1", box.SelectedValue);
        }
    }

    [Fact]
    public void SellerBotListsReadEveryField()
    {
        this.SignIn(false);
        SellerBot bot = new SellerBot(this.Fetcher);
        // Category 0 returns all three products in descending id order; b holds the id, a the
        // detail link and c a short code.
        ShopItem[] store = bot.ListCategoryProducts("0", 1).Cast<ShopItem>().ToArray();
        Assert.Equal(new[] { "520000000003", "520000000002", "520000000001" }, store.Select(i => i.b));
        Assert.Equal("http://item.taobao.com/auction/item_detail-db1-520000000003.jhtml", store[0].a);
        Assert.Equal("0db1", store[0].c);
        // Category 10 narrows the same list down to two of the three products.
        Assert.Equal(new[] { "520000000002", "520000000001" }, bot.ListCategoryProducts("10", 1).Cast<ShopItem>().Select(i => i.b));

        // The keyword 牛仔 leaves one on-sale item; in this list a is the edit link, d the title, e
        // the price and f the quantity.
        ShopItem onSale = bot.ListOnSaleItems(1, "牛仔", "").Cast<ShopItem>().Single();
        Assert.Equal(new[] { "http://sell.taobao.com/auction/publish/edit.htm?id=520000000002&db=1", "520000000002", "0db2", "休闲牛仔裤", "129.00", "40" }, new[] { onSale.a, onSale.b, onSale.c, onSale.d, onSale.e, onSale.f });
        Assert.Equal(3, bot.ListOnSaleItems(1, "", "").Count);
        ShopItem[] inStock = bot.ListInStockItems(1, "", "").Cast<ShopItem>().ToArray();
        Assert.Equal(new[] { "520000000004", "520000000005" }, inStock.Select(i => i.b));
        Assert.Equal(new[] { "冬季加厚卫衣", "99.00", "0" }, new[] { inStock[0].d, inStock[0].e, inStock[0].f });
        // With two products per page, the third product, 520000000001, is alone on page 2.
        this.Site.Shop.PageSize = 2;
        Assert.Equal("520000000001", bot.ListCategoryProducts("", 2).Cast<ShopItem>().Single().b);
    }

    [Fact]
    public void AFetchersOwnProxyCarriesOnlyItsOwnRequests()
    {
        // A second site is set as the proxy of one fetcher only, while WebRequest.DefaultWebProxy
        // still points at Site.
        using (SellerSite other = new SellerSite(0, Account, "secret123", new string[0]))
        {
            PageFetcher own = new PageFetcher();
            own.SetCharset("gb2312");
            own.SetProxyAddress(other.ProxyUrl);
            // The post sends x and y, which are not the account's credentials, so the reply
            // through the fetcher's own proxy is the mismatch page.
            Assert.Contains("您输入的密码和账户名不匹配", own.GetHtml("http://login.taobao.com/member/login.jhtml", "TPL_username=x&TPL_password=y"));
            PageFetcher plain = new PageFetcher();
            plain.SetCharset("gb2312");
            Assert.Contains("中国古代史（上册）", plain.GetPageText("http://item.taobao.com/item.htm?id=520000000003"));
            // Only the login reached other, so the plain fetcher's item page went through the
            // default proxy instead.
            Assert.Single(other.Requests);
        }
    }

    [Fact]
    public void ListAuctionItemsFiltersPagesAndCounts()
    {
        this.SignIn(false);
        SellerBot bot = new SellerBot(this.Fetcher);
        string total;
        // Passing -1 for both numeric arguments leaves that range unfiltered, and the out total is
        // the match count as text.
        ShopItem shirt = bot.ListAuctionItems(1, "T恤", "TX", "12", "onSale", -1, -1, this.Token, out total).Cast<ShopItem>().Single();
        Assert.Equal(new[] { "1", "520000000001", "纯棉短袖T恤", "59.00", "120", "35" }, new[] { total, shirt.b, shirt.d, shirt.e, shirt.f, shirt.g });
        Assert.Equal(2, bot.ListAuctionItems(1, "", "", "", "myOff", -1, -1, this.Token, out total).Count);
        Assert.Equal(new[] { "520000000003", "520000000002" }, bot.ListAuctionItems(1, "", "", "", "", 10, 50, this.Token, out total).Cast<ShopItem>().Select(i => i.b));
        this.Site.Shop.PageSize = 2;
        // At two per page, page 2 holds the third and fourth of five goods, and total still counts
        // all five.
        Assert.Equal(new[] { "520000000001", "520000000004" }, bot.ListAuctionItems(2, "", "", "", "", -1, -1, this.Token, out total).Cast<ShopItem>().Select(i => i.b));
        Assert.Equal("5", total);
        // A title that matches nothing gives an empty list and a total of "0".
        Assert.Empty(bot.ListAuctionItems(1, "没有这个宝贝", "", "", "", -1, -1, this.Token, out total));
        Assert.Equal("0", total);
    }

    [Fact]
    public void GoodsManagerQueriesOnSaleAndWarehouseGoods()
    {
        TaobaoLogin login = this.SignIn(false);
        TaobaoGoodsManager manager = new TaobaoGoodsManager(this.Fetcher, false);
        string total, error;
        GoodsItem book = (GoodsItem)manager.QueryOnSaleGoods(new GoodsQuery { a = 1, j = true }, this.Token, out total, out error)[0];
        // On success error comes back empty, and h is the time formatted down to the minute.
        Assert.Equal(new[] { "3", "", "520000000003", "中国古代史（上册）", "38.50", "15", "BK-003", "7", "2026-11-08 09:05" }, new[] { total, error, book.a, book.b, book.c, book.d, book.e, book.f, book.h });
        Assert.False(book.j);
        ArrayList cheap = manager.QueryOnSaleGoods(new GoodsQuery { a = 1, b = "T恤", f = "50", g = "60" }, this.Token, out total, out error);
        Assert.Equal("520000000001", cheap.Cast<GoodsItem>().Single().a);
        // When f and g are set, total comes back empty instead of holding a count.
        Assert.Equal("", total);

        GoodsItem hoodie = manager.QueryWarehouseGoods(new GoodsQuery { a = 1, h = "12,13", j = true }, this.Token, out total, out error).Cast<GoodsItem>().Single();
        Assert.Equal(new[] { "1", "520000000004", "冬季加厚卫衣", "99.00", "0", "WY-004", "0", "2026-10-20 16:45" }, new[] { total, hoodie.a, hoodie.b, hoodie.c, hoodie.d, hoodie.e, hoodie.f, hoodie.h });
        Assert.True(hoodie.j);

        login.Logout();
        // After logout the manager returns no goods and reports the re-login message through
        // error.
        Assert.Empty(manager.QueryWarehouseGoods(new GoodsQuery { a = 1 }, this.Token, out total, out error));
        Assert.Equal("店铺需要重新登录", error);
    }

    [Fact]
    public void GoodsManagerEditsPriceAndQuantity()
    {
        TaobaoLogin login = this.SignIn(false);
        TaobaoGoodsManager manager = new TaobaoGoodsManager(this.Fetcher, false);
        string total, error;
        // Each update takes the id, the old value and the new value; the new price 66.5 reads back
        // below as 66.50.
        Assert.True(manager.UpdateItemPrice("520000000001", "59.00", "66.5", this.Token, out error));
        Assert.True(manager.UpdateItemQuantity("520000000001", "120", "7", this.Token, out error));
        // Invalid input returns false and puts the site's message in error.
        Assert.False(manager.UpdateItemPrice("520000000001", "66.50", "abc", this.Token, out error));
        Assert.Equal("请输入正确的价格", error);
        Assert.False(manager.UpdateItemQuantity("520000000001", "7", "-1", this.Token, out error));
        Assert.Equal("请输入正确的数量", error);
        GoodsItem shirt = manager.QueryOnSaleGoods(new GoodsQuery { a = 1, c = "TX-001" }, this.Token, out total, out error).Cast<GoodsItem>().Single();
        Assert.Equal(new[] { "66.50", "7" }, new[] { shirt.c, shirt.d });
        login.Logout();
        Assert.False(manager.UpdateItemQuantity("520000000001", "7", "8", this.Token, out error));
        Assert.Equal("店铺需要重新登录", error);
    }

    [Fact]
    public void GoodsManagerWorksFromABrowsersCookieText()
    {
        PageFetcher browser = new PageFetcher();
        browser.SetCharset("gb2312");
        CookieContainer jar = new CookieContainer();
        browser.SetCookies(jar);
        browser.GetHtml("https://login.taobao.com/member/login.jhtml", "TPL_username=" + HttpUtility.UrlEncode(Account, Encoding.GetEncoding(54936)) + "&TPL_password=secret123");
        string total, error;
        // The manager gets only a cookie header string, with an extra lang cookie in front, and an
        // empty token, so it has to work from the cookie text alone.
        TaobaoGoodsManager manager = new TaobaoGoodsManager("lang=zh; " + jar.GetCookieHeader(new Uri("http://sell.taobao.com")), false);
        Assert.Equal(3, manager.QueryOnSaleGoods(new GoodsQuery { a = 1 }, "", out total, out error).Count);
    }

    [Fact]
    public void ItemPagesGiveDescriptionAndSellerNick()
    {
        // No sign-in is needed here, and both values of GetSellerNick's bool resolve to the same
        // seller.
        ItemDescriptionFetcher fetcher = new ItemDescriptionFetcher();
        Assert.Equal("<p>纯棉面料，透气舒适。</p>", fetcher.GetItemDescription("520000000001"));
        Assert.Equal(Account, fetcher.GetSellerNick("520000000001", false));
        Assert.Equal(Account, fetcher.GetSellerNick("520000000002", true));
    }

    [Fact]
    public void GetPageTextReadsGzippedAndPlainReplies()
    {
        PageFetcher fetcher = new PageFetcher();
        fetcher.SetCharset("gb2312");
        string zipped = fetcher.GetPageText("http://item.taobao.com/item.htm?id=520000000003");
        // With AcceptGzip off the text must be unchanged.
        fetcher.AcceptGzip = false;
        Assert.Equal(zipped, fetcher.GetPageText("http://item.taobao.com/item.htm?id=520000000003"));
        Assert.Contains("中国古代史（上册）", zipped);
        Assert.Equal(new[] { " gzip", "" }, this.Site.Requests.Select(r => r.Substring(r.IndexOf("520000000003") + 12)));
    }
}
