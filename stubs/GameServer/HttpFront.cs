// Stand-in for the game server: a small HTTP/1.1 server that the client reaches as its http_proxy (absolute-URI requests on any host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    class HttpRequest
    {
        public string Method;
        public string Path;
        public string Query = "";
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = Array.Empty<byte>();

        public string BodyText => Encoding.UTF8.GetString(Body);

        /// <summary>Form fields of an application/x-www-form-urlencoded body and of the query string.</summary>
        public Dictionary<string, string> Form()
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string part in (Query + "&" + BodyText).Split('&'))
            {
                if (part.Length == 0)
                    continue;
                int eq = part.IndexOf('=');
                string k = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
                string v = eq < 0 ? "" : WebUtility.UrlDecode(part.Substring(eq + 1));
                form[k] = v;
            }
            return form;
        }
    }

    class HttpFront
    {
        readonly Server server;
        readonly List<TcpClient> open = new List<TcpClient>();
        TcpListener listener;
        volatile bool stopping;

        public int Port { get; private set; }

        public HttpFront(Server server)
        {
            this.server = server;
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread t = new Thread(AcceptLoop) { IsBackground = true, Name = "http accept" };
            t.Start();
        }

        public void Stop()
        {
            stopping = true;
            listener?.Stop();
            lock (open)
            {
                foreach (TcpClient c in open)
                    c.Close();
                open.Clear();
            }
        }

        void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (open)
                    open.Add(tcp);
                Thread t = new Thread(() => Serve(tcp)) { IsBackground = true, Name = "http connection" };
                t.Start();
            }
        }

        void Serve(TcpClient tcp)
        {
            using (tcp)
            {
                try
                {
                    Stream stream = new BufferedStream(tcp.GetStream());
                    while (!stopping)
                    {
                        HttpRequest req = Read(stream);
                        if (req == null)
                            return;
                        int status;
                        string body;
                        byte[] file = null;
                        try
                        {
                            body = Services.Handle(server, req, out status, out file);
                        }
                        catch (Exception e)
                        {
                            server.Log($"http: {req.Path} failed: {e.Message}");
                            status = 500;
                            body = "{\"status\":2,\"msg\":\"服务器异常\",\"data\":null}";
                        }
                        byte[] bytes = file ?? Encoding.UTF8.GetBytes(body);
                        // Only a Connection: close header ends the connection after this reply.
                        // The version in the request line is never read, so an HTTP/1.0 request
                        // without a Connection header is also kept alive, unlike the HTTP/1.1
                        // rules, which close such a connection by default.
                        bool close = req.Headers.TryGetValue("Connection", out string conn) && conn.Equals("close", StringComparison.OrdinalIgnoreCase);
                        string head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : status == 404 ? "Not Found" : "Error")}\r\n" +
                                      "Content-Type: " + (file != null ? "image/png" : "application/json; charset=utf-8") + "\r\n" +
                                      $"Content-Length: {bytes.Length}\r\n" +
                                      (close ? "Connection: close\r\n" : "Connection: keep-alive\r\n") + "\r\n";
                        byte[] h = Encoding.ASCII.GetBytes(head);
                        stream.Write(h, 0, h.Length);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Flush();
                        if (close)
                            return;
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is NotSupportedException)
                {
                }
                lock (open)
                    open.Remove(tcp);
            }
        }

        /// <summary>One request: request line, headers, a Content-Length or chunked body. Null at the end of the stream.</summary>
        static HttpRequest Read(Stream s)
        {
            string first = ReadLine(s);
            while (first != null && first.Length == 0)
                first = ReadLine(s);
            if (first == null)
                return null;
            string[] parts = first.Split(' ');
            // A request line with fewer than two fields ends the connection without any reply,
            // where the HTTP/1.1 rules ask for a 400 (Bad Request) answer.
            if (parts.Length < 2)
                return null;
            HttpRequest req = new HttpRequest { Method = parts[0] };
            string target = parts[1];
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri = new Uri(target);
                target = uri.PathAndQuery;
            }
            int q = target.IndexOf('?');
            req.Path = q < 0 ? target : target.Substring(0, q);
            req.Query = q < 0 ? "" : target.Substring(q + 1);

            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(s)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    req.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (line == null)
                return null;

            if (req.Headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                s.Write(cont, 0, cont.Length);
                s.Flush();
            }

            if (req.Headers.TryGetValue("Transfer-Encoding", out string te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                MemoryStream body = new MemoryStream();
                while (true)
                {
                    string size = ReadLine(s);
                    if (size == null)
                        return null;
                    int n = Convert.ToInt32(size.Split(';')[0].Trim(), 16);
                    if (n == 0)
                    {
                        while (!string.IsNullOrEmpty(ReadLine(s)))
                        {
                        }
                        break;
                    }
                    body.Write(ReadExactly(s, n));
                    ReadLine(s);
                }
                req.Body = body.ToArray();
            }
            else if (req.Headers.TryGetValue("Content-Length", out string cl) && int.TryParse(cl, out int len) && len > 0)
            {
                req.Body = ReadExactly(s, len);
            }
            return req;
        }

        static byte[] ReadExactly(Stream s, int n)
        {
            byte[] buf = new byte[n];
            s.ReadExactly(buf, 0, n);
            return buf;
        }

        static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int b = s.ReadByte();
                if (b < 0)
                    return sb.Length > 0 ? sb.ToString() : null;
                if (b == '\n')
                    break;
                if (b != '\r')
                    sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
