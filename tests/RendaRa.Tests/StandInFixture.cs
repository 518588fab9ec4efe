using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace RendaRa.Tests
{
    /// <summary>Starts the service stand-in on a free port of 127.0.0.1 and points the core's
    /// settings at it.</summary>
    public class StandInFixture : IDisposable
    {
        public const int ClockOffset = 120;
        private readonly Process process;
        public readonly string Address;

        public StandInFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Address = "http://127.0.0.1:" + port + "/";

            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
            var configuration = AppContext.BaseDirectory.Contains("Release") ? "Release" : "Debug";
            var standIn = Path.Combine(root, "stubs", "ServiceStandIn", "bin", configuration, "net10.0", "ServiceStandIn.dll");
            var data = Path.Combine(Path.GetTempPath(), "rendara-standin-" + Guid.NewGuid().ToString("N"));
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{standIn}\" --port {port} --data \"{data}\" --clock-offset {ClockOffset}") { RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();

            var key = File.ReadAllText(Path.Combine(data, "public.key"));
            Environment.SetEnvironmentVariable("RENDARA_SERVICE_URL", Address);
            Environment.SetEnvironmentVariable("RENDARA_SERVICE_KEY", key);
            // The variables are set before Initialize; the domain and key are then also set
            // directly.
            Bootstrap.Bootstrapper.Initialize();
            ClaimApi.AppConfig.DomainName = Address;
            RsaKeyCrypto.RsaKeyUtility.PublicKeyOverride = key;
        }

        /// <summary>The host's side of SMS.</summary>
        public Task<string> Sms(string query) { return new HttpClient().GetStringAsync(Address + "sms/" + query); }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandInFixture> { }
}
