// A short caller of Taobao.Seller: signs in, lists the goods on sale, takes the first off the shelf,
// lists the warehouse, changes one price, and signs out.
using System;
using System.Collections;
using System.Globalization;
using Taobao.Seller;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Example.exe ACCOUNT PASSWORD [--tmall]");
            return 2;
        }
        // The shop kind is stored on the shared Current environment before anything else runs, so
        // the seller-page choice and the manager below agree on it; only an exact third argument
        // "--tmall" turns it on.
        AppEnvironment.Current.Shop.IfMallShop = args.Length > 2 && args[2] == "--tmall";
        TaobaoLogin login = new TaobaoLogin(args[0], args[1]);
        // Exit codes: 2 for a usage error, 1 when sign-in fails, 0 when the whole run completes.
        if (!login.Login())
        {
            Console.WriteLine("Sign-in failed for " + args[0]);
            return 1;
        }
        PageFetcher fetcher = login.GetWebHelper();
        string sellerPage = AppEnvironment.Current.Shop.IfMallShop ? "http://sell.tmall.com/auction/goods/goods_on_sale.htm" : "http://sell.taobao.com/auction/goods/goods_on_sale.htm";
        // The token is captured from a hidden input on the on-sale page by regex group 1, and
        // every manager call below is given it.
        string token = ParseContext.GetHandleGroupResultValue(fetcher.GetPageText(sellerPage), "name='_tb_token_' type='hidden' value='(?<1>.+?)'");
        Console.WriteLine("Signed in as " + args[0] + ", _tb_token_ " + token);

        // The manager is handed the signed-in fetcher rather than a new one, so requests it makes
        // through that fetcher carry the session's cookies.
        TaobaoGoodsManager manager = new TaobaoGoodsManager(fetcher, AppEnvironment.Current.Shop.IfMallShop);
        string total, error;
        ArrayList onSale = manager.QueryOnSaleGoods(new GoodsQuery { a = 1, j = true }, token, out total, out error);
        Print("On sale", onSale, total, error);
        if (onSale.Count > 0)
        {
            // The lists are non-generic ArrayLists, so each entry must be cast back to GoodsItem.
            GoodsItem first = (GoodsItem)onSale[0];
            manager.TakeGoodsOffShelf(new ArrayList { first }, token, out error);
            Console.WriteLine("Took " + first.a + " off the shelf");
        }
        Print("In the warehouse", manager.QueryWarehouseGoods(new GoodsQuery { a = 1, j = true }, token, out total, out error), total, error);
        // The on-sale list is queried again because the first item was just taken off the shelf,
        // so onSale[0] here reflects the current state.
        onSale = manager.QueryOnSaleGoods(new GoodsQuery { a = 1, j = true }, token, out total, out error);
        if (onSale.Count > 0)
        {
            GoodsItem item = (GoodsItem)onSale[0];
            // Parsing and formatting use the invariant culture so "." is the decimal separator;
            // for example "12.5" becomes 22.5 and is written as "22.50". A value that is not a
            // number makes decimal.Parse throw.
            string price = (decimal.Parse(item.c, CultureInfo.InvariantCulture) + 10m).ToString("0.00", CultureInfo.InvariantCulture);
            bool changed = manager.UpdateItemPrice(item.a, item.c, price, token, out error);
            Console.WriteLine("Price of " + item.a + " from " + item.c + " to " + price + ": " + (changed ? "changed" : "refused, " + error));
        }
        Print("On sale", manager.QueryOnSaleGoods(new GoodsQuery { a = 1, j = true }, token, out total, out error), total, error);
        login.Logout();
        Console.WriteLine("Signed out");
        return 0;
    }

    private static void Print(string heading, ArrayList goods, string total, string error)
    {
        // The error text is shown in parentheses whenever it is not the empty string.
        Console.WriteLine(heading + ": " + total + " goods" + (error != "" ? " (" + error + ")" : ""));
        foreach (GoodsItem item in goods)
        {
            Console.WriteLine("  " + item.a + "  " + item.b + "  price " + item.c + "  stock " + item.d + "  outer id " + item.e + "  listed " + item.h);
        }
    }
}
