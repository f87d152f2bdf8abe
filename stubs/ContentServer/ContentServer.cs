// Stand-in for the game's download and feedback servers: serves stubs/content on 127.0.0.1 by URL
// path. GET /<path>/<pack> zips the folder of that name, GET /<path>/<pack>.manifest writes its
// manifest (the zip's hash on the 6th line, its size in bytes on the 11th); a form POSTed to any
// path is appended, one line per post, to the log file beside the content. Tests start it in-process.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class ContentServer : IDisposable
{
    static readonly DateTimeOffset s_EntryTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);
    readonly object m_LogLock = new object();
    HttpListener m_Listener;

    /// <summary>root: the content folder (default: the copy of stubs/content beside this assembly); logPath: where posts go (default: posts.log beside the content).</summary>
    public ContentServer(string root = null, string logPath = null)
    {
        Root = Path.GetFullPath(root ?? Path.Combine(AppContext.BaseDirectory, "content")).TrimEnd('/');
        LogPath = logPath ?? Path.Combine(Path.GetDirectoryName(Root), "posts.log");
    }

    public string Root { get; }

    public string LogPath { get; }

    /// <summary>e.g. http://127.0.0.1:8089, the value for GAME_REMOTE; null until started.</summary>
    public string BaseUrl { get; private set; }

    /// <summary>Bytes per second at which a pack's zip is sent, so a download spans frames and can be cut mid-way; 0 sends it at once.</summary>
    public int ThrottleBytesPerSecond { get; set; }

    /// <summary>Listens on 127.0.0.1:port, or on a free port when port is 0.</summary>
    public void Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        m_Listener = listener;
        BaseUrl = "http://127.0.0.1:" + port;
        Task.Run(() => Accept(listener));
    }

    /// <summary>Stops listening and cuts every connection still open.</summary>
    public void Stop()
    {
        m_Listener?.Close();
        m_Listener = null;
    }

    public void Dispose() { Stop(); }

    async Task Accept(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Serve(context));
        }
    }

    void Serve(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            if (context.Request.HttpMethod == "POST")
            {
                Record(context.Request);
                Send(response, 200, new byte[0], false);
                return;
            }
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
            bool manifest = path.EndsWith(".manifest");
            string folder = Path.GetFullPath(Path.Combine(Root, manifest ? path.Substring(0, path.Length - ".manifest".Length) : path));
            if (context.Request.HttpMethod != "GET" || !folder.StartsWith(Root + "/") || !Directory.Exists(folder) || Directory.GetDirectories(folder).Length > 0)
            {
                Send(response, 404, new byte[0], false);
                return;
            }
            byte[] zip = Zip(folder);
            if (manifest) Send(response, 200, Encoding.UTF8.GetBytes(Manifest(folder, zip)), false);
            else Send(response, 200, zip, true);
        }
        catch (Exception)
        {
            response.Abort();
        }
    }

    /// <summary>The folder's files as zip entries, in name order with a fixed time, so the same content gives the same bytes.</summary>
    static byte[] Zip(string folder)
    {
        using (var buffer = new MemoryStream())
        {
            using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file));
                    entry.LastWriteTime = s_EntryTime;
                    using (Stream s = entry.Open()) s.Write(File.ReadAllBytes(file));
                }
            }
            return buffer.ToArray();
        }
    }

    static string Manifest(string folder, byte[] zip)
    {
        return "ManifestFileVersion: 0\n"
            + "AssetBundle: " + Path.GetFileName(folder) + "\n"
            + "Hashes:\n"
            + "  AssetFileHash:\n"
            + "    serializedVersion: 2\n"
            + "    Hash: " + Convert.ToHexStringLower(MD5.HashData(zip)) + "\n"
            + "Assets:\n"
            + "  Count: " + Directory.GetFiles(folder).Length + "\n"
            + "  Format: zip\n"
            + "Size:\n"
            + "  Bytes: " + zip.Length + "\n";
    }

    void Send(HttpListenerResponse response, int status, byte[] body, bool throttled)
    {
        response.StatusCode = status;
        response.ContentLength64 = body.Length;
        int rate = throttled ? ThrottleBytesPerSecond : 0;
        int step = rate > 0 ? Math.Max(1, rate / 10) : Math.Max(1, body.Length);
        for (int sent = 0; sent < body.Length; sent += step)
        {
            if (sent > 0) Thread.Sleep(100);
            response.OutputStream.Write(body, sent, Math.Min(step, body.Length - sent));
            response.OutputStream.Flush();
        }
        response.Close();
    }

    /// <summary>One line per post: the path, then each field as name=value (decoded), separated by tabs.</summary>
    void Record(HttpListenerRequest request)
    {
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        var fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(pair => pair.Split('=', 2))
            .Select(kv => Decode(kv[0]) + "=" + (kv.Length > 1 ? Decode(kv[1]) : string.Empty));
        string line = request.Url.AbsolutePath + "\t" + string.Join("\t", fields) + "\n";
        lock (m_LogLock) File.AppendAllText(LogPath, line);
    }

    static string Decode(string text)
    {
        return WebUtility.UrlDecode(text).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
    }
}
