/*
 * Declares an empty public class with no members.
 */
namespace Taobao.Seller
{
	public class BaseClass
	{
	}
}
