/*
 * Wraps AesEcbCipher and two MD5 helpers in static calls. Each AES method builds a new ECB-mode
 * cipher from the given key, and string overloads UTF-8-encode their input first. The _ForUrs
 * methods differ from the plain ones only in passing true, not false, as the second argument to
 * Encrypt or Decrypt. The MD5 helpers return hex text: 16 uppercase digits from the middle of the
 * digest, or every digest byte as lowercase hex.
 */
using System;

using System.Text;

using Activation;




namespace RendaRa.Encryption
{
    public static class Crypto
    {
        public static byte[] Encrypt_AES_ECB(string original, byte[] key)
        {
            var aes_cls = new AesEcbCipher(AesEcbCipher.CipherMode.ECB, key);
            return aes_cls.Encrypt(Encoding.UTF8.GetBytes(original), false);
        }
        public static byte[] Encrypt_AES_ECB(byte[] original, byte[] key)
        {
            var aes_cls = new AesEcbCipher(AesEcbCipher.CipherMode.ECB, key);
            return aes_cls.Encrypt(original, false);
        }

        public static byte[] Decrypt_AES_ECB(byte[] data, byte[] key)
        {
            var aes_cls = new AesEcbCipher(AesEcbCipher.CipherMode.ECB, key);
            return aes_cls.Decrypt(data, false);
        }
        public static byte[] Encrypt_AES_ForUrs(string original, byte[] key)
        {
            var aes_cls = new AesEcbCipher(AesEcbCipher.CipherMode.ECB, key);
            return aes_cls.Encrypt(Encoding.UTF8.GetBytes(original), true);
        }
        public static byte[] Encrypt_AES_ForUrs(byte[] original, byte[] key)
        {
            var aes_cls = new AesEcbCipher(AesEcbCipher.CipherMode.ECB, key);
            return aes_cls.Encrypt(original, true);
        }

        public static byte[] Decrypt_AES_ForUrs(byte[] data, byte[] key)
        {
            var aes_cls = new AesEcbCipher(AesEcbCipher.CipherMode.ECB, key);
            return aes_cls.Decrypt(data, true);
        }

        public static string Md5Str16(string ConvertString)
        {
            var md5 = new Md5Digest();
            // BitConverter.ToString with start 4 and length 8 formats only digest bytes 4 to 11,
            // as uppercase pairs joined by hyphens, for example "AB-CD-...", which is 23
            // characters.
            var result=BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(ConvertString)), 4, 8);
            // Removing the 7 hyphens leaves exactly 16 hex digits.
            result = result.Replace("-", "");
            return result;
        }
        

        public static String MD5Str32(string str)
        {
            String cl = str;
            String pwd = "";
            var md5 = Md5Service.Create();
            var s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
            for (int i = 0; i < s.Length; i++)
            {
                // Format "x" drops the leading zero, so PadLeft restores it: 0x0a gives "a" and
                // then "0a", which keeps every byte at two characters.
                pwd = pwd + s[i].ToString("x").PadLeft(2, '0');
            }
            return pwd;
        }
        

        
    }


}
