using System;

namespace Bootstrap
{
    /// <summary>
    /// Runs once before any request: loads the connection settings, the service base address
    /// (RENDARA_SERVICE_URL) and the service's RSA public key (RENDARA_SERVICE_KEY, base64
    /// SubjectPublicKeyInfo).
    /// </summary>
    internal static class Bootstrapper
    {
        private static bool initialized = false;

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;

#if WINDOWS_PHONE_APP
            // The phone has no environment: the same two values come from its local settings.
            var values = Windows.Storage.ApplicationData.Current.LocalSettings.Values;
            var address = values["RENDARA_SERVICE_URL"] as string;
            var key = values["RENDARA_SERVICE_KEY"] as string;
#else
            var address = Environment.GetEnvironmentVariable("RENDARA_SERVICE_URL");
            var key = Environment.GetEnvironmentVariable("RENDARA_SERVICE_KEY");
#endif
            if (!String.IsNullOrEmpty(address))
            {
                ClaimApi.AppConfig.DomainName = address.EndsWith("/") ? address : address + "/";
            }
            if (!String.IsNullOrEmpty(key))
            {
                RsaKeyCrypto.RsaKeyUtility.PublicKeyOverride = key;
            }
        }
    }
}
