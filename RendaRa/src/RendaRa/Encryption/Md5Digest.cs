using Activation;

namespace RendaRa.Encryption
{
    /// <summary>
    /// MD5 through the WinRT hash provider.
    /// </summary>
    internal class Md5Digest
    {
        public byte[] ComputeHash(byte[] data)
        {
            return ActivationHelper.ComputeMd5(data);
        }
    }

    internal static class Md5Service
    {
        public static Md5Digest Create()
        {
            return new Md5Digest();
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5Hex(string text)
        {
            return Crypto.MD5Str32(text);
        }
    }
}
