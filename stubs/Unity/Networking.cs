// Stand-in for UnityWebRequest (not Unity's): real HTTP calls through HttpClient, polled by the
// frame loop; a refused connection, an untrusted certificate or an HTTP error status sets isError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = Trusted });
        readonly HttpRequestMessage request;

        public DownloadHandler downloadHandler { get; private set; }
        public bool isError { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(HttpRequestMessage request, DownloadHandler handler)
        {
            this.request = request;
            downloadHandler = handler;
        }

        // A device trusts what its system trusts; UNITY_TRUSTED_CERT names one more root (a PEM file), as one
        // installed on a test device, so that a server on this machine can be reached over https.
        static bool Trusted(HttpRequestMessage message, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
            string trusted = Environment.GetEnvironmentVariable("UNITY_TRUSTED_CERT");
            if (errors != SslPolicyErrors.RemoteCertificateChainErrors || string.IsNullOrEmpty(trusted))
            {
                return errors == SslPolicyErrors.None;
            }
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.ImportFromPemFile(trusted);
            return chain.Build(certificate);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formFields) }, new DownloadHandler());
        }

        /// <summary>
        /// The version and crc are ignored, while Unity uses them for its cache and to check the
        /// download.
        /// </summary>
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
        /// <summary>
        /// Each read unzips the data again into a new bundle, or gives null if the data is not a
        /// zip archive, whereas Unity's handler gives the one bundle it loaded.
        /// </summary>
        public AssetBundle assetBundle => data == null ? null : AssetBundle.FromZip(data);
    }
}
