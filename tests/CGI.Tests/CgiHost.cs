using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace CGI.Tests
{
    /// <summary>The stand-in web server on out/Web/CGIServer, as the README starts it; requests with curl-style Digest auth.</summary>
    public sealed class CgiHost : IDisposable
    {
        public static readonly string Service = Path.GetDirectoryName(typeof(CgiHost).Assembly.Location);
        readonly Process process;
        public readonly int Port;

        public CgiHost()
        {
            // Port 0 lets the OS choose a free port. The port is released so the host process can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}",
                Path.Combine(Service, "AspNetHost.exe"), Path.Combine(Service, "../../Web/CGIServer"), Port));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.StandardOutput.ReadLine();   // "Serving ..." once it listens
        }

        /// <summary>GET /cgi-bin/CGIServer.cgi?query, answering the Digest challenge with user/password when given.</summary>
        public HttpStatusCode Get(string query, string user, string password, out string body)
        {
            var uri = new Uri(string.Format("http://127.0.0.1:{0}/cgi-bin/CGIServer.cgi?{1}", Port, query));
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Timeout = 120000;
            if (user != null)
            {
                var cache = new CredentialCache();
                cache.Add(uri, "Digest", new NetworkCredential(user, password));
                request.Credentials = cache;
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                body = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        public void Dispose()
        {
            // Kill only a host that is still running. WaitForExit then holds until it is gone, so
            // its port is free again.
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
