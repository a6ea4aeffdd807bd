/*
 * Declares WinInet cookie-reading imports plus flag and result enums; callers pass a StringBuilder
 * and its capacity in size, which the call updates to the length needed.
 */
namespace Taobao.Seller
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Text;

	internal sealed class WinInetNative
	{
		[DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, object reserved);

		/// <summary>
		/// This overload binds the Unicode entry point directly, with a uint size and an IntPtr
		/// reserved argument; SetLastError lets the failure code be read through
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("wininet.dll", EntryPoint = "InternetGetCookieExW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		[SecurityCritical]
		[SuppressUnmanagedCodeSecurity]
		internal static extern bool InternetGetCookieEx([In] string url, [In] string cookieName, [Out] StringBuilder cookieData, [In, Out] ref uint size, uint flags, IntPtr reserved);

		public WinInetNative() { }

		public enum CookieFlags
		{
			HttpOnly = 0x2000,
			EvaluateP3P = 0x20000,
			ThirdParty = 0x10
		}

		public enum ResultKind
		{
			Primary = 0x7a,
			Secondary = 0x57,
			Extended = 0x103
		}
	}
}
