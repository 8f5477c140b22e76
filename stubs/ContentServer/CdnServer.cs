// Stand-in for the content server (the CDN the boot downloads from): serves the files under a
// folder over plain HTTP/1.1 on 127.0.0.1, one request a connection, and records what it was asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ContentServer
{
    /// <summary>
    /// Maps a request path "/a/b.txt" to the file root/a/b.txt: 200 with its bytes, or 404.
    /// </summary>
    public sealed class CdnServer : IDisposable
    {
        private readonly string root;
        private readonly TcpListener listener;
        private readonly List<ContentRequest> requests = new List<ContentRequest>();

        public CdnServer(string root, int port)
        {
            this.root = Path.GetFullPath(root);
            this.listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>Every request served so far, in arrival order.</summary>
        public List<ContentRequest> Requests
        {
            get
            {
                lock (this.requests)
                {
                    return new List<ContentRequest>(this.requests);
                }
            }
        }

        public CdnServer Start()
        {
            this.listener.Start();
            Task.Run(this.AcceptLoop);
            return this;
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await this.listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => this.Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string head = ReadHead(stream);
                    string[] lines = head.Split("\r\n");
                    string[] requestLine = lines[0].Split(' ');
                    int contentLength = 0;
                    foreach (string line in lines)
                    {
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only a Content-Length body is read. A chunked request body, which an
                            // HTTP/1.1 server must accept, is not decoded in this stub.
                            contentLength = int.Parse(line.Substring(15).Trim());
                        }
                    }
                    byte[] body = new byte[contentLength];
                    int read = 0;
                    while (read < contentLength)
                    {
                        int n = stream.Read(body, read, contentLength - read);
                        if (n <= 0)
                        {
                            break;
                        }
                        read += n;
                    }

                    string path = Uri.UnescapeDataString(requestLine[1].Split('?')[0]);
                    lock (this.requests)
                    {
                        this.requests.Add(new ContentRequest(requestLine[0], path, Encoding.UTF8.GetString(body, 0, read)));
                    }

                    string file = Path.GetFullPath(Path.Combine(this.root, path.TrimStart('/')));
                    bool found = file.StartsWith(this.root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file);
                    byte[] content = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("not found");
                    string status = found ? "200 OK" : "404 Not Found";
                    // Every reply is application/octet-stream and closes the connection. A real
                    // HTTP/1.1 server keeps connections alive by default.
                    byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(header, 0, header.Length);
                    stream.Write(content, 0, content.Length);
                    stream.Flush();
                }
                catch (Exception)
                {
                    // A client that hangs up mid-request is simply dropped.
                }
            }
        }

        private static string ReadHead(NetworkStream stream)
        {
            StringBuilder sb = new StringBuilder();
            while (!sb.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    break;
                }
                sb.Append((char)b);
            }
            return sb.ToString().TrimEnd();
        }

        public void Dispose()
        {
            this.listener.Stop();
        }
    }
}
