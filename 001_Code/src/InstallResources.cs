/*
 * Writes embedded DLL resources to disk next to the running executable, one file per listed name.
 */
using System.Collections.Generic;
using System.Reflection;

namespace SendTo
{
	public static class InstallResources
	{
		public static void Install()
		{
			var sInstallDir = Assembly.GetExecutingAssembly().Location;
			foreach (var sFile in new List<string>
			{
				"Evdavex.Client.Tools.dll",
				"EvdavexClientLibrary.dll",
				"Interop.IWshRuntimeLibrary.dll",
				"Microsoft.Practices.ServiceLocation.dll",
				"Microsoft.Practices.Unity.Configuration.dll",
				"Microsoft.Practices.Unity.dll",
				"Microsoft.Practices.Unity.Interception.dll",
				"Microsoft.Practices.Unity.Interception.Configuration.dll",
				"Microsoft.Practices.Unity.RegistrationByConvention.dll"
			})
			{
				// The resource name is "SendTo.Resources." plus the file name, and the target
				// swaps the executable name in the lowercased path. For example,
				// "C:\App\SendTo.exe" becomes "c:\app\Interop.IWshRuntimeLibrary.dll".
				Util.WriteResourceToDisk("SendTo.Resources." + sFile, sInstallDir.ToLower().Replace("sendto.exe", sFile));
			}
		}
	}
}
