using System;
using Endianness;
using RendaRa.Data;
using RendaRa.Encryption;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace MKey.Common
{
    /// <summary>
    /// 动态口令: the token's 6-digit time-based code (RFC 6238: HMAC-SHA1, 30-second steps,
    /// RFC 4226 truncation) from the stored seed and the server-corrected clock. The screen helpers
    /// are in Util.Page.cs.
    /// </summary>
    public static partial class Util
    {
        public const int OtpPeriodSeconds = 30;

        /// <summary>
        /// The code of the 30-second step that lies stepOffset steps from now, or "" when no seed
        /// is stored.
        /// </summary>
        public static string GetEKeyNumber(int stepOffset = 0)
        {
            var seed = StorageSettingHelper.Load(StorageSettingHelper.EkeySeed_Key);
            if (seed == null)
            {
                return "";
            }

            // The step count as 8 big-endian bytes.
            long counter = EncryptionHelper.GetServiceDateTimeTicks() / OtpPeriodSeconds + stepOffset;
            var message = EndianConverter.GetReversedBytesInt64(counter);

            var provider = MacAlgorithmProvider.OpenAlgorithm(MacAlgorithmNames.HmacSha1);
            var key = provider.CreateKey(CryptographicBuffer.CreateFromByteArray(Hexify.Unhexlify(seed.ToString())));
            byte[] hash;
            CryptographicBuffer.CopyToByteArray(CryptographicEngine.Sign(key, CryptographicBuffer.CreateFromByteArray(message)), out hash);

            int offset = hash[hash.Length - 1] & 0x0f;
            int binary = ((hash[offset] & 0x7f) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            return (binary % 1000000).ToString("D6");
        }
    }
}
