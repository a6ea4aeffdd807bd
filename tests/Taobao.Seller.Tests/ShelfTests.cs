/*
 * Checks that every off-shelf, up-shelf and delete entry point of SellerBot and TaobaoGoodsManager
 * changes the seeded goods on the SellerSite. The constructor seeds sixteen goods and signs in.
 * Each test then acts on the goods one id at a time, reads the result back through Listed, and
 * counts POSTs per form URL with Posts to show which Taobao or Tmall form each variant uses. Calls
 * with a wrong or empty token come first and must leave every good where it was.
 */
using System.Collections;
using System.Linq;
using Taobao.Seller;
using Xunit;

public class ShelfTests : StandInTest
{
    /// <summary>
    /// Form URL prefixes whose POST counts tell the Taobao and Tmall variants, and the goods and
    /// auction forms, apart.
    /// </summary>
    private const string TaobaoGoods = "http://sell.taobao.com/auction/goods/";
    private const string TmallGoods = "http://sell.tmall.com/auction/goods/";
    private const string TaobaoAuctions = "http://sell.taobao.com/auction/commodity/auction_list.htm?type=1";
    private const string TmallAuctions = "http://sell.tmall.com/auction/commodity/auction_list.htm?type=1";

    // Goods 1 to 8 on sale, 9 to 16 in the warehouse.
    public ShelfTests()
        : base(Enumerable.Range(1, 16).Select(i => "G|" + i + "|宝贝" + i + "|" + i + ".00|" + i + "|OUT" + i + "|0|" + (i <= 8 ? 1 : 0) + "|0|2026-11-" + i.ToString("00") + " 10:00|desc").ToArray())
    {
        // Signing in here gives every test a logged-in Fetcher and its Token before any form is
        // sent.
        this.SignIn(false);
    }

    /// <summary>
    /// Builds the one-item list TaobaoGoodsManager takes, with a as the id and d as the stock used
    /// when listing; callers that remove goods pass an empty stock.
    /// </summary>
    private static ArrayList Goods(string id, string stock)
    {
        return new ArrayList { new GoodsItem { a = id, d = stock } };
    }

    [Fact]
    public void OffShelfFormsMoveGoodsToTheWarehouse()
    {
        SellerBot bot = new SellerBot(this.Fetcher);
        SellerBot tmallBot = new SellerBot(this.Fetcher, true);
        string error;
        // Neither the wrong token nor the empty one may move goods 1 and 2, which the count of
        // eight still on sale confirms.
        bot.TakeOffShelfItems(Items("1", "2"), false, "wrong");
        bot.OffShelfAuctionItems(Items("1", "2"), true, "");
        Assert.Equal(8, this.Listed("onSale").Count);
        bot.TakeOffShelfItems(Items("1"), true, this.Token);
        tmallBot.TakeOffShelfItemsDefault(Items("2"));
        bot.TakeOffShelfItemsByFlag(Items("3"), false);
        bot.OffShelfItems("4", false, this.Token);
        tmallBot.OffShelfItemDefault("5");
        bot.OffShelfItemByFlag("6", true);
        bot.OffShelfAuctionItems(Items("7"), true, this.Token);
        // Goods 8 goes through the manager, after which none of goods 1 to 8 is on sale.
        Assert.True(new TaobaoGoodsManager(this.Fetcher, false).TakeGoodsOffShelf(Goods("8", ""), this.Token, out error));
        Assert.Equal(0, this.Listed("onSale").Count);
        // Posts counts every POST to a URL, rejected ones included, so these totals fix which form
        // each call above sends.
        Assert.Equal(new[] { 3, 4, 2 }, new[] { this.Posts(TaobaoGoods + "goods_on_sale.htm"), this.Posts(TmallGoods + "goods_on_sale.htm"), this.Posts(TmallAuctions) });
    }

