// Stand-in for Windows.Web.Http, handing on to global::System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Web.Http
{
    public enum HttpStatusCode { None = 0, Ok = 200, BadRequest = 400, NotFound = 404, InternalServerError = 500 }

    public sealed class HttpMethod
    {
        internal readonly global::System.Net.Http.HttpMethod Method;
        private HttpMethod(global::System.Net.Http.HttpMethod method) { Method = method; }
        public static HttpMethod Get { get { return new HttpMethod(global::System.Net.Http.HttpMethod.Get); } }
        public static HttpMethod Post { get { return new HttpMethod(global::System.Net.Http.HttpMethod.Post); } }
    }

    public interface IHttpContent : IDisposable
    {
        IAsyncOperationWithProgress<IBuffer, ulong> ReadAsBufferAsync();
        IAsyncOperationWithProgress<string, ulong> ReadAsStringAsync();
    }

    public sealed class HttpStreamContent : IHttpContent
    {
        internal readonly global::System.Net.Http.HttpContent Content;
        public HttpStreamContent(IInputStream content) { Content = new global::System.Net.Http.StreamContent(content.AsStreamForRead(0)); }
        internal HttpStreamContent(global::System.Net.Http.HttpContent content) { Content = content; }

        public IAsyncOperationWithProgress<IBuffer, ulong> ReadAsBufferAsync()
        {
            return new TaskOperation<IBuffer, ulong>(Content.ReadAsByteArrayAsync().ContinueWith(t => (IBuffer)new Windows.Storage.Streams.Buffer(t.Result)));
        }

        public IAsyncOperationWithProgress<string, ulong> ReadAsStringAsync() { return new TaskOperation<string, ulong>(Content.ReadAsStringAsync()); }
        public void Dispose() { Content.Dispose(); }
    }

    public sealed class HttpRequestMessage
    {
        public HttpRequestMessage(HttpMethod method, Uri uri) { Method = method; RequestUri = uri; }
        public HttpMethod Method { get; set; }
        public Uri RequestUri { get; set; }
        public IHttpContent Content { get; set; }
    }

    public sealed class HttpResponseMessage : IDisposable
    {
        public HttpStatusCode StatusCode { get; set; }
        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public IHttpContent Content { get; set; }
        public bool IsSuccessStatusCode { get { return (int)StatusCode >= 200 && (int)StatusCode <= 299; } }

        public HttpResponseMessage EnsureSuccessStatusCode()
        {
            if (!IsSuccessStatusCode) throw new Exception("HTTP status " + (int)StatusCode);
            return this;
        }

        public void Dispose() { if (Content != null) Content.Dispose(); }
    }

    public sealed class HttpClient : IDisposable
    {
        private readonly global::System.Net.Http.HttpClient client = new global::System.Net.Http.HttpClient();

        public IAsyncOperationWithProgress<HttpResponseMessage, ulong> GetAsync(Uri uri)
        {
            return SendRequestAsync(new HttpRequestMessage(HttpMethod.Get, uri));
        }

        public IAsyncOperationWithProgress<HttpResponseMessage, ulong> SendRequestAsync(HttpRequestMessage request)
        {
            return new TaskOperation<HttpResponseMessage, ulong>(SendAsync(request));
        }

        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            var message = new global::System.Net.Http.HttpRequestMessage(request.Method.Method, request.RequestUri);
            if (request.Content != null) message.Content = ((HttpStreamContent)request.Content).Content;
            var response = await client.SendAsync(message);
            var result = new HttpResponseMessage { StatusCode = (HttpStatusCode)(int)response.StatusCode, Content = new HttpStreamContent(response.Content) };
            // Only the response headers are copied. System.Net.Http keeps content headers such as
            // Content-Type on the content, so they are lost here, while Windows.Web.Http exposes
            // them on Content.Headers.
            foreach (var h in response.Headers) result.Headers[h.Key] = string.Join(",", h.Value);
            return result;
        }

        public void Dispose() { client.Dispose(); }
    }
}
