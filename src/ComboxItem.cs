/*
 * A plain pair of text and value strings, with no behaviour.
 */
namespace Taobao.Seller
{
	internal class ComboxItem
	{
		public string Text { get; set; }

		public string Value { get; set; }
	}
}
