/*
 * Sends signed GET or POST requests and packs the outcome into an HttpResult, with a status code,
 * body text and a ResultCode. Parameters build up in one dictionary, first from the constructor
 * defaults and then from SetParameter or AddParameters. SendRequestAsync adds a signature over
 * that dictionary, then puts the parameters either in the GET URL or, encrypted, in the POST body.
 * A DispatcherTimer started for each request cancels a shared token when it fires, which turns the
 * pending await into a TimeOut result. The URL, method, client and token are instance fields that
 * hold the state of the current request.
 */
#pragma warning disable 1591

namespace HttpApi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Windows.Web.Http;
    using RendaRa.Network;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices.WindowsRuntime;

    internal class HttpApiClient
    {
        private string requestUrl;
        private global::HttpMethod.HttpMethod requestMethod;
        /// <summary>
        /// Default of 30 seconds; a value of zero or less means SendRequestAsync never starts the
        /// timer.
        /// </summary>
        private int timeoutMilliseconds = 30000;
        private Dictionary<string, string> parameters = new Dictionary<string, string>();
        private HttpClient httpClient;
        private CancellationTokenSource cancellationSource;
        private string responseText;
        private Windows.UI.Xaml.DispatcherTimer timeoutTimer;
        public bool IsAborted { get; private set; }
        private bool IsTimedOut { get; set; }

        /// <summary>
        /// Static, so shared by every instance; it is added to the local clock before the signing
        /// timestamp is taken, so a value of 30 signs as if the time were 30 seconds later.
        /// </summary>
        public static int ServiceTimeOffsetSeconds = 0;

        /// <summary>
        /// The three default entries go into the parameter dictionary, so they are sent with every
        /// request and covered by the signature.
        /// </summary>
        public HttpApiClient()
        {
            this.SetParameter("app_id", "RendaRa");
            this.SetParameter("app_ver", "1.0");
            this.SetParameter("device_id", RendaRa.Common.BU.DeviceInfo.GetDeviceID());
        }

        /// <summary>
        /// Each key is inserted or overwritten, so for a duplicate key the incoming value wins over
        /// defaults or earlier values.
        /// </summary>
        public void AddParameters(Dictionary<string, string> para)
        {
            foreach (var p in para)
            {
                if (parameters.ContainsKey(p.Key))
                {
                    parameters[p.Key] = p.Value;
                }
                else
                {
                    parameters.Add(p.Key, p.Value);
                }
            }
        }

        public void SetParameter(string key, string value)
        {
            if (parameters.ContainsKey(key))
            {
                parameters[key] = value;
            }
            else
            {
                parameters.Add(key, value);
            }
        }

        public async Task<HttpResult> SendRequestAsync(string url, global::HttpMethod.HttpMethod method)
        {
            // The signature is computed over the parameters present at this moment, so every
            // parameter must be set before this call; the sign entry itself is then sent along
            // with the others.
            SetParameter("sign", RendaRa.Encryption.EncryptionHelper.GetToken(parameters,
                 RendaRa.Encryption.EncryptionHelper.GetTokenDateTimeTicks(DateTime.Now.AddSeconds(ServiceTimeOffsetSeconds))));
            this.requestUrl = url;
            this.requestMethod = method;
            HttpResult result = new HttpResult();
            result.Data = "";
            result.ResultCode = ResultCode.None;
            result.HttpStatusCode = Windows.Web.Http.HttpStatusCode.None;

            // Returns early with NoNetwork, before any timer is started or client is created.
            if (!RendaRa.Common.BU.PhoneSettings.IsNetworkAvailable)
            {
                result.ResultCode = ResultCode.NoNetwork;
                return result;
            }

            try
            {
                // Only when the override is empty, the first line of a fetched response is stored
                // as the override key; any failure is swallowed, so the main request still goes
                // ahead.
                if (RsaKeyCrypto.RsaKeyUtility.PublicKeyOverride == "")
                {
                    try
                    {
                        using (var keyClient = new HttpClient())
                        using (var hr = await keyClient.GetAsync(new Uri(@"https://www.3d.com")))
                        {
                            var s = await hr.Content.ReadAsStringAsync();
                            var key = s.Split('\n')[0];
                            RsaKeyCrypto.RsaKeyUtility.PublicKeyOverride = key;
                        }
                    }
                    catch
                    {
                    }
                }


                this.IsAborted = false;
                this.IsTimedOut = false;
                httpClient = new HttpClient();
                cancellationSource = new CancellationTokenSource();

                if (timeoutMilliseconds > 0)
                {
                    if (timeoutTimer == null)
                        timeoutTimer = new Windows.UI.Xaml.DispatcherTimer();
                    timeoutTimer.Interval = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                    // The handler is removed before it is added because the timer is reused across
                    // calls, which keeps a single subscription.
                    timeoutTimer.Tick -= OnTimeoutTick;
                    timeoutTimer.Tick += OnTimeoutTick;
                    timeoutTimer.Start();
                }

                responseText = "";
                if (method == global::HttpMethod.HttpMethod.Post)
                {
                    string query = BuildQueryString();

                    // POST sends the same sorted query string as GET, but encrypted as the body
                    // instead of placed in the URL.
                    byte[] enbyte = RendaRa.Encryption.EncryptionHelper.EncryptHttpBody(query);

                    // Create the request content.
                    Stream streamToPost = new MemoryStream(enbyte);
                    HttpStreamContent streamContent = new HttpStreamContent(streamToPost.AsInputStream());
                    HttpRequestMessage request = new HttpRequestMessage(Windows.Web.Http.HttpMethod.Post, new Uri(GetRequestUrl()));
                    request.Content = streamContent;
                    HttpResponseMessage response = await httpClient.SendRequestAsync(request).AsTask(cancellationSource.Token);
                    var body = await response.Content.ReadAsBufferAsync().AsTask(cancellationSource.Token);

                    // A body is decrypted only when the response has an "enc" header equal to
                    // "deflate"; otherwise it is decoded as UTF-8 over the full buffer length.
                    if (response.Headers.Keys.Contains("enc") && response.Headers["enc"] != null && response.Headers["enc"] == "deflate")
                    {
                        responseText = RendaRa.Encryption.EncryptionHelper.DecryptHttpBody(body.ToArray());
                    }
                    else
                    {
                        responseText = Encoding.UTF8.GetString(body.ToArray(), 0, (int)body.Length);
                    }
                    result.Data = responseText;
                    result.HttpStatusCode = response.StatusCode;
                    // Data and HttpStatusCode are filled in before this throws on a non-success
                    // status, so a failed result still carries the body and status but never
                    // reaches OK.
                    response.EnsureSuccessStatusCode();
                }
                else
                {
                    HttpResponseMessage response = await httpClient.GetAsync(new Uri(GetRequestUrl())).AsTask(cancellationSource.Token);
                    responseText = await response.Content.ReadAsStringAsync().AsTask(cancellationSource.Token);
                    result.Data = responseText;
                    result.HttpStatusCode = response.StatusCode;
                    response.EnsureSuccessStatusCode();
                }

                result.ResultCode = ResultCode.OK;
            }
            catch (TaskCanceledException)
            {
                // Cancellation triggered by OnTimeout arrives here as TaskCanceledException and is
                // reported as TimeOut.
                result.ResultCode = ResultCode.TimeOut;
            }
            catch (WebException)
            {
                result.ResultCode = ResultCode.WebException;
            }
            catch (Exception)
            {
                result.ResultCode = ResultCode.Exception;
            }
            finally
            {
                // Runs on every outcome, so a finished request leaves no timer running and
                // disposes its client.
                if (timeoutTimer != null)
                    timeoutTimer.Stop();

                DisposeClient();
            }
            return result;
        }

        public void Abort()
        {
            IsAborted = true;
            DisposeClient();
        }

        /// <summary>
        /// Cancelling the token makes both awaits in SendRequestAsync stop, and disposing the
        /// client ends the underlying connection.
        /// </summary>
        private void OnTimeout()
        {
            IsTimedOut = true;
            cancellationSource.Cancel();
            cancellationSource.Dispose();
            DisposeClient();
        }

        private void DisposeClient()
        {
            if (httpClient != null)
            {
                httpClient.Dispose();
            }
        }

        public string BuildQueryString()
        {
            StringBuilder query = new StringBuilder();
            // Keys are sorted and both keys and values URL-encoded; for example, app_ver=1.0 and
            // app_id=RendaRa become "app_id=RendaRa&app_ver=1.0", with the trailing ampersand
            // trimmed.
            foreach (var kv in parameters.OrderBy(item => item.Key))
            {
                query.Append(WebUtility.UrlEncode(kv.Key) + "=" + WebUtility.UrlEncode(kv.Value.ToString()) + "&");
            }
            return query.ToString().TrimEnd('&');
        }

        public void SetMethod(global::HttpMethod.HttpMethod method)
        {
            this.requestMethod = method;
        }
        /// <summary>
        /// Only GET appends "?" and the query string; any other method returns the bare URL because
        /// its parameters travel in the body.
        /// </summary>
        public string GetRequestUrl()
        {
            if (this.requestMethod == global::HttpMethod.HttpMethod.Get)
            {
                return requestUrl + "?" + BuildQueryString();
            }
            else
            {
                return requestUrl;
            }
        }

        /// <summary>
        /// The timer is stopped after its first tick, so each request can time out at most once.
        /// </summary>
        private void OnTimeoutTick(object sender, object e)
        {
            OnTimeout();
            timeoutTimer.Stop();
        }
    }
}
#pragma warning restore 1591
