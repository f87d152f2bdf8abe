// Stand-in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestAssetBundle,
// DownloadHandler(AssetBundle)) and WWW/WWWForm: requests really go over HTTP, to GAME_REMOTE in
// place of the host in the code's URL (path and query kept); with no GAME_REMOTE, or when the
// connection is switched off, they fail as offline. Asset bundles with a hash go through Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>One HTTP exchange on a background task; the frame loop reads its state.</summary>
    internal sealed class HttpExchange : INetworkWait
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<HttpExchange> s_Open = new List<HttpExchange>();

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        Task m_Task;
        internal volatile bool m_Complete;
        internal string m_Error;
        internal byte[] m_Data;
        internal long m_Received;

        public bool IsComplete { get { return m_Complete; } }

        internal static string Redirect(string url)
        {
            var uri = new Uri(url);
            return Application.remote + uri.PathAndQuery;
        }

        internal void Start(string url, HttpContent body)
        {
            if (url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (File.Exists(path)) m_Data = File.ReadAllBytes(path);
                else m_Error = "Cannot connect to destination host";
                m_Complete = true;
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable || Application.remote == null)
            {
                m_Error = "Cannot resolve destination host";
                m_Complete = true;
                return;
            }
            lock (s_Open) s_Open.Add(this);
            string target = Redirect(url);
            m_Task = Task.Run(() => Run(target, body));
        }

        async Task Run(string url, HttpContent body)
        {
            try
            {
                var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = body };
                using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                {
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    using (var buffer = new MemoryStream())
                    {
                        byte[] chunk = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, m_Cancel.Token)) > 0)
                        {
                            if (Application.internetReachability == NetworkReachability.NotReachable) throw new IOException("connection lost");
                            buffer.Write(chunk, 0, n);
                            Interlocked.Add(ref m_Received, n);
                        }
                        m_Data = buffer.ToArray();
                    }
                    if (!response.IsSuccessStatusCode) m_Error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception)
            {
                m_Error = "Cannot connect to destination host";
                m_Data = null;
            }
            finally
            {
                lock (s_Open) s_Open.Remove(this);
                m_Complete = true;
            }
        }

        internal void Abort() { m_Cancel.Cancel(); }

        internal static void AbortAll()
        {
            List<HttpExchange> open;
            lock (s_Open) open = s_Open.ToList();
            foreach (HttpExchange e in open) e.Abort();
        }
    }

    public class DownloadHandler
    {
        internal byte[] m_Data;
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        internal virtual void Complete(UnityWebRequest request) { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal Hash128 m_Hash;
        internal bool m_HasHash;
        public AssetBundle assetBundle { get; private set; }

        internal override void Complete(UnityWebRequest request)
        {
            string name = Path.GetFileName(new Uri(request.url).AbsolutePath);
            if (m_HasHash) Caching.Store(name, m_Hash, m_Data);
            assetBundle = AssetBundle.FromZip(name, m_Data);
        }

        internal AssetBundle LoadCached(string name)
        {
            m_Data = File.ReadAllBytes(Caching.PathFor(name, m_Hash));
            assetBundle = AssetBundle.FromZip(name, m_Data);
            return assetBundle;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation, INetworkWait
    {
        internal UnityWebRequest m_Request;
        public override bool isDone { get { return m_Request.isDone; } }
        bool INetworkWait.IsComplete { get { return m_Request.m_Exchange == null || m_Request.m_Exchange.IsComplete; } }
    }

    public class UnityWebRequest : IDisposable
    {
        internal HttpExchange m_Exchange;
        bool m_Finished;
        string m_Error;

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerBuffer() }; }

        /// <summary>
        /// A second call on the same request starts another exchange here, whereas Unity throws
        /// InvalidOperationException when a request that was already sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (downloadHandler is DownloadHandlerAssetBundle bundle && bundle.m_HasHash)
            {
                string name = Path.GetFileName(new Uri(url).AbsolutePath);
                if (Caching.IsVersionCached(name, bundle.m_Hash))
                {
                    if (bundle.LoadCached(name) == null) m_Error = "Failed to load the cached AssetBundle";
                    m_Finished = true;
                    return new UnityWebRequestAsyncOperation { m_Request = this };
                }
            }
            m_Exchange = new HttpExchange();
            m_Exchange.Start(url, null);
            return new UnityWebRequestAsyncOperation { m_Request = this };
        }

        public bool isDone
        {
            get
            {
                if (m_Finished) return true;
                if (m_Exchange == null || !m_Exchange.IsComplete) return false;
                m_Finished = true;
                m_Error = m_Exchange.m_Error;
                if (downloadHandler != null && m_Exchange.m_Data != null && m_Error == null)
                {
                    downloadHandler.m_Data = m_Exchange.m_Data;
                    downloadHandler.Complete(this);
                    if (downloadHandler is DownloadHandlerAssetBundle b && b.assetBundle == null) m_Error = "Failed to decompress data for the AssetBundle";
                }
                return true;
            }
        }

        public string error { get { return isDone ? m_Error : null; } }

        public ulong downloadedBytes { get { return m_Exchange == null ? 0 : (ulong)Interlocked.Read(ref m_Exchange.m_Received); } }

        /// <summary>
        /// Dispose does nothing here, whereas in Unity it aborts a request still in progress and
        /// frees its resources.
        /// </summary>
        public void Dispose() { }

        internal static void AbortAll() { HttpExchange.AbortAll(); }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// The crc argument is ignored here, whereas Unity checks a downloaded bundle against a
        /// non-zero crc and fails the request when they differ.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0)
        {
            return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAssetBundle { m_Hash = hash, m_HasHash = true } };
        }
    }
}

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable, INetworkWait
    {
        readonly Networking.HttpExchange m_Exchange = new Networking.HttpExchange();

        public WWW(string url) { m_Exchange.Start(url, null); }

        public WWW(string url, WWWForm form) { m_Exchange.Start(url, new FormUrlEncodedContent(form.m_Fields)); }

        public bool isDone { get { return m_Exchange.IsComplete; } }

        public override bool keepWaiting { get { return !isDone; } }

        bool INetworkWait.IsComplete { get { return isDone; } }

        public string error { get { return isDone ? m_Exchange.m_Error : null; } }

        public byte[] bytes { get { return isDone ? m_Exchange.m_Data : null; } }

        /// <summary>
        /// The threeD and stream arguments are ignored and a blank clip is built from the bytes,
        /// whereas Unity decodes the downloaded audio using them.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return (AudioClip)BlankAssets.Create(typeof(AudioClip), "clip", bytes ?? new byte[0]);
        }

        public void Dispose() { }
    }
}
