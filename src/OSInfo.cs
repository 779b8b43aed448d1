using System;
using System.Management;

namespace Obnolin
{
    // What Program.Main logs of the operating system; none of these throws.
    static class OSInfo
    {
        public static string GetOSName()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT)
            {
                return os.Platform.ToString();
            }
            switch (os.Version.Major * 10 + os.Version.Minor)
            {
                case 50: return "Windows 2000";
                case 51: return "Windows XP";
                case 52: return "Windows Server 2003";
                case 60: return "Windows Vista";
                case 61: return "Windows 7";
                case 62: return "Windows 8";
                case 63: return "Windows 8.1";
                default: return "Windows NT " + os.Version.ToString(2);
            }
        }

        public static string OSVersion
        {
            get { return Environment.OSVersion.Version.ToString(); }
        }

        public static string GetOSServicePack()
        {
            return Environment.OSVersion.ServicePack;
        }

        public static string GetOSProductType()
        {
            try
            {
                foreach (ManagementObject mo in new ManagementClass("Win32_OperatingSystem").GetInstances())
                {
                    switch (Convert.ToInt32(mo["ProductType"]))
                    {
                        case 1: return "Workstation";
                        case 2: return "Domain Controller";
                        case 3: return "Server";
                    }
                }
            }
            catch (Exception e)
            {
                DTSettings.log("Could not get the product type", e.Message);
            }
            return "Unknown";
        }
    }
}
