/*
 * Holds an account name and password and uses them to log in to and out of the marketplace site
 * through a PageFetcher. Login makes a new PageFetcher, keeps it in helper, posts the login form,
 * then loads a seller listing page to judge whether the login worked. Logout and any caller of
 * GetWebHelper use that same helper, so they depend on Login or SetWebHelper having set it first.
 */
using System;

namespace Taobao.Seller
{
    public class TaobaoLogin
    {

        /// <summary>
        /// Charset given to the fetcher before each request.
        /// </summary>
        protected const string CharsetName = "gb2312";


        protected string userName;


        protected string password;


        /// <summary>
        /// Null until Login or SetWebHelper runs; callers reach it through GetWebHelper.
        /// </summary>
        protected PageFetcher helper;

        public TaobaoLogin(string name, string password)
        {
            userName = name;
            this.password = password;
        }

        public string GetUserName()
        {

            return userName;
        }

        public void SetWebHelper(PageFetcher value)
        {
            helper = value;
        }

        public void SetUserName(string value)
        {
            userName = value;
        }


        public string GetPassword()
        {

            return password;
        }

        public void SetPassword(string value)
        {
            password = value;
        }


        public virtual bool Logout()
        {
            string url = "http://member1.taobao.com/member/logout.jhtml";


            // With no helper set, this throws before any request is made.
            this.helper.SetCharset(CharsetName);


            try
            {

                // The response text is discarded; the method counts as successful when the request
                // does not throw.
                this.GetWebHelper().GetPageText(url);


            }

            catch (Exception error)
            {

                throw error;
            }
            return true;
        }


        public PageFetcher GetWebHelper()
        {

            return helper;
        }


        public virtual bool Login()
        {
            //登录的url
            string url = "https://login.taobao.com/member/login.jhtml";

            // Replaces any fetcher set through SetWebHelper, so later calls through GetWebHelper
            // use the one made by this login.
            helper = new PageFetcher();
            //设置默认编码类型
            helper.SetCharset(CharsetName);
            string param;
            //淘宝登录时提交的字符串参数，多次根据http抓包数据分析出淘宝提交的数据格式，见以下参数数据格式

            param = "TPL_username=" + HtmlPage.GetFormatCodeText(userName, 54936) +

                        "&TPL_password=" + password +

                        "&pstrong=2&action=Authenticator&user_login=&event_submit_do_login=anything";

            try
            {
                //2011-01-18最新使用url编码访问格式，且在参数中将username和userpassword进行髻子，使用url编码集

                param = "0=0&umto=[umto]&TPL_username=[TPL_username]&TPL_password=[TPL_password]" +

                        "&TPL_checkcode=&need_check_code=&action=Authenticator&event_submit_do_login=anything&fc=2&style=miniall" +

                        "&css_style=etao&tid=XOR_1_000000000000000000000000000000_63584452460B0D7879007170&support=000001&CtrlVersion=1%2C0%2C0%2C7" +

                        "&loginType=3&minititle=&minipara=&pstrong=2&llnick=&sign=&need_sign=&isIgnore=&full_redirect=&popid=" +

                        "&callback=&guf=&not_duplite_str=&need_user_id=&poy=&gvfdcname=10&gvfdcre=&from_encoding=";


                // Username and password are passed through HtmlPage.GetFormatCodeText with code
                // page 54936 before filling their placeholders.
                param = param.Replace("[TPL_username]", HtmlPage.GetFormatCodeText(userName, 54936)).

                    Replace("[TPL_password]", HtmlPage.GetFormatCodeText(password, 54936));

                // Uses the environment's token and user agent only when both are non-empty;
                // otherwise both come from the fixed values below, never a mix.
                if (!(Logger.StringValueIsNullOrEmpty(AppEnvironment.SelfUserAgent) || Logger.StringValueIsNullOrEmpty(AppEnvironment.Umtoken)))
                {   
                    param = param.Replace("[umto]", AppEnvironment.Umtoken);
                    string ua = AppEnvironment.SelfUserAgent;
                    // The user agent is URL-encoded so it fits in the form body.
                    param = param + "&ua=" + System.Web.HttpUtility.UrlEncode(ua);

                }
                else {
                    param = param.Replace("[umto]", "YOUR_UMTOKEN");
                    string ua = "YOUR_UA_TOKEN";
                    param = param + "&ua=" + System.Web.HttpUtility.UrlEncode(ua);

                }
                //模拟从淘宝站点登录时点击登录按扭后提交的数据，并获取淘宝返回登录结果
                string pageContent = GetWebHelper().GetHtml(url, param);

                //请注意，该判断比较简陋！！！
                if (AppEnvironment.Current.Shop.IfMallShop) {
                    // Which listing page is loaded depends on the shop's IfMallShop flag.
                    pageContent = GetWebHelper().GetPageText("http://sell.tmall.com/auction/goods/goods_on_sale.htm?spm=a1z0e.6651725.0.0.F9gbWC&scm=1028.1.1.20081");
                }
                else {
                    pageContent = GetWebHelper().GetPageText("http://sell.taobao.com/auction/merchandise/auction_list.htm");
                }
               

                //如果该网页中包含TPL_username,则说明淘宝登录失败
                if (pageContent.IndexOf("TPL_username") != -1)
                {
                    // A page still holding the login field name is taken as the login form,
                    // meaning the session was not accepted.
                    Logger.WriteErrLog("帐号登录失败");
                    return false;
                }
            }

            catch (Exception error)
            {
                // Any failure inside the try is logged and turned into false, so callers see a
                // bool rather than an exception.
                Logger.WriteErrLog(error.ToString());
                return false;
            }


            return true;
        }

    }
}
