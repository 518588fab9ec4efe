/*
 * RSA PKCS#1 v1.5 helpers over the Windows cryptography API: key pair generation, encryption under
 * a public key and decryption with the stored private key. EncryptStringWithPublicKey and
 * EncryptBytesWithPublicKey use the Base64 publicKey, replaced by PublicKeyOverride when that is
 * non-empty. ParsePublicKey finds the key's SubjectPublicKeyInfo by DER-encoding the rsaEncryption
 * OID with SplitOIDs and EncodeObjectIdentifier, then letting IndexOfSequence locate that OID and
 * walk back to the enclosing SEQUENCE. DecryptToString imports privateKey as a CAPI private key
 * blob and returns the plaintext as UTF-8.
 */
using System;
using System.Text;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

namespace RsaKeyCrypto
{
    static class RsaKeyUtility
    {
        private static String privateKey = "PRIVATE_KEY_PLACEHOLDER";
        /// <summary>
        /// Each encrypt call copies a non-empty PublicKeyOverride into this field, so the override
        /// stays in effect even if it is later set back to "".
        /// </summary>
        private static String publicKey = "PUBLIC_KEY_PLACEHOLDER";

        public static String PublicKeyOverride = "";

        /// <summary>
        /// Creates a 7680-bit pair; Item1 is the private key and Item2 the public key, each as
        /// Base64 of a PKCS#1 blob.
        /// </summary>
        public static Tuple<string, string> GenerateKeyPair()
        {
            AsymmetricKeyAlgorithmProvider rsa = AsymmetricKeyAlgorithmProvider.OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1);
            var cryptoKey = rsa.CreateKeyPair(7680);
            IBuffer privateKeyBlob = cryptoKey.Export(CryptographicPrivateKeyBlobType.Pkcs1RsaPrivateKey);
            IBuffer publicKeyBlob = cryptoKey.ExportPublicKey(CryptographicPublicKeyBlobType.Pkcs1RsaPublicKey);

            byte[] privateArr, publicArr;
            CryptographicBuffer.CopyToByteArray(privateKeyBlob, out privateArr);
            CryptographicBuffer.CopyToByteArray(publicKeyBlob, out publicArr);

            String privateStr = Convert.ToBase64String(privateArr);
            String publicStr = Convert.ToBase64String(publicArr);

            Tuple<string, string> keyPair = new Tuple<string, string>(privateStr, publicStr);

            return keyPair;
        }

        /// <summary>
        /// Imports the Base64 key as a BCryptPublicKey blob, not as the SubjectPublicKeyInfo that
        /// ParsePublicKey reads, and returns Base64 ciphertext. The parameter hides the static
        /// publicKey field.
        /// </summary>
        public static String EncryptBufferWithPublicKey(IBuffer plainBuffer, string publicKey)
        {
            AsymmetricKeyAlgorithmProvider asym = AsymmetricKeyAlgorithmProvider.OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1);
            CryptographicKey publicKeyObj = asym.ImportPublicKey(CryptographicBuffer.DecodeFromBase64String(publicKey), CryptographicPublicKeyBlobType.BCryptPublicKey);
            IBuffer encryptedBuffer = CryptographicEngine.Encrypt(publicKeyObj, plainBuffer, null);

