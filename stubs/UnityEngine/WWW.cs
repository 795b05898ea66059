// Stand-in for UnityEngine.WWW and WWWForm: real HTTP requests (GET, or POST of a form) that finish in the
// background while the game polls isDone or yields the request in a coroutine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Form fields become multipart parts, and each request runs on a background task that fills
    /// the body, headers and error.
    /// </summary>
    public sealed class WWWForm
    {
        internal readonly MultipartFormDataContent content = new MultipartFormDataContent();

        public void AddField(string fieldName, string value)
        {
            content.Add(new StringContent(value ?? string.Empty), fieldName);
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            ByteArrayContent part = new ByteArrayContent(contents);
            part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType ?? "application/octet-stream");
            content.Add(part, fieldName, fileName ?? fieldName + ".dat");
        }
    }

    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task request;
        private byte[] body = new byte[0];

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form.content);
                    body = await response.Content.ReadAsByteArrayAsync();
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    {
                        responseHeaders[header.Key.ToUpperInvariant()] = string.Join(",", header.Value);
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public bool isDone { get { return request.IsCompleted; } }
        /// <summary>
        /// Only 0 or 1 in this stub; Unity reports fractional progress while downloading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public byte[] bytes { get { return body; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(body); } }

        /// <summary>
        /// Does nothing here; Unity's Dispose aborts an unfinished request.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
