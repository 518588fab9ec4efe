using HttpApi;
using MKey.Common;
using RendaRa.Common;
using RendaRa.Data;
using Xunit;

namespace RendaRa.Tests
{
    /// <summary>RFC 6238 (SHA-1) vectors through GetEKeyNumber: seed stored, time set as the server
    /// offset, each time in the middle of its 30-second window.</summary>
    public class DynamicCodeTests
    {
        private const string RfcSeed = "3132333435363738393031323334353637383930"; // "12345678901234567890"

        [Theory]
        [InlineData(45L, "287082")]           // T = 59
        [InlineData(1111111095L, "081804")]   // T = 1111111109
        [InlineData(1111111125L, "050471")]   // T = 1111111111
        [InlineData(1234567905L, "005924")]   // T = 1234567890
        [InlineData(1999999995L, "279037")]   // T = 2000000000
        public void CodeFollowsRfc6238(long serverTime, string code)
        {
            StorageSettingHelper.Save(StorageSettingHelper.EkeySeed_Key, RfcSeed);
            HttpApiClient.ServiceTimeOffsetSeconds = (int)(serverTime - RendaRaUtil.CurrentLocalTimestamp());

            Assert.Equal(code, Util.GetEKeyNumber(0));
        }

        [Fact]
        public void CodeFollowsTheServerOffsetAndSteps()
        {
            StorageSettingHelper.Save(StorageSettingHelper.EkeySeed_Key, RfcSeed);
            HttpApiClient.ServiceTimeOffsetSeconds = (int)(1111111095L - RendaRaUtil.CurrentLocalTimestamp());
            var before = Util.GetEKeyNumber();

            // One window later on the server's clock, or one step ahead of the same clock.
            HttpApiClient.ServiceTimeOffsetSeconds += 30;
            Assert.Equal("050471", Util.GetEKeyNumber());
            HttpApiClient.ServiceTimeOffsetSeconds -= 30;
            Assert.Equal("050471", Util.GetEKeyNumber(1));
            Assert.Equal("081804", before);
        }

        [Fact]
        public void NoSeedGivesNoCode()
        {
            StorageSettingHelper.Delete(StorageSettingHelper.EkeySeed_Key);
            Assert.Equal("", Util.GetEKeyNumber());
        }
    }
}
