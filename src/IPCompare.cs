/*
 * Compares and converts IPv4 address strings. All five comparison methods go through
 * IPAddressToLongBackwards, which puts the first octet in the high byte so numeric order follows
 * dotted order. IPAddressToLong packs the bytes the other way round, and its result round-trips
 * through LongToIPAddress. IsSelfAssigned tests for the 169.254 link-local range.
 */
using System.Net;

namespace Obnolin
{
    class IPCompare
    {
        public static bool AreEqual(string IPAddr1, string IPAddr2)
        {
            // IPAddress.Parse throws FormatException on an invalid string, so these comparisons
            // need two well-formed addresses.
            return (IPAddressToLongBackwards(IPAddr1) == IPAddressToLongBackwards(IPAddr2));
        }

        public static bool IsGreater(string ToCompare, string CompareAgainst)
        {
            return (IPAddressToLongBackwards(ToCompare) > IPAddressToLongBackwards(CompareAgainst));
        }
        public static bool IsLess(string ToCompare, string CompareAgainst)
        {
            return (IPAddressToLongBackwards(ToCompare) < IPAddressToLongBackwards(CompareAgainst));
        }
        public static bool IsGreaterOrEqual(string ToCompare, string CompareAgainst)
        {
            return (IPAddressToLongBackwards(ToCompare) >= IPAddressToLongBackwards(CompareAgainst));
        }
        public static bool IsLessOrEqual(string ToCompare, string CompareAgainst)
        {
            return (IPAddressToLongBackwards(ToCompare) <= IPAddressToLongBackwards(CompareAgainst));
        }

        public static string LongToIPAddress(uint IPAddr)
        {
            // IPAddress(long) reads the low-order byte as the first octet, so 16777226
            // (0x0100000A) prints as 10.0.0.1.
            return new System.Net.IPAddress((long)IPAddr).ToString();
        }

        public static uint IPAddressToLong(string IPAddr)
        {
            System.Net.IPAddress ip = System.Net.IPAddress.Parse(IPAddr);
            byte[] i = ip.GetAddressBytes();
            uint ipnum = (((uint)i[3]) << 24);
            ipnum += (((uint)i[2]) << 16);
            ipnum += (((uint)i[1]) << 8);
            ipnum += (uint)i[0];
            return ipnum;
        }

        private static uint IPAddressToLongBackwards(string IPAddr)
        {
            System.Net.IPAddress ip = System.Net.IPAddress.Parse(IPAddr);
            byte[] i = ip.GetAddressBytes();
            uint ipnum = (((uint)i[0]) << 24);
            ipnum += (((uint)i[1]) << 16);
            ipnum += (((uint)i[2]) << 8);
            ipnum += (uint)i[3];
            return ipnum;
        }

        public static bool IsSelfAssigned(IPAddress addressToTest)
        {
            byte[] ipBytes = addressToTest.GetAddressBytes();
            if (ipBytes[0] == 169 && ipBytes[1] == 254 &&
                ipBytes[2] >= 0 && ipBytes[2] <= 255 &&
                ipBytes[3] >= 1 && ipBytes[3] <= 254)
            {
                return true;
            }
            return false;
        }

        public static bool IsSelfAssigned(string addressToTest)
        {
            return IsSelfAssigned(IPAddress.Parse(addressToTest));
        }
    }
}
