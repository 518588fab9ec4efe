/*
 * Swaps the byte order of 16-, 32- and 64-bit integers and returns either the swapped number or
 * its swapped byte array. Each helper gets the value's bytes in host order from BitConverter and
 * passes them to ReverseBytes, which reverses them in place. The Reverse* methods then read that
 * array back as the same type.
 */
using System;
using System.Text;

namespace Endianness
{
    class EndianConverter
    {
        /// <summary>
        /// Reverses the array in place and returns that same instance, so the caller's array is
        /// changed. Head and tail close in from both ends: with 5 bytes, indexes 0↔4 and 1↔3 swap
        /// and index 2 stays put. An empty array runs no loop, and a null array throws at
        /// bytes.Length.
        /// </summary>
        public static byte[] ReverseBytes(byte[] bytes)
        {
            byte temp;
            int tail = bytes.Length - 1;
            for (int head = 0; head < bytes.Length / 2; head++)
            {
                temp = bytes[head];
                bytes[head] = bytes[tail];
                bytes[tail] = temp;
                tail--;
            }
            return bytes;
        }

        public static short ReverseInt16(short value)
        {
            // Example: 0x1234 becomes 0x3412, and applying the swap twice gives back the original
            // value.
            return BitConverter.ToInt16(ReverseBytes(BitConverter.GetBytes(value)), 0);
        }

        public static ushort ReverseUInt16(ushort value)
        {
            return BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(value)), 0);
        }

        public static int ReverseInt32(int value)
        {
            return BitConverter.ToInt32(ReverseBytes(BitConverter.GetBytes(value)), 0);
        }

        public static uint ReverseUInt32(uint value)
        {
            return BitConverter.ToUInt32(ReverseBytes(BitConverter.GetBytes(value)), 0);
        }

        public static long ReverseInt64(long value)
        {
            return BitConverter.ToInt64(ReverseBytes(BitConverter.GetBytes(value)), 0);
        }

        public static ulong ReverseUInt64(ulong value)
        {
            return BitConverter.ToUInt64(ReverseBytes(BitConverter.GetBytes(value)), 0);
        }

        public static byte[] GetReversedBytesInt16(short value)
        {
            // The returned array holds the value in the order opposite to BitConverter's host
            // order, e.g. big-endian bytes on a little-endian machine.
            return ReverseBytes(BitConverter.GetBytes(value));
        }

        public static byte[] GetReversedBytesInt32(int value)
        {
            return ReverseBytes(BitConverter.GetBytes(value));
        }

        public static byte[] GetReversedBytesUInt16(ushort value)
        {
            return ReverseBytes(BitConverter.GetBytes(value));
        }

        public static byte[] GetReversedBytesUInt32(uint value)
        {
            return ReverseBytes(BitConverter.GetBytes(value));
        }

        public static byte[] GetReversedBytesInt64(long value)
        {
            return ReverseBytes(BitConverter.GetBytes(value));
        }

        public static byte[] GetReversedBytesUInt64(ulong value)
        {
            return ReverseBytes(BitConverter.GetBytes(value));
        }
    }
}
