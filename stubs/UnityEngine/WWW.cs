// Stand-in for Unity's WWW: downloads by URL. File URLs ("file://", any case, also the
// Android form "jar:file://<apk>!/assets/...", read from StreamingAssets) are read from disk;
// posted data goes to http addresses on this machine; other URLs are not served and end with an
// error. As in Unity, a download is done at the earliest on the frame after the one that started it.
using System;
using System.IO;
using System.Web;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly string address;
        byte[] data;
        string failure;
        AssetBundle bundle;
        readonly int startFrame = Time.frameCount;
        System.Threading.Tasks.Task posting;

        public WWW(string url)
        {
            address = url;
            string path = LocalPath(url);
            if (path == null) failure = "Cannot connect to destination host";
            else if (!File.Exists(path)) failure = "Couldn't open file " + path;
            else data = File.ReadAllBytes(path);
        }

        public WWW(string url, WWWForm form) : this(url) { }

        public WWW(string url, byte[] postData) : this(url)
        {
            Uri u;
            if (Uri.TryCreate(url, UriKind.Absolute, out u) && u.Scheme == Uri.UriSchemeHttp && u.IsLoopback)
            {
                failure = null;
                posting = Post(u, postData ?? new byte[0]);
            }
        }

        // Posts the bytes to an address on this machine; the answer's bytes, or the failure.
        async System.Threading.Tasks.Task Post(Uri u, byte[] postData)
        {
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                using (var answer = await client.PostAsync(u, new System.Net.Http.ByteArrayContent(postData)))
                {
                    if (answer.IsSuccessStatusCode) data = await answer.Content.ReadAsByteArrayAsync();
                    else failure = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public string url { get { return address; } }

        public bool isDone { get { return Time.frameCount > startFrame && (posting == null || posting.IsCompleted); } }

        public float progress { get { return isDone ? 1f : 0f; } }

        public string error { get { return failure; } }

        public byte[] bytes { get { return data ?? new byte[0]; } }

        public string text { get { return data == null ? "" : TextAsset.Decode(data); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && data != null) bundle = AssetBundle.FromBytes(data, LocalPath(address));
                return bundle;
            }
        }

        // The picture of an image file (its size; see Texture2D.LoadImage).
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (data != null) t.LoadImage(data);
                return t;
            }
        }

        public void Dispose() { data = null; }

        // No cache: the bundle is read from its URL.
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }

        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }

        // The file of a file URL, or null for other URLs.
        internal static string LocalPath(string url)
        {
            string u = url.Replace('\\', '/');
            if (u.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) u = u.Substring(4);
            if (!u.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return null;
            return FilePath(Uri.UnescapeDataString(u.Substring(7)));
        }

        // A file path, with the Android package's assets ("<apk>!/assets" or "<apk>!assets")
        // read from the StreamingAssets folder.
        internal static string FilePath(string path)
        {
            path = path.Replace('\\', '/');
            int bang = path.IndexOf('!');
            if (bang >= 0)
            {
                string rest = path.Substring(bang + 1).TrimStart('/');
                if (rest.StartsWith("assets", StringComparison.OrdinalIgnoreCase)) rest = rest.Substring(6);
                path = Application.streamingAssetsPath + "/" + rest.TrimStart('/');
            }
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return path;
        }
    }

    // Stand-in for Unity's WWWForm: the fields of a form to post (WWW serves no web address,
    // so they are only held).
    public class WWWForm
    {
        readonly System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();

        public void AddField(string fieldName, string value) { fields.Add(fieldName + "=" + value); }

        public void AddField(string fieldName, int i) { fields.Add(fieldName + "=" + i); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            fields.Add(fieldName + "=" + fileName + " (" + mimeType + ", " + contents.Length + " bytes)");
        }
    }
}
