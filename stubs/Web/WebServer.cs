// Stand-in for every server the code calls: one HTTP server on 127.0.0.1 that the app reaches
// through the proxy setting (http_proxy=http://127.0.0.1:PORT), so it routes each request by its
// host. It serves the redirect page www.redirect.example/r.aspx, the news site's pages as files
// under a folder per host in the data folder, and the SOAP services (*.asmx, see SoapServices).
// A latency.txt in the data folder makes each page of the site answer that many milliseconds late,
// as over a slow network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs.Web
{
    public class WebServer
    {
        private TcpListener _listener;
        private SoapServices _services;

        public string DataFolder { get; private set; }

        /// <summary>
        /// Where the services write what they record (usage logs, crash reports).
        /// </summary>
        public string LogFile { get; set; }

        /// <summary>
        /// Starts listening on 127.0.0.1 (port 0 takes a free port) and returns the port.
        /// </summary>
        public int Start(string dataFolder, int port = 0)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            int listening = ((IPEndPoint)_listener.LocalEndpoint).Port;
            if (LogFile == null)
                LogFile = Path.Combine(Path.GetTempPath(), string.Format("web-{0}.log", listening));
            _services = new SoapServices(DataFolder, LogFile);
            Task.Run(AcceptLoop);
            return listening;
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // the listener closed
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = new BufferedStream(client.GetStream()))
            {
                Response response;
                try
                {
                    // A proxy request line holds the absolute url: GET http://host/path HTTP/1.1
                    string[] requestLine = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    byte[] body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
                    stream.ReadExactly(body);

                    string target = requestLine[1];
                    Uri url = new Uri(target.StartsWith("/") ? "http://" + headers["Host"] + target : target);
                    response = Handle(requestLine[0], url, body);
                    Console.WriteLine("{0} {1} -> {2}", requestLine[0], url, response.Status);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("bad request: {0}", ex.Message);
                    response = Response.Text(400, "Bad Request", "text/plain", ex.Message);
                }
                var head = new StringBuilder();
                head.AppendFormat("HTTP/1.1 {0} {1}\r\n", response.Status, response.Reason);
                head.AppendFormat("Content-Type: {0}\r\n", response.ContentType);
                head.AppendFormat("Content-Length: {0}\r\n", response.Body.Length);
                if (response.Location != null)
                    head.AppendFormat("Location: {0}\r\n", response.Location);
                head.Append("Connection: close\r\n\r\n");
                stream.Write(Encoding.ASCII.GetBytes(head.ToString()));
                stream.Write(response.Body);
                stream.Flush();
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        private Response Handle(string method, Uri url, byte[] body)
        {
            if (method == "POST" && url.AbsolutePath.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
                return _services.Handle(body);
            if (url.Host == "www.redirect.example" && url.AbsolutePath == "/r.aspx")
                return Redirect(url);

            string latency = Path.Combine(DataFolder, "latency.txt");
            if (File.Exists(latency))
                System.Threading.Thread.Sleep(int.Parse(File.ReadAllText(latency).Trim()));
            string file = Path.Combine(DataFolder, url.Host, Uri.UnescapeDataString(url.AbsolutePath).TrimStart('/'));
            if (method != "GET" || !File.Exists(file))
                return Response.Text(404, "Not Found", "text/plain", "not found: " + url);
            return new Response { Status = 200, Reason = "OK", ContentType = ContentType(file), Body = File.ReadAllBytes(file) };
        }

        /// <summary>
        /// r.aspx?rId=00023&amp;rV0=..: answers 302 to the url that redirects.txt gives for rId
        /// ("rId url" lines), with each rVn value put in place of {n}, as it came in the query.
        /// </summary>
        private Response Redirect(Uri url)
        {
            var query = url.Query.TrimStart('?').Split('&')
                .Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
            string rId;
            query.TryGetValue("rId", out rId);
            string target = File.ReadAllLines(Path.Combine(DataFolder, "redirects.txt"))
                .Select(l => l.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries))
                .Where(p => p.Length == 2 && p[0] == rId)
                .Select(p => p[1])
                .FirstOrDefault();
            if (target == null)
                return Response.Text(404, "Not Found", "text/plain", "unknown rId: " + rId);
            foreach (var pair in query.Where(p => p.Key.StartsWith("rV")))
                target = target.Replace("{" + pair.Key.Substring(2) + "}", pair.Value);
            var response = Response.Text(302, "Found", "text/plain", target);
            response.Location = target;
            return response;
        }

        private static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".html": return "text/html; charset=utf-8";
                case ".xml": return "text/xml; charset=utf-8";
                case ".jpg": return "image/jpeg";
                case ".png": return "image/png";
                default: return "application/octet-stream";
            }
        }
    }

    internal class Response
    {
        public int Status;
        public string Reason;
        public string ContentType;
        public string Location;
        public byte[] Body;

        public static Response Text(int status, string reason, string contentType, string text)
        {
            return new Response { Status = status, Reason = reason, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
        }
    }
}
