// Plain stand-ins for the phone's device and network information: this machine answers as one
// phone, always online.
using System;
using System.Text;
using Windows.Storage.Streams;

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string OperatingSystem { get { return "WindowsPhone"; } }
        public string SystemFirmwareVersion { get { return Environment.OSVersion.Version.ToString(); } }
        public string SystemHardwareVersion { get { return "1.0"; } }
        public string SystemManufacturer { get { return "Stand-in"; } }
        public string SystemProductName { get { return Environment.MachineName; } }
    }
}

namespace Windows.System.Profile
{
    public sealed class HardwareToken
    {
        internal HardwareToken(IBuffer id) { Id = id; }
        public IBuffer Id { get; private set; }
    }

    public static class HardwareIdentification
    {
        /// <summary>Stable for this machine and user.</summary>
        public static HardwareToken GetPackageSpecificToken(IBuffer nonce)
        {
            // The nonce is ignored, and the Id is this machine's and user's names as UTF-8, not
            // the hardware description Windows gives.
            return new HardwareToken(new Windows.Storage.Streams.Buffer(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)));
        }
    }
}

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { None, LocalAccess, ConstrainedInternetAccess, InternetAccess }
    public enum DomainConnectivityLevel { None, Unauthenticated, Authenticated }
    public enum NetworkCostType { Unknown, Unrestricted, Fixed, Variable }

    public sealed class ConnectionCost
    {
        public NetworkCostType NetworkCostType { get { return NetworkCostType.Unrestricted; } }
        public bool Roaming { get { return false; } }
        public bool OverDataLimit { get { return false; } }
        public bool ApproachingDataLimit { get { return false; } }
    }

    public sealed class DataPlanUsage
    {
        public uint MegabytesUsed { get; set; }
        public DateTimeOffset LastSyncTime { get; set; }
    }

    public sealed class DataPlanStatus
    {
        public DataPlanUsage DataPlanUsage { get { return null; } }
        public ulong? InboundBitsPerSecond { get { return null; } }
        public ulong? OutboundBitsPerSecond { get { return null; } }
        public uint? DataLimitInMegabytes { get { return null; } }
        public DateTimeOffset? NextBillingCycle { get { return null; } }
        public uint? MaxTransferSizeInMegabytes { get { return null; } }
    }

    public sealed class ConnectionProfile
    {
        public string ProfileName { get { return "Stand-in"; } }
        public NetworkConnectivityLevel GetNetworkConnectivityLevel() { return NetworkConnectivityLevel.InternetAccess; }
        public DomainConnectivityLevel GetDomainConnectivityLevel() { return DomainConnectivityLevel.None; }
        public ConnectionCost GetConnectionCost() { return new ConnectionCost(); }
        public DataPlanStatus GetDataPlanStatus() { return new DataPlanStatus(); }
    }

    public static class NetworkInformation
    {
        /// <summary>
        /// Never null here; Windows gives null when there is no internet connection.
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile() { return new ConnectionProfile(); }
    }
}

namespace Windows.Graphics.Display
{
    public enum ResolutionScale { Invalid = 0, Scale100Percent = 100, Scale140Percent = 140, Scale180Percent = 180 }

    public sealed class DisplayInformation
    {
        public static DisplayInformation GetForCurrentView() { return new DisplayInformation(); }
        public double RawPixelsPerViewPixel { get { return 1.0; } }
        public ResolutionScale ResolutionScale { get { return ResolutionScale.Scale100Percent; } }
        public float LogicalDpi { get { return 96f; } }
    }
}
