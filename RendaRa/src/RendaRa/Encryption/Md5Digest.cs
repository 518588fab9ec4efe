using Activation;

namespace J3d84ZjIRaZpZ6Bttu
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
}

namespace cHfbjf5nmFms9gMy8h
{
    internal static class Md5Service
    {
        public static J3d84ZjIRaZpZ6Bttu.Md5Digest Create()
        {
            return new J3d84ZjIRaZpZ6Bttu.Md5Digest();
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5Hex(string text)
        {
            return RendaRa.Encryption.Crypto.MD5Str32(text);
        }
    }
}
