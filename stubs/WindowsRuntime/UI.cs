// Plain stand-ins for the UI host the core touches: the window and its dispatcher (which runs work
// at once), the application theme, a real timer, a message dialog that writes its text to the
// console, and empty page, image and bitmap codec types.
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }
    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        public bool HasThreadAccess { get { return true; } }

        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            // Runs the callback at once on the caller's thread, while the platform queues it to
            // the UI thread.
            agileCallback();
            return AsyncInfo.From(Task.CompletedTask);
        }
    }
}

namespace Windows.UI.Xaml
{
    public enum ApplicationTheme { Light, Dark }

    public sealed class Window
    {
        private static readonly Window current = new Window();
        public static Window Current { get { return current; } }
        public Windows.UI.Core.CoreDispatcher Dispatcher { get; } = new Windows.UI.Core.CoreDispatcher();
        public Rect Bounds { get { return new Rect(0, 0, 480, 800); } }
    }

    public class Application
    {
        private static readonly Application current = new Application();
        public static Application Current { get { return current; } }
        public ApplicationTheme RequestedTheme { get; set; }
    }

    /// <summary>Ticks on a thread-pool thread every Interval while started.</summary>
    public class DispatcherTimer
    {
        private Timer timer;
        public TimeSpan Interval { get; set; }
        public event EventHandler<object> Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => { var t = Tick; if (t != null) t(this, null); }, null, Interval, Interval);
        }

        public void Stop()
        {
            if (timer != null) timer.Dispose();
            timer = null;
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Page { }
}

namespace Windows.UI.Xaml.Media
{
    public class ImageSource { }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public class BitmapImage : Windows.UI.Xaml.Media.ImageSource
    {
        /// <summary>
        /// Reads nothing from the stream, while the platform loads the image from it.
        /// </summary>
        public void SetSource(IRandomAccessStream streamSource) { }
    }
}

namespace Windows.UI.Popups
{
    public sealed class MessageDialog
    {
        private readonly string content;
        public MessageDialog(string content) { this.content = content; }

        public IAsyncOperation<object> ShowAsync()
        {
            Console.WriteLine(content);
            return AsyncInfo.From(Task.FromResult<object>(null));
        }
    }
}

namespace Windows.Graphics.Imaging
{
    public sealed class BitmapDecoder
    {
        public static IAsyncOperation<BitmapDecoder> CreateAsync(IRandomAccessStream stream) { return AsyncInfo.From(Task.FromResult(new BitmapDecoder())); }
    }

    public sealed class BitmapEncoder
    {
        public static IAsyncOperation<BitmapEncoder> CreateForTranscodingAsync(IRandomAccessStream stream, BitmapDecoder bitmapDecoder) { return AsyncInfo.From(Task.FromResult(new BitmapEncoder())); }
        public IAsyncAction FlushAsync() { return AsyncInfo.From(Task.CompletedTask); }
    }
}
