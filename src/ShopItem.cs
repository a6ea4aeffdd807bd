/*
 * A data holder of seven string fields with no behaviour.
 */
namespace Taobao.Seller
{
	internal class ShopItem
	{
		public string a;
		public string b;
		public string c;
		public string d;
		public string e;
		public string f;
		public string g;
	}
}
