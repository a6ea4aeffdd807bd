using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using Taobao.Seller;
using TaobaoStandIn;
using Xunit;

// Each test gets a fresh stand-in of the seller site, reached as the program reaches Taobao: through the default proxy.
public abstract class StandInTest : IDisposable
{
    protected const string Account = "小店掌柜";
    protected readonly SellerSite Site;
    protected PageFetcher Fetcher;
    protected string Token;

    protected StandInTest(params string[] seed)
    {
        this.Site = new SellerSite(0, Account, "secret123", seed.Length > 0 ? seed : File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.txt")));
        WebRequest.DefaultWebProxy = new WebProxy(this.Site.ProxyUrl) { BypassProxyOnLocal = true };
        ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => cert.GetCertHashString() == this.Site.Certificate.GetCertHashString();
    }

    // Signs in as the program does; the token comes from SellerBot.GetSellTokenDefault.
    protected TaobaoLogin SignIn(bool tmall, string password = "secret123")
    {
        AppEnvironment.Current.Shop.IfMallShop = tmall;
        TaobaoLogin login = new TaobaoLogin(Account, password);
        Assert.Equal(password == "secret123", login.Login());
        this.Fetcher = login.GetWebHelper();
        this.Token = new SellerBot(this.Fetcher, tmall).GetSellTokenDefault();
        return login;
    }

    internal static ArrayList Items(params string[] ids)
    {
        return new ArrayList(ids.Select(id => new ShopItem { b = id, f = "7" }).ToArray());
    }

    // The goods of a status ("onSale", "myOff", "" for all) as SellerBot.ListAuctionItems reads them back.
    internal ILookup<string, ShopItem> Listed(string status)
    {
        string total;
        return new SellerBot(this.Fetcher).ListAuctionItems(1, "", "", "", status, -1, -1, this.Token, out total).Cast<ShopItem>().ToLookup(i => i.b);
    }

    protected int Posts(string url)
    {
        return this.Site.Requests.Count(r => r.StartsWith("POST " + url));
    }

    public void Dispose()
    {
        this.Site.Dispose();
    }
}
