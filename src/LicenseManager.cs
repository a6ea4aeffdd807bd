/*
 * Reads the license file from the system data folder, DES-decrypts it, pulls tagged fields out
 * with regexes, and accepts it only when its date range covers today, also writing that pass or
 * fail to AppEnvironment.d. GetMachineCode builds a hardware fingerprint once and caches it for
 * the process.
 */
namespace Taobao.Seller
{
	using System;
	using System.IO;

	internal class LicenseManager
	{
		private static string ID;

		public static LicenseInfo LoadLicense()
		{
			string s = AppEnvironment.SystemData() + @"\UserInfo.zcsoft";
			string Info;
			if (System.IO.File.Exists(s))
			{
				Info = Util.GetFileContext(s, 65001);
			}
			else
			{
				Info = "";
			}
			try
			{
				// A missing file reaches this call as an empty string; any decrypt exception is
				// logged and makes the method return null.
				Info = EncryptDecrypt.DESDecrypt(Info, "LICENSE_DES_KEY_PLACEHOLDER");
			}
			catch (Exception ex)
			{
				Logger.WriteErrLog(ex.ToString());
				return null;
			}
			return ParseLicense(Info);
		}

		public static bool CheckLicense(LicenseInfo A_0)
		{
			try
			{
				// A null license makes the field read throw inside this try, so the bare catch
				// returns false, which is how IsLicensed fails when loading fails.
				try
				{
					Convert.ToDateTime(A_0.e);
				}
				catch
				{
					AppEnvironment.d = false;
					return false;
				}
				try
				{
					Convert.ToDateTime(A_0.f);
				}
				catch
				{
					AppEnvironment.d = false;
					return false;
				}
				// Both tests compare strings, so they order correctly only when the stored dates
				// use yyyy-MM-dd; it passes when the CreateDate value is no later than tomorrow
				// and today is no later than the EndDate value.
				if (A_0.e.CompareTo(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")) <= 0 && DateTime.Now.ToString("yyyy-MM-dd").CompareTo(A_0.f) <= 0)
				{
					AppEnvironment.d = true;
					return true;
				}
			}
			catch (Exception ex)
			{
				Logger.WriteErrLog(ex.ToString());
			}
			AppEnvironment.d = false;
			return false;
		}

		public static LicenseInfo ParseLicense(string A_0)
		{
			LicenseInfo b = new LicenseInfo();
			b.a = ParseContext.GetHandleGroupResultValue(A_0, "<SoftCode>(?<SoftCode>.*?)</SoftCode>");
			b.b = ParseContext.GetHandleGroupResultValue(A_0, "<MachineCode>(?<MachineCode>.*?)</MachineCode>");
			b.d = ParseContext.GetHandleGroupResultValue(A_0, "<UserName>(?<UserName>.*?)</UserName>");
			b.c = ParseContext.GetHandleGroupResultValue(A_0, "<RegisterName>(?<RegisterName>.*?)</RegisterName>");
			b.e = ParseContext.GetHandleGroupResultValue(A_0, "<CreateDate>(?<CreateDate>.*?)</CreateDate>");
			b.f = ParseContext.GetHandleGroupResultValue(A_0, "<EndDate>(?<EndDate>.*?)</EndDate>");
			b.g = ParseContext.GetHandleGroupResultValue(A_0, "<Param1>(?<Param1>.*?)</Param1>");
			b.h = ParseContext.GetHandleGroupResultValue(A_0, "<Param2>(?<Param2>.*?)</Param2>");
			return b;
		}

		public static bool IsLicensed() { return (System.IO.File.Exists(AppEnvironment.SystemData() + @"\UserInfo.zcsoft") && CheckLicense(LoadLicense())); }

		public static string GetMachineCode()
		{
			// Computed once per process as CPU id plus disk id, falling back to the MAC address
			// when that concatenation is blank.
			if ((ID == null))
			{
				HardwareInfo info = new HardwareInfo();
				ID = info.GetCpuID() + info.GetHardDiskID();
				if ((ID.Trim() == ""))
				{
					ID = info.GetMacAddress();
				}
			}
			return ID;
		}
	}
}
