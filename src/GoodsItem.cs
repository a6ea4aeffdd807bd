/*
 * A public data holder of seven string fields and one flag, with no behaviour.
 */
namespace Taobao.Seller
{
	public class GoodsItem
	{
		public string a;
		public string b;
		public string c;
		public string d;
		public string e;
		public string f;
		public string h;
		public bool j;
	}
}
