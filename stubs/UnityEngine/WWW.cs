// Stand-in for the Unity engine: WWW does the real request, http(s) through HttpClient (which honours the
// standard http_proxy setting), file:// URLs and plain paths from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        volatile string failure;
        byte[] data;
        long received, expected = -1;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? failure : null; } }
        public float progress { get { return done ? 1f : expected > 0 ? (float)Interlocked.Read(ref received) / expected : 0f; } }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref received); } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        public Texture2D texture { get { return MakeTexture(true); } }
        public Texture2D textureNonReadable { get { return MakeTexture(false); } }

        Texture2D MakeTexture(bool readable)
        {
            var t = new Texture2D(2, 2);
            if (done && data != null) t.LoadImage(data, !readable);
            return t;
        }

        public AudioClip GetAudioClip() { return GetAudioClip(false, false, AudioType.UNKNOWN); }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false, AudioType.UNKNOWN); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }

        // The stand-in decodes no audio: a clip's length is estimated from its size at 128 kbit/s.
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            byte[] b = bytes;
            // The threeD, stream and audioType arguments are ignored and nothing is decoded, so
            // samples is just the byte count divided by 4. Unity's WWW uses these arguments to
            // decode and set up the clip.
            return new AudioClip { name = Path.GetFileName(url), data = b, length = b.Length / 16000f, samples = b.Length / 4 };
        }


        public void Dispose() { cancel.Cancel(); }

        async Task Fetch(string address)
        {
            try
            {
                if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage response = await client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        expected = response.Content.Headers.ContentLength ?? -1;
                        var buffer = new MemoryStream();
                        using (Stream body = await response.Content.ReadAsStreamAsync())
                        {
                            var chunk = new byte[16384];
                            int n;
                            while ((n = await body.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                Interlocked.Add(ref received, n);
                            }
                        }
                        data = buffer.ToArray();
                        if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                else
                {
                    string path = address.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(address.Substring(7)) : address;
                    if (!File.Exists(path)) { failure = "Couldn't open file " + path; return; }
                    data = File.ReadAllBytes(path);
                    expected = received = data.Length;
                }
            }
            catch (Exception e)
            {
                failure = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
