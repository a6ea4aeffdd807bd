/*
 * A public data holder of one integer, eight strings and one flag, with no behaviour.
 */
namespace Taobao.Seller
{
	public class GoodsQuery
	{
		public int a;
		public string b;
		public string c;
		public string d;
		public string e;
		public string f;
		public string g;
		public string h;
		public string i;
		public bool j;
	}
}
