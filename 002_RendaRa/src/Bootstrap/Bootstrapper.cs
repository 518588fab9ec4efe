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

            var address = Environment.GetEnvironmentVariable("RENDARA_SERVICE_URL");
            if (!String.IsNullOrEmpty(address))
            {
                Network2.AppConfig.DomainName = address.EndsWith("/") ? address : address + "/";
            }
            var key = Environment.GetEnvironmentVariable("RENDARA_SERVICE_KEY");
            if (!String.IsNullOrEmpty(key))
            {
                RsaKeyCrypto.RsaKeyUtility.PublicKeyOverride = key;
            }
        }
    }
}
