/*
 * Reads machine identifiers: processor id and disk serial through WMI, and the first non-loopback
 * adapter's physical address. Each returns an empty string when nothing is found.
 */
namespace Taobao.Seller
{
	using System.Management;
	using System.Net.NetworkInformation;

	internal class HardwareInfo
	{
		public string GetCpuID()
		{
			return this.ReadWmi("Win32_Processor", "ProcessorId");
		}

		public string GetHardDiskID()
		{
			return this.ReadWmi("Win32_PhysicalMedia", "SerialNumber");
		}

		public string GetMacAddress()
		{
			// Adapters are taken in the order the system lists them, and the first non-loopback
			// one wins even if it is down.
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				{
					return adapter.GetPhysicalAddress().ToString();
				}
			}
			return "";
		}

		// WMI answers only on Windows; elsewhere (as under Mono) the value is "".
		private string ReadWmi(string className, string propertyName)
		{
			try
			{
				using (ManagementClass management = new ManagementClass(className))
				{
					// The first instance whose property is non-null is returned, trimmed, so on a
					// machine with several processors or disks only one value comes back.
					foreach (ManagementObject instance in management.GetInstances())
					{
						object value = instance.Properties[propertyName].Value;
						if (value != null)
						{
							return value.ToString().Trim();
						}
					}
				}
			}
			catch
			{
			}
			// Reached when no instance has the property or when any WMI call throws, since the
			// catch swallows every exception.
			return "";
		}
	}
}
