// Stand-in for Unity's WWW: GET, or POST of a WWWForm, in the background. An http(s) request goes to the
// origin in the setting STANDIN_HTTP_ORIGIN (a server on this machine; the path and query are kept) and
// fails at once when that is not set, so nothing leaves the machine. file://<path> reads that file and
// jar:file://<dataPath>!/assets/<name> reads <dataPath>/StreamingAssets/<name> (Android's StreamingAssets).
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private const string OriginSetting = "STANDIN_HTTP_ORIGIN";

        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private readonly string url;
        private volatile bool done;
        private Task pending;
        private string errorText;
        private byte[] data = new byte[0];

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                Begin(form);
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        public bool isDone
        {
            get { return done; }
        }

        // null on success; "<code> <reason>" for an HTTP status of 400 or more; otherwise what failed.
        public string error
        {
            get { return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return done ? data : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, bom, b.Length - bom);
            }
        }

        // A coroutine that yields the request resumes in the next frame with its answer: the frame waits for it
        // (at most the client's timeout), so frames play the same way whatever the speed of the machine.
        public override bool keepWaiting
        {
            get
            {
                if (!done && pending != null)
                {
                    pending.Wait();
                }
                return !done;
            }
        }

        private void Finish(byte[] body, string failure)
        {
            data = body ?? new byte[0];
            errorText = failure;
            done = true;
        }

        private void Begin(WWWForm form)
        {
            const string jar = "jar:file://", file = "file://", assets = "!/assets/";
            if (url.StartsWith(jar, StringComparison.OrdinalIgnoreCase) && url.Contains(assets))
            {
                string name = url.Substring(url.IndexOf(assets, StringComparison.Ordinal) + assets.Length);
                Finish(File.ReadAllBytes(Path.Combine(Application.dataPath, "StreamingAssets", name)), null);
                return;
            }
            if (url.StartsWith(file, StringComparison.OrdinalIgnoreCase))
            {
                Finish(File.ReadAllBytes(url.Substring(file.Length)), null);
                return;
            }
            Uri uri = new Uri(url);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new NotSupportedException("unsupported URL " + url);
            }
            string origin = Environment.GetEnvironmentVariable(OriginSetting);
            if (string.IsNullOrEmpty(origin))
            {
                Finish(null, "offline: no " + OriginSetting);
                return;
            }
            Uri target = new Uri(origin.TrimEnd('/') + uri.PathAndQuery);
            if (!target.IsLoopback)
            {
                throw new InvalidOperationException(OriginSetting + " must be on this machine: " + origin);
            }
            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (form != null)
            {
                request.Content = new ByteArrayContent(form.data);
                foreach (var header in form.headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            pending = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        int status = (int)response.StatusCode;
                        Finish(body, status >= 400 ? status + " " + response.ReasonPhrase : null);
                    }
                }
                catch (Exception e)
                {
                    Finish(null, e.Message);
                }
                finally
                {
                    request.Dispose();
                }
            });
        }
    }
}
