/*
 * Converts between hex text and byte arrays, parsing two characters per byte in one direction and
 * formatting each byte in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Activation;



namespace RendaRa.Encryption
{
    public static class Hexify
    {
        public static byte[] Unhexlify(string hexvalue)
        {
            List<byte> h = new List<byte>();
            if (hexvalue.Length % 2 != 0)
            {
                // On odd length, LookupString(2786) is put in front so the text splits into whole
                // pairs.
                hexvalue = ActivationHelper.LookupString(2786) + hexvalue;
            }
            for (int i = 0; i < hexvalue.Length; i += 2)
            {
                string byter = hexvalue.Substring(i, 2);
                // Each pair is parsed in base 16; Convert.ToByte throws FormatException if a pair
                // holds characters that are not hex digits.
                byte b = Convert.ToByte(byter, 16);
                h.Add(b);
            }
            return h.ToArray();
        }
        
        public static string Hexlify(byte[] raw_string)
        {
            StringBuilder tmp_val = new StringBuilder();
            for (int i = 0; i < raw_string.Length; i++)
            {
                // Uses the same per-byte format as EncryptionHelper.ByteString, but without its
                // prefix.
                string hex = String.Format(ActivationHelper.LookupString(2762), (int)raw_string[i]);
                tmp_val.Append(hex);
            }
            return tmp_val.ToString();
        }

    }
}
