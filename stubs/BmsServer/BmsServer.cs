// Stand-in for the game's analytics server (BmsCtrler.cs): launch config from config.json, batch POSTs answered {"code":0}.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

public class BmsServer
{
    public const int DefaultPort = 8089;

    readonly HttpListener listener = new HttpListener();
    readonly List<string> batches = new List<string>();

    /// The JSON answered to GET .../common/config/info; read from config.json beside the program unless set.
    public string ConfigJson { get; set; } = ReadConfig();

    static string ReadConfig()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "config.json");
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// Base URL for BMS_BASE_URL, e.g. http://127.0.0.1:8089.
    public string BaseUrl { get; private set; }

    /// The answer to every batch POST (a test may set one without "code":0 to see the game retry).
    public string BatchAnswer { get; set; } = "{\"code\":0,\"msg\":\"ok\"}";

    /// Whether answers go out gzip-compressed with a Content-Encoding header, as some servers send them.
    public bool Gzip { get; set; }

    /// The d_data part (a JSON array of events) of every batch received, in order.
    public List<string> Batches { get { lock (batches) return new List<string>(batches); } }

    public void Start(int port = DefaultPort)
    {
        BaseUrl = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(BaseUrl + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() { if (listener.IsListening) listener.Stop(); listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch (Exception) { return; }
            try { Handle(ctx); } catch (Exception e) { Console.Error.WriteLine("[BmsServer] " + e.Message); }
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var rq = ctx.Request;
        int status = 200;
        string answer;
        if (rq.HttpMethod == "POST")
        {
            string body;
            using (var reader = new StreamReader(rq.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            int at = body.IndexOf("d_data=", StringComparison.Ordinal);
            string batch = at < 0 ? body : body.Substring(at + "d_data=".Length);
            lock (batches) batches.Add(batch);
            Console.WriteLine("[BmsServer] batch " + rq.Url.AbsolutePath + ": " + batch);
            answer = BatchAnswer;
        }
        else if (rq.HttpMethod == "GET" && rq.Url.AbsolutePath.EndsWith("/common/config/info", StringComparison.Ordinal) && ConfigJson != null)
            answer = ConfigJson;
        else { status = 404; answer = "{\"code\":404,\"msg\":\"not found\"}"; }

        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        if (Gzip)
        {
            var packed = new MemoryStream();
            using (var zip = new GZipStream(packed, CompressionMode.Compress)) zip.Write(bytes, 0, bytes.Length);
            bytes = packed.ToArray();
            ctx.Response.AddHeader("Content-Encoding", "gzip");
        }
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

}

static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : BmsServer.DefaultPort;
        var server = new BmsServer();
        server.Start(port);
        Console.WriteLine("[BmsServer] listening on " + server.BaseUrl + " (set BMS_BASE_URL to it)");
        Thread.Sleep(Timeout.Infinite);
    }
}
