// Stand-in for UnityEngine.Networking: UnityWebRequest reads local files and file:// URLs, as WWW does.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequest : System.IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string url) { return new UnityWebRequest { url = url }; }

        public AsyncOperation SendWebRequest()
        {
            var www = new WWW(url);
            downloadHandler.text = www.text;
            downloadHandler.data = www.bytes;
            error = www.error;
            return new AsyncOperation();
        }

        public void Dispose() { }
    }
}
