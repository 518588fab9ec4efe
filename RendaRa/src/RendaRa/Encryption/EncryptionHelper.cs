/*
 * Builds request tokens and server-clock timestamps, and wraps HTTP bodies in an encrypted
 * envelope. EncryptHttpBody length-prefixes and space-pads the text, then encrypts it with AES-ECB
 * under a random key. That key is created once, kept in a static field, and sent RSA-encrypted
 * with each request. DecryptHttpBody reuses the same stored key to unwrap responses, so it needs
 * EncryptHttpBody to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Endianness;
using RsaKeyCrypto;
using Activation;
using Windows.Security.Cryptography;



namespace RendaRa.Encryption
{
    public class EncryptionHelper
    {
        public static string GetToken(IDictionary<string, string> urlkeys, string time)
        {
            String token = "";
            // Pairs are joined in key order with no separator, then the time is appended: {b:2,
            // a:1} with time "100" hashes "a=1b=2100".
            var order = urlkeys.OrderBy(item => item.Key);
            foreach (var item in order)
            {
                token = token + item.Key + "=" + item.Value;
            }
            token = token + time;
            token = Md5Service.GetMd5Hex(token);
            return token;
        }
        public static string GetTokenDateTimeTicks(DateTime dt)
        {
            // Minutes and seconds are dropped, so every time within the same local hour gives the
            // same value; the Unspecified result is treated as local time when converted to UTC.
            var e = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0).ToUniversalTime() - new DateTime(1970, 1, 1);
            return e.TotalSeconds.ToString();
        }
        public static long GetServiceDateTimeTicks()
        {
            var serviceNow = DateTime.Now.AddSeconds(HttpApi.HttpApiClient.ServiceTimeOffsetSeconds);
            // Rebuilding drops the Kind, so the shifted time is treated as local before it is
            // taken to UTC; the cast to long then drops fractional seconds.
            var e = new DateTime(serviceNow.Year, serviceNow.Month, serviceNow.Day, serviceNow.Hour, serviceNow.Minute, serviceNow.Second, serviceNow.Millisecond).ToUniversalTime() - new DateTime(1970, 1, 1);
            return (long)e.TotalSeconds;
        }
        public static DateTime GetServiceDateTime()
        {
            var e = DateTime.Now.AddSeconds(HttpApi.HttpApiClient.ServiceTimeOffsetSeconds);

            return e;
        }
        public static byte[] EncryptHttpBody(string body)
        {
            var lastlen = Encoding.UTF8.GetBytes(body).Length;
            // The 4-byte length prefix counts toward the 16-byte block: a 10-byte body gives 14 %
            // 16 = 14, so fill is 2, and 4 + 12 = 16. If the prefix plus the body is already a
            // multiple of 16, fill comes out as 16 and nothing is added.
            int fill = 16 - (lastlen+4) % 16;
            if (fill != 16)
            {
                for (int i = 0; i < fill; i++)
                {
                    // A space is one UTF-8 byte, so adding characters here adds the same number of
                    // bytes.
                    body = body + ' ';
                }
            }
            var http_json = Encoding.UTF8.GetBytes(body);
            byte[] buf;
            using (var MS = new MemoryStream(0))
            {
                using (var cw = new BinaryWriter(MS))
                {
                    // The prefix holds the unpadded byte length, which lets DecryptHttpBody cut
                    // off the padding spaces.
                    cw.Write(EndianConverter.ReverseInt32(lastlen));
                    cw.Write(http_json);
                    buf = MS.ToArray();
                }
            }
            // The key is made only on the first call and then reused for every later request and
            // for every response.
            if (aes_key_bytes == null)
            {
                CryptographicBuffer.CopyToByteArray(CryptographicBuffer.GenerateRandom(16), out aes_key_bytes);
            }
            var key_params = EncryptAesKey(aes_key_bytes);
            var enbody = Crypto.Encrypt_AES_ECB(buf, aes_key_bytes);

            using (var MS = new MemoryStream(0))
            {
                using (var cw = new BinaryWriter(MS))
                {
                    // Envelope layout: a byte with value 2, then the RSA-encrypted AES key, then
                    // the AES ciphertext.
                    cw.Write((byte)2);
                    cw.Write(key_params);
                    cw.Write(enbody);
                    buf = MS.ToArray();
                }
            }

            return buf;
        }
        public static string DecryptHttpBody(byte[] body)
        {
            string res = "";
            var raw_body = Crypto.Decrypt_AES_ECB(body, aes_key_bytes);
            // The prefix is read back and passed through ReverseInt32 again, which undoes the
            // reversal made when it was written.
            var lenk=BitConverter.ToInt32(BytesRead(raw_body, 0, 4), 0);
            var jlen=EndianConverter.ReverseInt32(lenk);
            // Only jlen bytes after the prefix are decoded, so the padding is left out.
            res = Encoding.UTF8.GetString(raw_body, 4, jlen);
            return res;
        }

        private static byte[] aes_key_bytes = null;

        private static byte[] EncryptAesKey(byte[] key)
        {
            return RsaKeyUtility.EncryptBytesWithPublicKey(key);
        }

        public static string ByteString(byte[] raw_string)
        {
            StringBuilder tmp_val = new StringBuilder();

            for (int i = 0; i < raw_string.Length; i++)
            {

                // Each byte is formatted with LookupString(2762) and given the LookupString(2778)
                // prefix.
                string hex = String.Format(ActivationHelper.LookupString(2762), (int)raw_string[i]);

                tmp_val.Append(ActivationHelper.LookupString(2778) + hex);
            }
            return tmp_val.ToString();
        }
        
        /// <summary>
        /// Always returns count bytes. If the buffer ends early, the copy stops there and the rest
        /// stays zero: with length 6, offset 4 and count 4, two bytes are copied and two zeros
        /// follow.
        /// </summary>
        public static byte[] BytesRead(byte[] buffer, int offset, int count)
        {
            byte[] destinationArray = new byte[count];
            int num = offset + count;
            if (num > buffer.Length)
            {
                num = buffer.Length;
            }
            for (int i = offset; i < num; i++)
            {
                destinationArray[i - offset] = buffer[i];
            }
            return destinationArray;
        }



    }
}
