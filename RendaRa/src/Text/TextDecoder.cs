/*
 * Turns a byte buffer into a string, choosing UTF-8, UTF-16 little-endian or UTF-16 big-endian
 * from a leading byte-order mark and falling back to UTF-8 when none matches.
 */
using System.Text;
using System.IO;

namespace Text
{
    class TextDecoder
    {
        public static string DecodeText(byte[] data)
        {
            if (data == null || data.Length == 0)
                return "";
            string text;
            Encoding encoding = Encoding.UTF8;
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            { encoding = Encoding.UTF8; }
            else
                if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
            { encoding = Encoding.Unicode; }
            else
                    if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
            { encoding = Encoding.BigEndianUnicode; };
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(data, 0, data.Length);
                stream.Seek(0, SeekOrigin.Begin);
                // This StreamReader constructor also detects byte-order marks and leaves the mark
                // out of the text, so FF FE 41 00 reads as "A".
                using (StreamReader reader = new StreamReader(stream, encoding))
                {
                    text = reader.ReadToEnd();
                }
            }
            return text;
        }
    }
}
