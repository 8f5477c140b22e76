// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking) and WWWForm: real HTTP through System.Net.Http on a
// background task; the main thread sees completion at the next frame the host steps (isDone, result, error,
// responseCode, downloadHandler), as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields sent as an application/x-www-form-urlencoded body.</summary>
    public partial class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        /// <summary>The url-encoded body: name=value pairs joined by '&amp;'.</summary>
        internal byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Keeps a response body in memory.</summary>
    public partial class DownloadHandler
    {
        private byte[] bytes;

        /// <summary>The body received so far (null before any).</summary>
        public byte[] data => bytes;

        /// <summary>The body as UTF-8 text ("" before any).</summary>
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        internal void SetData(byte[] body) => bytes = body;
    }

    /// <summary>One HTTP request and its response.</summary>
    public partial class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly string url;
        private readonly string method;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource abort = new CancellationTokenSource();
        private byte[] body;
        private AsyncOperation operation;
        private long received;
        private long expected = -1;
        private volatile bool finished;

        private UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        /// <summary>How the request ended.</summary>
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            /// <summary>
            /// The enum ends at ProtocolError in this stub, unlike Unity's Result, which also has
            /// DataProcessingError. No result here ever reports a download handler failure.
            /// </summary>
            ProtocolError
        }

        /// <summary>Seconds before the request fails with "Request timeout"; 0 means no limit.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        /// <summary>True once the main thread has seen the response (the frame after it arrived).</summary>
        public bool isDone => operation != null && operation.isDone;

        public Result result { get; private set; } = Result.InProgress;

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);

        /// <summary>Fraction of the body received: 1 when done, 0 while the length is unknown.</summary>
        public float downloadProgress
        {
            get
            {
                if (finished) return 1f;
                long total = Interlocked.Read(ref expected);
                return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        /// <summary>A POST of the form's fields; the caller sets the Content-Type header.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            // Post does not set a Content-Type header in this stub, unlike Unity, which sets
            // application/x-www-form-urlencoded for a WWWForm body itself. Without a
            // SetRequestHeader call, the request here goes out with no content type.
            return new UnityWebRequest(uri, "POST") { body = formData.data };
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>Starts the request on a background task; isDone turns true the frame after it ends.</summary>
        public void SendWebRequest()
        {
            // SendWebRequest returns nothing in this stub, unlike Unity, where it returns an
            // operation that a coroutine can yield on. Callers here have to poll isDone each frame
            // instead.
            operation = new AsyncOperation();
            Task.Run(Run);
        }

        /// <summary>Stops a request in flight.</summary>
        public void Dispose()
        {
            if (!finished) abort.Cancel();
        }

        private async Task Run()
        {
            using (CancellationTokenSource timer = new CancellationTokenSource())
            using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(abort.Token, timer.Token))
            {
                if (timeout > 0) timer.CancelAfter(TimeSpan.FromSeconds(timeout));
                try
                {
                    using (HttpRequestMessage message = BuildMessage())
                    using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token))
                    {
                        Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength ?? -1);
                        MemoryStream buffer = new MemoryStream();
                        using (Stream stream = await response.Content.ReadAsStreamAsync(linked.Token))
                        {
                            byte[] chunk = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, linked.Token)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                Interlocked.Add(ref received, n);
                            }
                        }
                        downloadHandler.SetData(buffer.ToArray());
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400)
                        {
                            error = "server answered " + responseCode;
                            result = Result.ProtocolError;
                        }
                        else
                        {
                            result = Result.Success;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    error = abort.IsCancellationRequested ? "aborted" : "Request timeout";
                    result = Result.ConnectionError;
                }
                catch (Exception e) when (e is HttpRequestException || e is IOException)
                {
                    error = "no connection";
                    result = Result.ConnectionError;
                }
                catch (Exception e) when (e is InvalidOperationException || e is UriFormatException || e is NotSupportedException)
                {
                    error = "bad address";
                    result = Result.ConnectionError;
                }
                finally
                {
                    finished = true;
                    operation.WorkFinished();
                }
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null) message.Content = new ByteArrayContent(body);
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            return message;
        }
    }
}
