/*
 * Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient; `yield return www` waits for
 * the answer. The WWW_URL_REWRITE environment variable ("prefix=replacement", several joined with
 * ';') points a URL prefix elsewhere, e.g. https://analytics.example=http://127.0.0.1:5080, so no
 * address is put into the game's code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = Rewrite(url);
            task = Send(this.url, postData, headers ?? new Dictionary<string, string>());
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        static string Rewrite(string url)
        {
            string rules = Environment.GetEnvironmentVariable("WWW_URL_REWRITE") ?? "";
            foreach (string rule in rules.Split(';').Where(r => r.Contains('=')))
            {
                string prefix = rule.Substring(0, rule.IndexOf('=')), replacement = rule.Substring(rule.IndexOf('=') + 1);
                if (url.StartsWith(prefix))
                    return replacement + url.Substring(prefix.Length);
            }
            return url;
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                    request.Content = new ByteArrayContent(postData);
                foreach (var header in headers)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null)
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    }
                    else
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose aborts the request and frees it.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }
}