            return CryptographicBuffer.EncodeToBase64String(encryptedBuffer);
        }

        public static byte[] EncryptStringWithPublicKey(string message)
        {
            if (PublicKeyOverride != "")
            {
                publicKey = PublicKeyOverride;
            }

            String strPublicKeyText = CryptographicBuffer.DecodeFromBase64String(publicKey).ToString();

            AsymmetricKeyAlgorithmProvider asym = AsymmetricKeyAlgorithmProvider.OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1);

            // Null when no rsaEncryption OID is found in the decoded key.
            CryptographicKey publicKeyTemp = ParsePublicKey(publicKey);
            // PKCS#1 v1.5 limits the UTF-8 message to the key size in bytes minus 11, e.g. 245
            // bytes for a 2048-bit key.
            IBuffer plainBuffer = CryptographicBuffer.ConvertStringToBinary(message, BinaryStringEncoding.Utf8);
            IBuffer encryptedBuffer = CryptographicEngine.Encrypt(publicKeyTemp, plainBuffer, null);

            byte[] encryptData;
            CryptographicBuffer.CopyToByteArray(encryptedBuffer, out encryptData);

            return encryptData;
        }

        /// <summary>
        /// Returns null when the OID is absent. For a 2048-bit key the outer SEQUENCE starts 30 82
        /// 01 22, so pos is 294 and those 294 bytes are imported as an X509SubjectPublicKeyInfo,
        /// the default blob type.
        /// </summary>
        public static CryptographicKey ParsePublicKey(String key)
        {
            int pos;
            CryptographicKey publicKey = null;

            byte[] r = Convert.FromBase64String(key);
            // 1.2.840.113549.1.1.1 is the rsaEncryption OID.
            byte[] oid = EncodeObjectIdentifier("1.2.840.113549.1.1.1");
            int i = IndexOfSequence(r, oid, out pos);

            if (i > -1)
            {
                // pos is the whole SEQUENCE length, including its tag and length bytes.
                byte[] tmp = new byte[pos];
                Array.Copy(r, i, tmp, 0, pos);

                AsymmetricKeyAlgorithmProvider asym = AsymmetricKeyAlgorithmProvider.OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1);
                publicKey = asym.ImportPublicKey(CryptographicBuffer.CreateFromByteArray(tmp));
            }

            return publicKey;
        }


        /// <summary>
        /// Finds pattern in buffer, then walks back from the match to the second 0x30 (SEQUENCE)
        /// tag before it. Returns that index, with the element's total length in pos; with no match
        /// it returns -1 and pos stays 0.
        /// </summary>
        private static int IndexOfSequence(byte[] buffer, byte[] pattern, out int pos)
        {
            int index = -1;
            pos = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                // A match needs at least one byte after the pattern, so a pattern ending at the
                // buffer's last byte is not found.
                if (buffer[i] == pattern[0] && i + pattern.Length < buffer.Length)
                {
                    bool ismatch = true;
                    index = i;

                    for (int j = 1; j < pattern.Length; j++)
                    {
                        if (buffer[i + j] != pattern[j])
                        {
                            ismatch = false;
                            break;
                        }
                    }
                    if (ismatch)
                        break;
                    index = -1;
                }
            }

            if (index > -1)
            {
                // The first walk reaches the AlgorithmIdentifier SEQUENCE just before the OID;
                // after stepping past it, the second walk reaches the outer SEQUENCE. Either walk
                // stops at index 0 if it meets no 0x30.
                for (; index > 0 && buffer[index] != 0x30; index--)
                { }

                index--;

                for (; index > 0 && buffer[index] != 0x30; index--)
                { }
            }

            if (index > -1)
            {
                // DER long form: the low 7 bits count the length bytes. With 0x82 0x01 0x22 the
                // length is 0x0122 = 290, plus 2 + 2 for tag and length bytes gives 294.
                if ((buffer[index + 1] & 0x80) == 0x80)
                {
                    int count = buffer[index + 1] & 0x7F;
                    for (int i = 0; i < count; i++)
                    {
                        // The length bytes are big-endian: each earlier byte is shifted 8 bits
                        // further left.
                        pos += (buffer[index + 2 + i] << (count - 1 - i) * 8);
                    }
                    pos += 2 + count;
                }
                else
                {
                    // Short form: the byte is the content length itself, so 0x0D gives pos 15.
                    pos = buffer[index + 1] + 2;
                }
            }

            return index;
        }

        /// <summary>
        /// DER-encodes a dotted OID: tag 0x06, a length byte, the first two arcs packed as 40*a+b,
        /// then each further arc in base 128 with 0x80 set on all but its last byte.
        /// 1.2.840.113549.1.1.1 gives 06 09 2A 86 48 86 F7 0D 01 01 01.
        /// </summary>
        public static byte[] EncodeObjectIdentifier(string _oid)
        {
            int[] tarr;
            byte[] tmparr = new byte[64];
            byte[] ret_arr = null;
            tarr = SplitOIDs(_oid);
            tmparr[0] = 0x06;
            tmparr[2] = Convert.ToByte((tarr[0] * 40 + tarr[1]));
            int enlen = 1;
            int j = 2;
            int k = 3;
            for (; j < tarr.Length; j++)
            {
                int cz = tarr[j];
                if (cz >= 16384)
                {
                    tmparr[k++] = Convert.ToByte(cz / 16384 | 0x80);
                    cz = cz % 16384;
                    enlen++;
                }
                if (cz >= 128)
                {
                    tmparr[k++] = Convert.ToByte(cz / 128 | 0x80);
                    cz = cz % 128;
                    enlen++;
                }
                tmparr[k++] = Convert.ToByte(cz);
                enlen++;
            }
            // enlen counts the content bytes after the tag and length, so copying enlen + 2 bytes
            // trims the 64-byte scratch array.
            tmparr[1] = Convert.ToByte(enlen);
            ret_arr = new byte[enlen + 2];
            Array.Copy(tmparr, 0, ret_arr, 0, enlen + 2);
            return ret_arr;
        }

        /// <summary>
        /// Splits a dotted string into integer arcs in two passes, the first counting parts and the
        /// second parsing them: 1.2.840 gives [1, 2, 840]. A non-numeric part makes Convert.ToInt32
        /// throw.
        /// </summary>
        public static int[] SplitOIDs(string str)
        {
            int index;
            int lastIndex = 0;
            bool runover = false;
            int count = 0;
            int[] ret_var = null;
            do
            {
                index = lastIndex;
                lastIndex = str.IndexOf(".", index);
                if (lastIndex == -1)
                {
                    runover = true;
                }
                ++count;
                ++lastIndex;
            }
            while (runover == false);

            ret_var = new int[count];

            // The first pass ends with lastIndex at -1 + 1 = 0, which is where the second pass has
            // to begin.
            count = 0;
            runover = false;
            do
            {
                index = lastIndex;
                lastIndex = str.IndexOf(".", index);
                if (lastIndex != -1)
                    ret_var[count] = Convert.ToInt32(str.Substring(index, lastIndex - index), 10);
                else
                {
                    runover = true;
                    ret_var[count] = Convert.ToInt32(str.Substring(index, str.Length - index), 10);
                }
                ++lastIndex;
                ++count;
            }
            while (runover == false);

            return ret_var;
        }


        /// <summary>
        /// Works like EncryptStringWithPublicKey, but encrypts the raw bytes with no text encoding.
        /// </summary>
        public static byte[] EncryptBytesWithPublicKey(byte[] message)
        {
            if (PublicKeyOverride != "")
            {
                publicKey = PublicKeyOverride;
            }

            String strPublicKeyText = CryptographicBuffer.DecodeFromBase64String(publicKey).ToString();

            AsymmetricKeyAlgorithmProvider asym = AsymmetricKeyAlgorithmProvider.OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1);

            CryptographicKey publicKeyTemp = ParsePublicKey(publicKey);
            IBuffer plainBuffer = CryptographicBuffer.CreateFromByteArray(message);
            IBuffer encryptedBuffer = CryptographicEngine.Encrypt(publicKeyTemp, plainBuffer, null);

            byte[] encryptData;
            CryptographicBuffer.CopyToByteArray(encryptedBuffer, out encryptData);

            return encryptData;
        }

        /// <summary>
        /// The private key is read as a CAPI private key blob, a different format from the PKCS#1
        /// blobs that GenerateKeyPair exports.
        /// </summary>
        public static String DecryptToString(byte[] bytes)
        {
            // PrivateKey
            IBuffer privatekeyBuffer = CryptographicBuffer.DecodeFromBase64String(privateKey);
            AsymmetricKeyAlgorithmProvider asym = AsymmetricKeyAlgorithmProvider.OpenAlgorithm(AsymmetricAlgorithmNames.RsaPkcs1);
            CryptographicKey privateKeyObj = asym.ImportKeyPair(privatekeyBuffer, CryptographicPrivateKeyBlobType.Capi1PrivateKey);

            IBuffer cipherBuffer = bytes.AsBuffer();
            IBuffer plainBuffer = CryptographicEngine.Decrypt(privateKeyObj, cipherBuffer, null);

            Byte[] testData;
            CryptographicBuffer.CopyToByteArray(plainBuffer, out testData);
            return System.Text.UTF8Encoding.UTF8.GetString(testData, 0, testData.Length);
        }
    }
}
