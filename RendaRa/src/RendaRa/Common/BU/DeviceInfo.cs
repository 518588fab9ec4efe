/*
 * Identifies the device and describes its network connection. One shared
 * EasClientDeviceInformation instance holds the hardware and OS description, which the emulator
 * check here and the PhoneSettings properties both read. GetDeviceID turns the package-specific
 * hardware token into a fixed-length hex string. The private formatting helpers build a multi-line
 * text description of a connection profile. ConnectionPropertiesToString writes the profile name
 * and connectivity levels, then appends the text from GetNetworkCost and GetDataPlanStatus, and
 * each of those handles its own null input.
 */
using System;
using RendaRa.Common;
using Windows.UI.Core;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Networking.Connectivity;
using Windows.System.Profile;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace RendaRa.Common.BU
{
    public static class DeviceInfo
    {
        /// <summary>
        /// device Info
        /// </summary> 

        public static EasClientDeviceInformation deviceInfo = new EasClientDeviceInformation();

        /// <summary>
        /// device ID  
        /// </summary>
        public static string GetDeviceID()
        {
            // A null nonce asks for the token without a nonce. Only the token's Id buffer is used
            // below, so its signature and certificate are ignored.
            var hardwareToken                       =HardwareIdentification.GetPackageSpecificToken(null);
            var hardwareId                          =hardwareToken.Id;

            // SHA-1 gives a 20-byte digest, so the returned hex string is always 40 characters
            // long, whatever the length of the raw hardware Id.
            HashAlgorithmProvider sha               =HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Sha1);
            IBuffer hashed                          =sha.HashData(hardwareId);
            return CryptographicBuffer.EncodeToHexString(hashed);
        }


        /// <summary>
        /// is running on emulator
        /// </summary>
        public static bool IsRunningOnEmulator
        {
            // The string comparison is exact and case-sensitive, so only a product name of
            // precisely "Virtual" counts as the emulator.
            get { return deviceInfo.SystemProductName == "Virtual"; }
        }


        /// <summary>
        /// is running on network
        /// </summary>
        public static bool IsNetworkConnect()
        {
        
			string result = string.Empty;
            
            // Any exception from the connectivity query is swallowed and reported as no
            // connection, so callers get false instead of an error.
            try
            {
                ConnectionProfile connection        = NetworkInformation.GetInternetConnectionProfile();
                // Only the presence of a profile is tested and its connectivity level is not
                // checked, so a local-only or constrained connection still returns true.
                if (connection == null)
                    return false;
                else
                    return true;
            }
            catch (Exception)
            {}
            return false;
        }

        /// <summary>
        /// Returns an empty string for a null profile. Otherwise each reported item becomes one
        /// line ending in a newline.
        /// </summary>
        private static String ConnectionPropertiesToString(ConnectionProfile connectionProfile)
        {
            string result = string.Empty;
                
            if (connectionProfile != null)
            {
                result = "ProfileName: " + connectionProfile.ProfileName + "\n";
                // There is no default branch, so a connectivity level not listed here adds no line
                // at all.
                switch (connectionProfile.GetNetworkConnectivityLevel())
                {
                    case NetworkConnectivityLevel.None:
                        result += "NetworkConnectivityLevel: None" + "\n";
                        break;
                    case NetworkConnectivityLevel.LocalAccess:
                        result += "NetworkConnectivityLevel: LocalAccess" + "\n";
                        break;
                    case NetworkConnectivityLevel.ConstrainedInternetAccess:
                        result += "NetworkConnectivityLevel: ConstrainedInternetAccess" + "\n";
                        break;
                    case NetworkConnectivityLevel.InternetAccess:
                        result += "NetworkConnectivityLevel: InternetAccess" + "\n";
                        break;
                }
                // http://msdn.microsoft.com/en-us/library/windows/apps/hh464832.aspx
                // Describes the level of domain connectivity on the network.
                switch (connectionProfile.GetDomainConnectivityLevel())
                {
                    case DomainConnectivityLevel.None:
                        result += "DomainConnectivityLevel: None" + "\n";
                        break;
                    case DomainConnectivityLevel.Unauthenticated:
                        result += "DomainConnectivityLevel: Unauthenticated" + "\n";
                        break;
                    case DomainConnectivityLevel.Authenticated:
                        result += "DomainConnectivityLevel: Authenticated" + "\n";
                        break;
                }

                // The cost and data-plan objects are passed on without a null check because both
                // helpers write their own placeholder line when given null.
                ConnectionCost connectionCost = connectionProfile.GetConnectionCost();
                result += GetNetworkCost(connectionCost);

                DataPlanStatus dataPlanStatus = connectionProfile.GetDataPlanStatus();
                result += GetDataPlanStatus(dataPlanStatus);          
            }
            return result;
        }

        // http://msdn.microsoft.com/en-us/library/jj664845.aspx
        // Represents the cost of network connectivity.
        private static string GetNetworkCost(ConnectionCost connectionCost)
        {

            string result = string.Empty;
            // Every result starts with this label plus two spaces, even in the null case. Example
            // for a fixed, non-roaming connection: "NetworkCostType:   Fixed\nRoaming:
            // False\nOverDataLimit: False\nApproachingDataLimit: False\n".
            result += "NetworkCostType: ";
            result += "  ";

            if (connectionCost == null)
            {
                result += " --ConnectionCost is null--" + "\n";
                return result;
            }

            switch (connectionCost.NetworkCostType)
            {
                case NetworkCostType.Fixed:
                    result += "Fixed";
                    break;
                case NetworkCostType.Variable:
                    result += "Variable";
                    break;
                case NetworkCostType.Unrestricted:
                    result += "Unrestricted";
                    break;
                case NetworkCostType.Unknown:
                    result += "Unknown";
                    break;
                // This branch is reached only for a cost type outside the four values listed
                // above.
                default:
                    result += " Cost DISASTER";
                    break;
            }
            result += "\n";

            // Booleans are concatenated through ToString, so these lines read True or False.
            result += "Roaming: " + connectionCost.Roaming + "\n";
            result += "OverDataLimit: " + connectionCost.OverDataLimit + "\n";
            result += "ApproachingDataLimit: " + connectionCost.ApproachingDataLimit + "\n";
            return result;
        }

        // http://msdn.microsoft.com/en-us/library/jj683793.aspx
        // Provides information about an account's service plan with a network service provider.
        private static string GetDataPlanStatus(DataPlanStatus dataPlanStatus)
        {
            string result = string.Empty;
            // The label has no newline of its own, so it shares a line with whatever is appended
            // first: either the null marker or the MegabytesUsed line.
            result =  "dataPlanStatus: ";
            result += "  ";

            if (dataPlanStatus == null)
            {
                result += " --dataplanstatus is null--" + "\n";
                return result;
            }

            // When usage data is present it adds two lines, and otherwise it adds one marker line.
            if (dataPlanStatus.DataPlanUsage != null)
            {
                result += "MegabytesUsed: " + dataPlanStatus.DataPlanUsage.MegabytesUsed + "\n";
                result += "LastSyncTime: " + dataPlanStatus.DataPlanUsage.LastSyncTime + "\n";
            }
            else
                result += "DataPlanUsage disaster" + "\n";

            // Each remaining nullable property adds exactly one line, holding either its value or
            // an unknown marker.
            if (dataPlanStatus.InboundBitsPerSecond != null)
                result += "InboundBitsPerSecond: " + dataPlanStatus.InboundBitsPerSecond + "\n";
            else
                result += "InboundBitsPerSecond unknown" + "\n";

            if (dataPlanStatus.OutboundBitsPerSecond != null)
                result += "OutboundBitsPerSecond: " + dataPlanStatus.OutboundBitsPerSecond + "\n";
            else
                result += "OutboundBitsPerSecond unknown" + "\n";

            if (dataPlanStatus.DataLimitInMegabytes != null)
                result += "DataLimitInMegabytes: " + dataPlanStatus.DataLimitInMegabytes + "\n";
            else
                result += "DataLimitInMegabytes unknown" + "\n";

            if (dataPlanStatus.NextBillingCycle != null)
                result += "NextBillingCycle: " + dataPlanStatus.NextBillingCycle + "\n";
            else
                result += "NextBillingCycle unknown" + "\n";

            if (dataPlanStatus.MaxTransferSizeInMegabytes != null)
                result += "MaxTransferSizeInMegabytes: " + dataPlanStatus.MaxTransferSizeInMegabytes + "\n";
            else
                result += "MaxTransferSizeInMegabytes unknown" + "\n";

            return result;
        }

    }   
}
