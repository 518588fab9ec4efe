// Stand-in for Windows.Security.Cryptography and Windows.Security.Cryptography.Core, handing on to
// System.Security.Cryptography: buffers and encodings, MD5/SHA-1 hashes, HMAC, AES (ECB/CBC, with
// or without PKCS#7), RSA PKCS#1 v1.5 with the key blob formats the core names.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding { Utf8, Utf16LE, Utf16BE }

    public static class CryptographicBuffer
    {
        public static IBuffer CreateFromByteArray(byte[] value) { return new Windows.Storage.Streams.Buffer((byte[])value.Clone()); }

        public static void CopyToByteArray(IBuffer buffer, out byte[] value)
        {
            value = buffer == null ? null : (byte[])((Windows.Storage.Streams.Buffer)buffer).Bytes.Clone();
        }

        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            var enc = encoding == BinaryStringEncoding.Utf8 ? Encoding.UTF8 : encoding == BinaryStringEncoding.Utf16LE ? Encoding.Unicode : Encoding.BigEndianUnicode;
            return new Windows.Storage.Streams.Buffer(enc.GetBytes(value));
        }

        public static IBuffer DecodeFromBase64String(string value) { return new Windows.Storage.Streams.Buffer(Convert.FromBase64String(value)); }
        public static string EncodeToBase64String(IBuffer buffer) { return Convert.ToBase64String(Bytes(buffer)); }
        public static string EncodeToHexString(IBuffer buffer) { return Convert.ToHexString(Bytes(buffer)).ToLowerInvariant(); }
        public static IBuffer GenerateRandom(uint length) { return new Windows.Storage.Streams.Buffer(RandomNumberGenerator.GetBytes((int)length)); }

        internal static byte[] Bytes(IBuffer buffer) { return buffer == null ? null : ((Windows.Storage.Streams.Buffer)buffer).Bytes; }
    }
}

namespace Windows.Security.Cryptography.Core
{
    using Windows.Security.Cryptography;

    public static class HashAlgorithmNames
    {
        public static string Md5 { get { return "MD5"; } }
        public static string Sha1 { get { return "SHA1"; } }
    }

    public static class MacAlgorithmNames
    {
        public static string HmacSha1 { get { return "HMAC_SHA1"; } }
    }

    public static class SymmetricAlgorithmNames
    {
        public static string AesEcb { get { return "AES_ECB"; } }
        public static string AesEcbPkcs7 { get { return "AES_ECB_PKCS7"; } }
    }

    public static class AsymmetricAlgorithmNames
    {
        public static string RsaPkcs1 { get { return "RSA_PKCS1"; } }
    }

    public enum CryptographicPrivateKeyBlobType { Pkcs8RawPrivateKeyInfo, Pkcs1RsaPrivateKey, BCryptPrivateKey, Capi1PrivateKey }
    public enum CryptographicPublicKeyBlobType { X509SubjectPublicKeyInfo, Pkcs1RsaPublicKey, BCryptPublicKey, Capi1PublicKey }

    public sealed class HashAlgorithmProvider
    {
        private readonly string name;
        private HashAlgorithmProvider(string name) { this.name = name; }

        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            // Only MD5 and SHA1 open here. WinRT also opens the SHA-2 names.
            if (algorithm != "MD5" && algorithm != "SHA1") throw new ArgumentException("Unknown hash algorithm " + algorithm);
            return new HashAlgorithmProvider(algorithm);
        }

