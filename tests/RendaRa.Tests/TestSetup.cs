using System.Runtime.CompilerServices;
using Xunit;

// The core keeps static state (settings store, session key, clock offset): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RendaRa.Tests
{
    internal static class TestSetup
    {
        /// <summary>The phone's data goes to a fresh folder of this run.</summary>
        [ModuleInitializer]
        internal static void UseFreshAppData()
        {
            Environment.SetEnvironmentVariable("RENDARA_APPDATA", Path.Combine(Path.GetTempPath(), "rendara-tests-" + Guid.NewGuid().ToString("N")));
        }
    }
}
