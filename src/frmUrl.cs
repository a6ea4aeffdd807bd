/*
 * Shows a URL in a read-only text box that fills a centred window 480 pixels wide and one box
 * high, selecting the text when first shown so it can be copied.
 */
namespace Taobao.Seller
{
	using System.Drawing;
	using System.Windows.Forms;

	internal class frmUrl : Form
	{
		public frmUrl(string url)
		{
			TextBox urlBox = new TextBox();
			urlBox.ReadOnly = true;
			urlBox.Dock = DockStyle.Fill;
			urlBox.Text = url;
			this.Text = "请复制下面的网址到浏览器中打开";
			this.ClientSize = new Size(480, urlBox.PreferredHeight);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Controls.Add(urlBox);
			this.Shown += delegate { urlBox.SelectAll(); };
		}
	}
}
