// Stand-in for Windows.Foundation (async operations, Size, Rect) and the .NET-for-WinRT extension
// methods the core calls (AsTask, await on an operation, AsBuffer/ToArray, AsInputStream,
// AsStreamForRead, AsRandomAccessStream). Operations wrap a .NET Task.
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Foundation
{
    public interface IAsyncInfo { Task AsTask(); }
    public interface IAsyncAction : IAsyncInfo { }
    public interface IAsyncOperation<TResult> : IAsyncInfo { Task<TResult> AsTaskOf(); }
    public interface IAsyncActionWithProgress<TProgress> : IAsyncAction { }
    public interface IAsyncOperationWithProgress<TResult, TProgress> : IAsyncOperation<TResult> { }

    /// <summary>An operation already running as a .NET task.</summary>
    public sealed class TaskOperation<TResult, TProgress> : IAsyncOperationWithProgress<TResult, TProgress>, IAsyncActionWithProgress<TProgress>
    {
        private readonly Task<TResult> task;
        public TaskOperation(Task<TResult> task) { this.task = task; }
        public Task AsTask() { return task; }
        public Task<TResult> AsTaskOf() { return task; }
    }

    public static class AsyncInfo
    {
        public static IAsyncOperationWithProgress<T, uint> From<T>(Task<T> task) { return new TaskOperation<T, uint>(task); }
        public static IAsyncActionWithProgress<uint> From(Task task)
        {
            return new TaskOperation<bool, uint>(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }));
        }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task AsTask(this IAsyncInfo source) { return source.AsTask(); }
        public static Task<T> AsTask<T>(this IAsyncOperation<T> source) { return source.AsTaskOf(); }

        /// <summary>The task ends as cancelled when the token fires first.</summary>
        public static Task<T> AsTask<T>(this IAsyncOperation<T> source, CancellationToken cancellationToken)
        {
            // Only the waiting is cancelled here; WinRT's AsTask also asks the operation itself to
            // cancel.
            return source.AsTaskOf().WaitAsync(cancellationToken);
        }

        public static TaskAwaiter<T> GetAwaiter<T>(this IAsyncOperation<T> source) { return source.AsTaskOf().GetAwaiter(); }
        public static TaskAwaiter GetAwaiter(this IAsyncAction source) { return source.AsTask().GetAwaiter(); }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) { return new global::Windows.Storage.Streams.Buffer(source); }
        public static byte[] ToArray(this IBuffer source) { return (byte[])((global::Windows.Storage.Streams.Buffer)source).Bytes.Clone(); }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static IInputStream AsInputStream(this Stream stream) { return new StreamAdapter(stream); }
        public static IRandomAccessStream AsRandomAccessStream(this Stream stream) { return new StreamAdapter(stream); }
        /// <summary>
        /// bufferSize is ignored, and only a StreamAdapter is accepted; any other stream throws
        /// InvalidCastException, unlike the library, which wraps any input stream.
        /// </summary>
        public static Stream AsStreamForRead(this IInputStream windowsRuntimeStream, int bufferSize) { return ((StreamAdapter)windowsRuntimeStream).Stream; }
    }
}
