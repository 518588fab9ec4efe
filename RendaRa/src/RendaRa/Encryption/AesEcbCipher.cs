using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace RendaRa.Encryption
{
    /// <summary>
    /// AES with a 16, 24 or 32 byte key. With pkcs7 false the data must already fill whole
    /// 16-byte blocks; with true it is padded (PKCS#7) on encrypt and unpadded on decrypt.
    /// </summary>
    internal class AesEcbCipher
    {
        public enum CipherMode
        {
            ECB
        }

        private readonly byte[] key;

        public AesEcbCipher(CipherMode mode, byte[] key)
        {
            this.key = key;
        }

        public byte[] Encrypt(byte[] data, bool pkcs7)
        {
            var encrypted = CryptographicEngine.Encrypt(CreateKey(pkcs7), CryptographicBuffer.CreateFromByteArray(data), null);
            byte[] result;
            CryptographicBuffer.CopyToByteArray(encrypted, out result);
            return result;
        }

        public byte[] Decrypt(byte[] data, bool pkcs7)
        {
            var decrypted = CryptographicEngine.Decrypt(CreateKey(pkcs7), CryptographicBuffer.CreateFromByteArray(data), null);
            byte[] result;
            CryptographicBuffer.CopyToByteArray(decrypted, out result);
            return result;
        }

        private CryptographicKey CreateKey(bool pkcs7)
        {
            var provider = SymmetricKeyAlgorithmProvider.OpenAlgorithm(pkcs7 ? SymmetricAlgorithmNames.AesEcbPkcs7 : SymmetricAlgorithmNames.AesEcb);
            return provider.CreateSymmetricKey(CryptographicBuffer.CreateFromByteArray(key));
        }
    }
}
