// Unity engine stand-in: WWW and WWWForm - HTTP GET and POST, or files under GAME_SERVER_DIR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }

    // A request that runs in the background; a coroutine that yields it waits until it is done.
    // With GAME_SERVER_DIR set, http(s)://<host>/<path> is answered from $GAME_SERVER_DIR/<host>/<path>.
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool done;
        private byte[] data = new byte[0];
        private string failure;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            // The local-folder answer is read inside the constructor, so isDone is already true
            // when the constructor returns. Unity's WWW completes asynchronously.
            var dir = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
            if (string.IsNullOrEmpty(dir))
                Task.Run(() => Fetch(form));
            else
                Answer(dir);
        }

        public string url { get; }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done ? data : new byte[0]; }
        }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        private async Task Fetch(WWWForm form)
        {
            try
            {
                using (var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        private void Answer(string dir)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                    throw new ArgumentException("unsupported URL");
                var file = Path.Combine(dir, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                if (File.Exists(file))
                    data = File.ReadAllBytes(file);
                else
                    failure = "404 Not Found";
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }
    }
}
