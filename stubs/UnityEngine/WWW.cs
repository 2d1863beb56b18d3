// Stands in for the Unity engine's WWW and WWWForm (not Unity's code; written from the game's calls): real HTTP, loopback hosts only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking { internal class WebNamespace { } }

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => files.Add((fieldName, contents, fileName, mimeType));
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        volatile bool done;
        byte[] bytes = new byte[0];
        Texture2D tex;
        public string error { get; private set; }
        public bool isDone => done;
        public float uploadProgress => done ? 1f : 0f;
        public override bool keepWaiting => !done;
        public string text => Encoding.UTF8.GetString(bytes);

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            // Any host but loopback fails at once with this error, unlike Unity, which sends the
            // request.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !(uri.IsLoopback || uri.Host == "localhost"))
            {
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            Task.Run(() => Send(uri, form));
        }

        async Task Send(Uri uri, WWWForm form)
        {
            try
            {
                HttpContent content = null;
                if (form != null && form.files.Count > 0)
                {
                    var m = new MultipartFormDataContent();
                    foreach (var f in form.fields) m.Add(new StringContent(f.Value), f.Key);
                    foreach (var f in form.files)
                    {
                        var b = new ByteArrayContent(f.data);
                        if (f.mime != null) b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                        m.Add(b, f.name, f.file ?? "file.dat");
                    }
                    content = m;
                }
                else if (form != null) content = new FormUrlEncodedContent(form.fields);
                using (var r = content == null ? await client.GetAsync(uri) : await client.PostAsync(uri, content))
                {
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
            done = true;
        }

        public Texture2D texture
        {
            get
            {
                if (tex != null) return tex;
                // The size is read from a PNG header without decoding; other data, JPEG included,
                // gives 8 by 8, unlike Unity, which decodes both.
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return tex = new Texture2D(png ? BE(16) : 8, png ? BE(20) : 8) { bytes = bytes };
            }
        }

        int BE(int i) => (bytes[i] << 24) | (bytes[i + 1] << 16) | (bytes[i + 2] << 8) | bytes[i + 3];

        /// <summary>
        /// Empty here; Unity aborts an unfinished transfer.
        /// </summary>
        public void Dispose() { }
    }
}
