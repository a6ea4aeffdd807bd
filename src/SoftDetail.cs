/*
 * Returns fixed product details (homepage, contact email, product name, website and author), each
 * method handing back the same string literal on every call.
 */
namespace Taobao.Seller
{
	public class SoftDetail : SoftInfoBase
	{
		public SoftDetail() { }

		//淘宝商品管理中心
		public string GetHomepageUrl()
		{
			return "http://sellershop.example/";
		}

		//邮箱
		public string GetContactEmail()
		{
			return "contact@sellershop.example";
		}

		//软件名称
		public string SoftName()
		{
			return "科笛淘宝商品上架下架删除软件V1.1";
		}

		//定义公司网站
		public string GetWebsiteUrl()
		{
			return "http://www.softstudio.example";
		}

		//制作公司
		public string GetAuthorName()
		{
			return "科笛软件工作室";
		}
	}
}
