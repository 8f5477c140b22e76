// Stand-in for the content server (the CDN the boot downloads from): one request it has served.
namespace ContentServer
{
    public sealed class ContentRequest
    {
        public ContentRequest(string method, string path, string body)
        {
            this.Method = method;
            this.Path = path;
            this.Body = body;
        }

        public string Method { get; }

        public string Path { get; }

        public string Body { get; }
    }
}
