// Stand-in for UnityWebRequest (not Unity's): real HTTP calls through HttpClient, polled by the
// frame loop; a refused connection or an HTTP error status sets isError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage request;

        public DownloadHandler downloadHandler { get; private set; }
        public bool isError { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(HttpRequestMessage request, DownloadHandler handler)
        {
            this.request = request;
            downloadHandler = handler;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formFields) }, new DownloadHandler());
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri), new DownloadHandlerAssetBundle());
        }

        public AsyncOperation Send()
        {
            var operation = new AsyncOperation();
            operation.task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        long total = response.Content.Headers.ContentLength ?? 0;
                        var data = new MemoryStream();
                        Stream stream = await response.Content.ReadAsStreamAsync();
                        byte[] chunk = new byte[4096];
                        int read;
                        while ((read = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                        {
                            data.Write(chunk, 0, read);
                            if (total > 0) operation.loaded = 0.99f * data.Length / total;
                        }
                        downloadHandler.data = data.ToArray();
                        if (!response.IsSuccessStatusCode)
                        {
                            isError = true;
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
                {
                    isError = true;
                    error = e.Message;
                }
            });
            return operation;
        }

        public void Dispose() => request.Dispose();
    }

    public class DownloadHandler
    {
        internal byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle => data == null ? null : AssetBundle.FromZip(data);
    }
}
