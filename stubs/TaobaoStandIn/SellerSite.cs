// Stand-in for Taobao's and Tmall's seller site, for the tests and the example; not Taobao's code.
// An HTTP proxy on a loopback port (point http_proxy or WebRequest.DefaultWebProxy at it) that
// answers the sign-in, seller, store and item hosts itself, https through CONNECT under the
// self-signed certificate standin.pfx. It keeps one account, its sessions with their _tb_token_,
// and its shop in memory; every page is built from that state and every form applied to it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace TaobaoStandIn
{
    public class SellerSite : IDisposable
    {
        private static readonly Encoding Gbk = Encoding.GetEncoding(936);
        public readonly X509Certificate2 Certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin.pfx"), "");
        public readonly Shop Shop;
        // "METHOD url", with " referer=..." and " gzip" where they apply: one line a request answered.
        public readonly List<string> Requests = new List<string>();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly TcpListener listener;
        private readonly string account;
        private readonly string password;

        public SellerSite(int port, string account, string password, IEnumerable<string> seed)
        {
            this.account = account;
            this.password = password;
            this.Shop = new Shop(seed);
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            new Thread(this.Accept) { IsBackground = true }.Start();
        }

        public string ProxyUrl
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)this.listener.LocalEndpoint).Port + "/"; }
        }

        public void Dispose()
        {
            this.listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = this.listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(state => this.Serve(client));
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    string[] head = ReadHead(stream);
                    string[] line = head[0].Split(' ');
                    string url = line[1];
                    if (line[0] == "CONNECT")
                    {
                        Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                        SslStream tls = new SslStream(stream);
                        tls.AuthenticateAsServer(this.Certificate, false, SslProtocols.Tls12, false);
                        stream = tls;
                        head = ReadHead(stream);
                        line = head[0].Split(' ');
                        url = "https://" + url.Split(':')[0] + line[1];
                    }
                    NameValueCollection headers = new NameValueCollection();
                    for (int i = 1; i < head.Length; i++)
                    {
                        int colon = head[i].IndexOf(':');
                        headers.Add(head[i].Substring(0, colon), head[i].Substring(colon + 1).Trim());
                    }
                    if ((headers["Expect"] ?? "").ToLowerInvariant() == "100-continue")
                    {
                        Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                    byte[] body = new byte[int.Parse(headers["Content-Length"] ?? "0")];
                    for (int read = 0; read < body.Length;)
                    {
                        int n = stream.Read(body, read, body.Length - read);
                        if (n == 0)
                        {
                            throw new IOException("body cut short");
                        }
                        read += n;
                    }
                    List<string> extra = new List<string>();
                    string status = "200 OK";
                    string page;
                    lock (this.Shop)
                    {
                        page = this.Answer(line[0], new Uri(url), headers["Cookie"], Encoding.ASCII.GetString(body), extra, ref status);
                    }
                    byte[] reply = Gbk.GetBytes(page);
                    bool gzip = (headers["Accept-Encoding"] ?? "").Contains("gzip");
                    if (gzip)
                    {
                        MemoryStream packed = new MemoryStream();
                        using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress))
                        {
                            zip.Write(reply, 0, reply.Length);
                        }
                        reply = packed.ToArray();
                        extra.Add("Content-Encoding: gzip");
                    }
                    lock (this.Requests)
                    {
                        this.Requests.Add(line[0] + " " + url + (headers["Referer"] != null ? " referer=" + headers["Referer"] : "") + (gzip ? " gzip" : ""));
                    }
                    extra.Add("Content-Length: " + reply.Length);
                    Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/html; charset=GBK\r\nConnection: close\r\nProxy-Connection: close\r\n" + string.Join("\r\n", extra) + "\r\n\r\n"));
                    Write(stream, reply);
                    stream.Flush();
                }
                catch (EndOfStreamException)
                {
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("stand-in: " + ex.Message);
                }
            }
        }

        private static string[] ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b == -1)
                {
                    throw new EndOfStreamException();
                }
                head.Append((char)b);
            }
            return head.ToString().Trim().Split(new[] { "\r\n" }, StringSplitOptions.None);
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Cookie(string header, string name)
        {
            foreach (string pair in (header ?? "").Split(';'))
            {
                string[] kv = pair.Trim().Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0] == name)
                {
                    return kv[1];
                }
            }
            return null;
        }

        private static string Document(string token, string inner)
        {
            return "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gbk\"></head><body>"
                + (token != null ? "<form method=\"post\"><input name='_tb_token_' type='hidden' value='" + token + "'>" + inner + "</form>" : inner)
                + "</body></html>";
        }

        private static string SignInPage(string message)
        {
            return Document(null, "<form action=\"https://login.taobao.com/member/login.jhtml\" method=\"post\">"
                + "<input type=\"text\" name=\"TPL_username\" value=\"\"><input type=\"password\" name=\"TPL_password\">"
                + "<a href=\"#\">安全控件登录</a><p>您需要安装安全控件，才可使用安全登录</p><p class=\"error\">" + message + "</p></form>");
        }

        private string Answer(string method, Uri uri, string cookies, string body, List<string> extra, ref string status)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.GetEncoding(54936));
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
            string sid = Cookie(cookies, "sid");
            string token = null;
            if (sid != null)
            {
                this.sessions.TryGetValue(sid, out token);
            }
            switch (uri.Host + uri.AbsolutePath)
            {
                case "login.taobao.com/member/login.jhtml":
                    if (method == "POST" && form["TPL_username"] == this.account && form["TPL_password"] == this.password)
                    {
                        sid = Guid.NewGuid().ToString("N");
                        this.sessions[sid] = Guid.NewGuid().ToString("N").Substring(0, 12);
                        status = "302 Found";
                        extra.Add("Set-Cookie: sid=" + sid + "; Domain=.taobao.com; Path=/");
                        extra.Add("Location: http://pass.tmall.com/add?sid=" + sid);
                        return "";
                    }
                    return SignInPage(method == "POST" ? "您输入的密码和账户名不匹配" : "");
                case "pass.tmall.com/add":
                    if (query["sid"] != null && this.sessions.ContainsKey(query["sid"]))
                    {
                        extra.Add("Set-Cookie: sid=" + query["sid"] + "; Domain=.tmall.com; Path=/");
                    }
                    return Document(null, "登录成功");
                case "member1.taobao.com/member/logout.jhtml":
                    if (sid != null)
                    {
                        this.sessions.Remove(sid);
                    }
                    return Document(null, "您已安全退出");
                case "store.taobao.com/shop/shop_category_product_list_new.htm":
                    return Document(null, this.Shop.StorePage(query));
            }
            if (uri.Host == "item.taobao.com" || uri.Host == "item.tmall.com" || uri.Host == "dsc.taobaocdn.com")
            {
                Goods item = this.Shop.Find(query["id"] ?? Path.GetFileNameWithoutExtension(uri.AbsolutePath));
                if (item != null)
                {
                    return uri.Host == "dsc.taobaocdn.com" ? "var desc='" + item.Description + "';" : Document(null, this.Shop.ItemPage(item, uri.Host == "item.tmall.com", this.account));
                }
            }
            if (uri.Host != "sell.taobao.com" && uri.Host != "sell.tmall.com")
            {
                status = "404 Not Found";
                return Document(null, "您查看的页面找不到了");
            }
            if (token == null)
            {
                return SignInPage("");
            }
            bool tokenValid = form["_tb_token_"] == token;
            switch (uri.AbsolutePath)
            {
                case "/auction/merchandise/auction_list.json":
                    return tokenValid ? this.Shop.Edit(form) : Shop.Refusal("页面已过期，请刷新后重试");
                case "/auction/goods/get_shop_category.htm":
                    return this.Shop.CategoryList();
            }
            if (method == "POST" && tokenValid)
            {
                this.Shop.Apply(form);
            }
            switch (uri.AbsolutePath)
            {
                case "/auction/goods/goods_on_sale.htm":
                    return Document(token, this.Shop.GoodsPage(true, form));
                case "/auction/goods/goods_in_stock.htm":
                    return Document(token, this.Shop.GoodsPage(false, form));
                case "/auction/commodity/auction_list.htm":
                    return Document(token, this.Shop.AuctionList(form));
                case "/auction/merchandise/auction_list.htm":
                    return Document(token, this.Shop.MerchandisePage(query["type"] != "11", form));
            }
            status = "404 Not Found";
            return Document(token, "您查看的页面找不到了");
        }
    }
}
