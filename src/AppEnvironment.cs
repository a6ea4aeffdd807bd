/*
 * Holds process-wide settings: one shared Current instance carrying the shop setting, a few static
 * strings, and the SystemData folder under the application's base directory.
 */
namespace Taobao.Seller
{
	using System;
	using System.IO;

	public class AppEnvironment
	{
		public static bool d;

		public static string SelfUserAgent;

		public static string Umtoken;

		public static AppEnvironment Current = new AppEnvironment();

		public ShopSetting Shop = new ShopSetting();

		public static string SystemData()
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemData");
		}
	}
}
