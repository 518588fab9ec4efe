// Stand-in for Windows.Storage.Streams: a buffer over a byte array and streams over a .NET Stream.
using System.IO;

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    public sealed class Buffer : IBuffer
    {
        /// <summary>
        /// Takes the bytes themselves, while the platform Buffer takes a capacity.
        /// </summary>
        public Buffer(byte[] bytes) { Bytes = bytes ?? new byte[0]; }
        public byte[] Bytes { get; private set; }
        public uint Length { get { return (uint)Bytes.Length; } }
    }

    public interface IInputStream : global::System.IDisposable { }

    public interface IRandomAccessStream : IInputStream
    {
        ulong Size { get; }
        void Seek(ulong position);
    }

    public class StreamAdapter : IRandomAccessStream
    {
        public StreamAdapter(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
        public ulong Size { get { return (ulong)Stream.Length; } }
        public void Seek(ulong position) { Stream.Position = (long)position; }
        public void Dispose() { Stream.Dispose(); }
    }

    public sealed class InMemoryRandomAccessStream : StreamAdapter
    {
        public InMemoryRandomAccessStream() : base(new MemoryStream()) { }
    }
}
