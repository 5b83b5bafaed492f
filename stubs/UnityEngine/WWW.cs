// Stand-in for UnityEngine.WWW: a real HTTP GET, to loopback hosts only; any other host
// fails at once, as on a machine without network. Runs in the background; a coroutine waits on isDone.
// Dispose lets go of the answer's bytes.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool _isDone;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !IsLoopback(uri)) {
                _error = "Cannot resolve destination host";
                _isDone = true;
                return;
            }
            Task.Run(async () => {
                try {
                    HttpResponseMessage response = await _client.GetAsync(uri);
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                } catch (Exception e) {
                    _error = e.Message;
                }
                _isDone = true;
            });
        }

        static bool IsLoopback(Uri uri) {
            string host = uri.Host.Trim('[', ']');
            return host == "localhost" || (IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip));
        }

        public string error => _isDone ? _error : null;
        public string text => _isDone && _error == null ? Encoding.UTF8.GetString(_bytes) : "";
        public override bool keepWaiting => !_isDone;

        public void Dispose() {
            _bytes = new byte[0];
        }
    }
}
