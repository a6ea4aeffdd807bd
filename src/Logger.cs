/*
 * Appends time-stamped lines to ErrLog.txt in the SystemData folder, creating the folder first;
 * any failure while writing is swallowed so logging does not throw. It also wraps
 * string.IsNullOrEmpty.
 */
namespace Taobao.Seller
{
	using System;
	using System.IO;

	internal class Logger
	{
		public static void WriteErrLog(string message)
		{
			try
			{
				string folder = AppEnvironment.SystemData();
				Directory.CreateDirectory(folder);
				File.AppendAllText(Path.Combine(folder, "ErrLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
			}
			catch
			{
			}
		}

		public static bool StringValueIsNullOrEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}
	}
}