    [Fact]
    public void UpShelfFormsListGoodsWithTheirQuantity()
    {
        SellerBot bot = new SellerBot(this.Fetcher);
        string error;
        // A wrong token must leave all eight warehouse goods, 9 to 16, off sale.
        bot.RelistItems(Items("9"), false, "wrong");
        Assert.Equal(8, this.Listed("myOff").Count);
        bot.PutOnShelfItem("9", false);
        bot.PutOnShelfItem("10", true);
        bot.RelistItems(Items("11"), false, this.Token);
        bot.RelistItems(Items("12"), true, this.Token);
        bot.RelistItemsDefault(Items("13"), false);
        bot.UpShelfAuctionItems(Items("14"), false, this.Token);
        bot.UpShelfAuctionItems(Items("15"), true, this.Token);
        Assert.True(new TaobaoGoodsManager(this.Fetcher, false).PutGoodsOnShelf(Goods("16", "30"), this.Token, out error));
        Assert.Equal(0, this.Listed("myOff").Count);
        // PutOnShelfItem and UpShelfAuctionItems keep each good's seeded quantity, so 9, 10, 14
        // and 15 equal their ids; the RelistItems variants send the ShopItem's f of 7, and
        // PutGoodsOnShelf sends the stock of 30.
        Assert.Equal(new[] { "9", "10", "7", "7", "7", "14", "15", "30" }, Enumerable.Range(9, 8).Select(i => this.Listed("onSale")[i.ToString()].Single().f));
        Assert.Equal(3, this.Posts("https://sell.taobao.com/auction/merchandise/auction_list.htm?type=11"));
        // Each recorded line carries the referer after the URL, so matching " referer=" also
        // checks the Referer header each form was sent with.
        Assert.Equal(1, this.Posts(TmallGoods + "goods_in_stock.htm referer=" + TmallGoods + "goods_in_stock.htm"));
        Assert.Equal(1, this.Posts(TaobaoAuctions + " referer=" + TaobaoGoods + "goods_in_stock.htm"));
        Assert.Equal(1, this.Posts(TmallAuctions + " referer=" + TmallGoods + "goods_in_stock.htm"));
    }

    [Fact]
    public void DeleteFormsRemoveGoods()
    {
        SellerBot bot = new SellerBot(this.Fetcher);
        SellerBot tmallBot = new SellerBot(this.Fetcher, true);
        string error;
        // The empty token on the single delete and the wrong one on the warehouse delete must both
        // leave all sixteen goods in place.
        bot.DeleteOnSaleItem("1", "");
        bot.DeleteInStockItems(Items("9"), false, "wrong");
        Assert.Equal(16, this.Listed("").Count);
        bot.DeleteOnSaleItem("1", this.Token);
        tmallBot.DeleteOnSaleItemDefault("2");
        bot.DeleteOnSaleItems(Items("3"), true, this.Token);
        tmallBot.DeleteOnSaleItemsDefault(Items("4"));
        bot.DeleteOnSaleItemsByFlag(Items("5"), false);
        bot.DeleteAuctionItems(Items("6", "7"), true, this.Token);
        bot.DeleteInStockItems(Items("9"), true, this.Token);
        bot.DeleteInStockItemsDefault(Items("10", "11"), false);
        Assert.True(new TaobaoGoodsManager(this.Fetcher, false).DeleteSelectedGoods(Goods("12", ""), this.Token, out error));
        // Of goods 1 to 16, only 8 and 13 to 16 remain; the keys are sorted as numbers so that 13
        // follows 8.
        Assert.Equal(new[] { "8", "13", "14", "15", "16" }, this.Listed("").Select(g => g.Key).OrderBy(int.Parse));
        Assert.Equal(new[] { 3, 3, 1, 1 }, new[] { this.Posts(TaobaoGoods + "goods_on_sale.htm"), this.Posts(TmallGoods + "goods_on_sale.htm"), this.Posts(TmallAuctions), this.Posts(TmallGoods + "goods_in_stock.htm") });
    }
}
