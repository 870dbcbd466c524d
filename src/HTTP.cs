/*
 * Wraps HttpWebRequest in five helpers that each send one request and return the whole response
 * body as a string. They cover GET and form-encoded POST, in async and blocking forms. Every
 * request uses a 5000 ms timeout and accepts gzip or deflate bodies, which the framework unpacks
 * before the reader sees them. GET results are decoded as UTF-8 whatever the server declares,
 * while POST results use the charset the response names and fall back to UTF-8. No state is shared
 * between calls, and a non-success HTTP status surfaces as a WebException from the response call
 * instead of a returned string.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class HTTP {
    /// <summary>
    /// Sends a GET and awaits the response, then reads the full stream as UTF-8 regardless of any
    /// charset the server names.
    /// </summary>
    public static async Task<string> Get(string url) {
        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
        request.Method = "GET";
        request.Timeout = 5000;
        request.ContentType = "text/html;charset=UTF-8";
        request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
        string resStr;
        using(StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8"))) {
            resStr = reader.ReadToEnd();
        }

        return resStr;
    }

    /// <summary>
    /// Posts postData as a form body; the caller must supply it already URL-encoded, since the
    /// string is only turned into UTF-8 bytes here.
    /// </summary>
    public static async Task<string> Post(string url, string postData) {
        HttpWebRequest hwRq = WebRequest.Create(url) as HttpWebRequest;
        hwRq.KeepAlive = false;
        hwRq.Timeout = 5000;
        hwRq.Method = "POST";
        hwRq.ContentType = "application/x-www-form-urlencoded";
        hwRq.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        byte[] bytes = Encoding.UTF8.GetBytes(postData);
        // ContentLength counts UTF-8 bytes, not characters: "a=é" is 3 characters but 4 bytes, and
        // the header must match exactly what is written below.
        hwRq.ContentLength = bytes.Length;
        // The body is written and the stream disposed before the response is requested, because
        // the request is only complete once its stream is closed.
        using(Stream stream = await hwRq.GetRequestStreamAsync()) {
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
        }

        HttpWebResponse response = await hwRq.GetResponseAsync() as HttpWebResponse;
        string charset = response.CharacterSet;
        // A response without a charset gives null or an empty string here, and both fall back to
        // UTF-8 so Encoding.GetEncoding gets a valid name.
        if(charset == null || charset.Length < 1) {
            charset = "UTF-8";
        }
        string resStr;
        using(StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charset))) {
            resStr = streamReader.ReadToEnd();
        }

        return resStr;
    }

    /// <summary>
    /// Blocking version of Get, holding the calling thread until the response arrives or the 5000
    /// ms timeout expires.
    /// </summary>
    public static string GetSync(string url) {
        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
        request.Method = "GET";
        request.Timeout = 5000;
        request.ContentType = "text/html;charset=UTF-8";
        request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        HttpWebResponse response = request.GetResponse() as HttpWebResponse;
        string resStr;
        using(StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8"))) {
            resStr = reader.ReadToEnd();
        }

        return resStr;
    }

    /// <summary>
    /// Blocking version of Post, with the same body, header and charset handling.
    /// </summary>
    public static string PostSync(string url, string postData) {
        HttpWebRequest hwRq = WebRequest.Create(url) as HttpWebRequest;
        hwRq.KeepAlive = false;
        hwRq.Timeout = 5000;
        hwRq.Method = "POST";
        hwRq.ContentType = "application/x-www-form-urlencoded";
        hwRq.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        byte[] bytes = Encoding.UTF8.GetBytes(postData);
        hwRq.ContentLength = bytes.Length;
        using(Stream stream = hwRq.GetRequestStream()) {
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
        }

        HttpWebResponse response = hwRq.GetResponse() as HttpWebResponse;
        string charset = response.CharacterSet;
        if(charset == null || charset.Length < 1) {
            charset = "UTF-8";
        }
        string resStr;
        using(StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charset))) {
            resStr = streamReader.ReadToEnd();
        }

        return resStr;
    }

    /// <summary>
    /// Mixes both styles: the request body is written through the blocking GetRequestStream, and
    /// only the wait for the response is asynchronous.
    /// </summary>
    public static async Task<string> PostSyncRq(string url, string postData) {
        HttpWebRequest hwRq = WebRequest.Create(url) as HttpWebRequest;
        hwRq.KeepAlive = false;
        hwRq.Timeout = 5000;
        hwRq.Method = "POST";
        hwRq.ContentType = "application/x-www-form-urlencoded";
        hwRq.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        byte[] bytes = Encoding.UTF8.GetBytes(postData);
        hwRq.ContentLength = bytes.Length;
        using(Stream stream = hwRq.GetRequestStream()) {
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
        }

        HttpWebResponse response = await hwRq.GetResponseAsync() as HttpWebResponse;
        string charset = response.CharacterSet;
        if(charset == null || charset.Length < 1) {
            charset = "UTF-8";
        }
        string resStr;
        using(StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charset))) {
            resStr = streamReader.ReadToEnd();
        }

        return resStr;
    }

}