        public IBuffer HashData(IBuffer data)
        {
            var bytes = CryptographicBuffer.Bytes(data);
            return new Windows.Storage.Streams.Buffer(name == "MD5" ? MD5.HashData(bytes) : SHA1.HashData(bytes));
        }
    }

    public sealed class MacAlgorithmProvider
    {
        private MacAlgorithmProvider() { }

        public static MacAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            // Only HMAC_SHA1 opens here. WinRT also opens HMAC_MD5 and the HMAC SHA-2 names.
            if (algorithm != "HMAC_SHA1") throw new ArgumentException("Unknown MAC algorithm " + algorithm);
            return new MacAlgorithmProvider();
        }

        public CryptographicKey CreateKey(IBuffer keyMaterial) { return new CryptographicKey("HMAC_SHA1", CryptographicBuffer.Bytes(keyMaterial), null); }
    }

    public sealed class SymmetricKeyAlgorithmProvider
    {
        private readonly string name;
        private SymmetricKeyAlgorithmProvider(string name) { this.name = name; }

        /// <summary>AES_ECB, AES_ECB_PKCS7, AES_CBC, AES_CBC_PKCS7.</summary>
        public static SymmetricKeyAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            if (!algorithm.StartsWith("AES_ECB") && !algorithm.StartsWith("AES_CBC")) throw new ArgumentException("Unknown symmetric algorithm " + algorithm);
            return new SymmetricKeyAlgorithmProvider(algorithm);
        }

        public CryptographicKey CreateSymmetricKey(IBuffer keyMaterial) { return new CryptographicKey(name, CryptographicBuffer.Bytes(keyMaterial), null); }
    }

    public sealed class AsymmetricKeyAlgorithmProvider
    {
        private AsymmetricKeyAlgorithmProvider() { }

        public static AsymmetricKeyAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            if (algorithm != "RSA_PKCS1") throw new ArgumentException("Unknown asymmetric algorithm " + algorithm);
            return new AsymmetricKeyAlgorithmProvider();
        }

        public CryptographicKey CreateKeyPair(uint keySize) { return new CryptographicKey("RSA_PKCS1", null, RSA.Create((int)keySize)); }

        public CryptographicKey ImportPublicKey(IBuffer keyBlob) { return ImportPublicKey(keyBlob, CryptographicPublicKeyBlobType.X509SubjectPublicKeyInfo); }

        public CryptographicKey ImportPublicKey(IBuffer keyBlob, CryptographicPublicKeyBlobType blobType)
        {
            var bytes = CryptographicBuffer.Bytes(keyBlob);
            var rsa = RSA.Create();
            switch (blobType)
            {
                case CryptographicPublicKeyBlobType.X509SubjectPublicKeyInfo: rsa.ImportSubjectPublicKeyInfo(bytes, out _); break;
                case CryptographicPublicKeyBlobType.Pkcs1RsaPublicKey: rsa.ImportRSAPublicKey(bytes, out _); break;
                case CryptographicPublicKeyBlobType.BCryptPublicKey:
                    // BCRYPT_RSAKEY_BLOB: magic, bit length, exponent size, modulus size, two prime
                    // sizes (little-endian), then the exponent and modulus (big-endian).
                    int e = BitConverter.ToInt32(bytes, 8), n = BitConverter.ToInt32(bytes, 12);
                    rsa.ImportParameters(new RSAParameters { Exponent = bytes.AsSpan(24, e).ToArray(), Modulus = bytes.AsSpan(24 + e, n).ToArray() });
                    break;
                default:
                    var csp = new RSACryptoServiceProvider();
                    csp.ImportCspBlob(bytes);
                    rsa = csp;
                    break;
            }
            return new CryptographicKey("RSA_PKCS1", null, rsa);
        }

        public CryptographicKey ImportKeyPair(IBuffer keyBlob, CryptographicPrivateKeyBlobType blobType)
        {
            var bytes = CryptographicBuffer.Bytes(keyBlob);
            RSA rsa;
            if (blobType == CryptographicPrivateKeyBlobType.Capi1PrivateKey)
            {
                var csp = new RSACryptoServiceProvider();
                csp.ImportCspBlob(bytes);
                rsa = csp;
            }
            else
            {
                // Every blob type but PKCS#1 and CAPI is read as PKCS#8 here, so a BCrypt private
                // blob throws, unlike WinRT, which reads it.
                rsa = RSA.Create();
                if (blobType == CryptographicPrivateKeyBlobType.Pkcs1RsaPrivateKey) rsa.ImportRSAPrivateKey(bytes, out _);
                else rsa.ImportPkcs8PrivateKey(bytes, out _);
            }
            return new CryptographicKey("RSA_PKCS1", null, rsa);
        }
    }

    public sealed class CryptographicKey
    {
        internal readonly string Algorithm;
        internal readonly byte[] KeyMaterial;
        internal readonly RSA Rsa;

        internal CryptographicKey(string algorithm, byte[] keyMaterial, RSA rsa)
        {
            Algorithm = algorithm;
            KeyMaterial = keyMaterial;
            Rsa = rsa;
        }


        public IBuffer Export(CryptographicPrivateKeyBlobType blobType)
        {
            // Every blob type but PKCS#1 gives PKCS#8 here. WinRT writes the BCrypt and CAPI
            // formats when asked.
            return new Windows.Storage.Streams.Buffer(blobType == CryptographicPrivateKeyBlobType.Pkcs1RsaPrivateKey ? Rsa.ExportRSAPrivateKey() : Rsa.ExportPkcs8PrivateKey());
        }

        public IBuffer ExportPublicKey(CryptographicPublicKeyBlobType blobType)
        {
            return new Windows.Storage.Streams.Buffer(blobType == CryptographicPublicKeyBlobType.Pkcs1RsaPublicKey ? Rsa.ExportRSAPublicKey() : Rsa.ExportSubjectPublicKeyInfo());
        }
    }

    public static class CryptographicEngine
    {
        public static IBuffer Encrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            var bytes = CryptographicBuffer.Bytes(data);
            if (key.Rsa != null) return new Windows.Storage.Streams.Buffer(key.Rsa.Encrypt(bytes, RSAEncryptionPadding.Pkcs1));
            using (var aes = CreateAes(key))
            {
                return new Windows.Storage.Streams.Buffer(IsCbc(key)
                    ? aes.EncryptCbc(bytes, CryptographicBuffer.Bytes(iv), Padding(key))
                    : aes.EncryptEcb(bytes, Padding(key)));
            }
        }

        /// <summary>Throws when the padding does not check out, as WinRT does.</summary>
        public static IBuffer Decrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            var bytes = CryptographicBuffer.Bytes(data);
            if (key.Rsa != null) return new Windows.Storage.Streams.Buffer(key.Rsa.Decrypt(bytes, RSAEncryptionPadding.Pkcs1));
            using (var aes = CreateAes(key))
            {
                return new Windows.Storage.Streams.Buffer(IsCbc(key)
                    ? aes.DecryptCbc(bytes, CryptographicBuffer.Bytes(iv), Padding(key))
                    : aes.DecryptEcb(bytes, Padding(key)));
            }
        }

        public static IBuffer Sign(CryptographicKey key, IBuffer data)
        {
            // This is always HMAC-SHA1 over the key's bytes, whatever algorithm the key was made
            // for. WinRT signs with the key's own algorithm.
            return new Windows.Storage.Streams.Buffer(HMACSHA1.HashData(key.KeyMaterial, CryptographicBuffer.Bytes(data)));
        }

        private static Aes CreateAes(CryptographicKey key)
        {
            var aes = Aes.Create();
            aes.Key = key.KeyMaterial;
            return aes;
        }

        private static bool IsCbc(CryptographicKey key) { return key.Algorithm.StartsWith("AES_CBC"); }
        private static PaddingMode Padding(CryptographicKey key) { return key.Algorithm.EndsWith("PKCS7") ? PaddingMode.PKCS7 : PaddingMode.None; }
    }
}
