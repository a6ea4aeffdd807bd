// The stand-in for Taobao's seller site as its own program (see SellerSite.cs).
using System;
using System.IO;
using System.Threading;

namespace TaobaoStandIn
{
    public static class Program
    {
        // TaobaoStandIn.exe PORT ACCOUNT:PASSWORD SEEDFILE
        public static int Main(string[] args)
        {
            if (args.Length != 3 || args[1].IndexOf(':') < 1)
            {
                Console.Error.WriteLine("usage: TaobaoStandIn.exe PORT ACCOUNT:PASSWORD SEEDFILE");
                return 2;
            }
            int colon = args[1].IndexOf(':');
            using (SellerSite site = new SellerSite(int.Parse(args[0]), args[1].Substring(0, colon), args[1].Substring(colon + 1), File.ReadAllLines(args[2])))
            {
                Console.WriteLine("Taobao stand-in: proxy at " + site.ProxyUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
