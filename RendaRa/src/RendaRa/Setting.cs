using ClaimApi;

namespace RendaRa
{
    /// <summary>
    /// Addresses of the service calls, under the service base address.
    /// </summary>
    internal static class Setting
    {
        /// <summary>
        /// Each address is rebuilt on every read, so a changed AppConfig.DomainName applies to the
        /// next call. No separator is inserted: a base of "x/" gives "x/Feedback".
        /// </summary>
        public static string GetServiceTimeURL { get { return AppConfig.DomainName + "GetServiceTime"; } }
        public static string Feedback { get { return AppConfig.DomainName + "Feedback"; } }
        public static string VerifyQrCodeLogin { get { return AppConfig.DomainName + "VerifyQrCodeLogin"; } }
        public static string ConfirmQrCodeLogin { get { return AppConfig.DomainName + "ConfirmQrCodeLogin"; } }
        public static string GetProducts { get { return AppConfig.DomainName + "GetProducts"; } }
        public static string GetGameFeatures { get { return AppConfig.DomainName + "GetGameFeatures"; } }
        public static string GetWebappUrl { get { return AppConfig.DomainName + "GetWebappUrl"; } }
        public static string UrsInitDevice { get { return AppConfig.DomainName + "UrsInitDevice"; } }
        public static string UrsLogin { get { return AppConfig.DomainName + "UrsLogin"; } }
    }
}
