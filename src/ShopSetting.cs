/*
 * Holds one flag that callers read to choose between the mall and regular seller sites.
 */
namespace Taobao.Seller
{
	public class ShopSetting
	{
		public bool IfMallShop;
	}
}
