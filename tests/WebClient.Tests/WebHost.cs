using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WebClient.Tests
{
    /// <summary>Runs the stand-in web server on a web folder of the install tree, as its README command does.</summary>
    public sealed class WebHost : IDisposable
    {
        public static readonly string Service = Path.GetDirectoryName(typeof(WebHost).Assembly.Location);
        readonly Process process;
        public readonly int Port;
        public readonly CookieContainer Cookies = new CookieContainer();

        public WebHost(string webFolder)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}",
                Path.Combine(Service, "AspNetHost.exe"), Path.Combine(Service, "../../Web/" + webFolder), Port));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.StandardOutput.ReadLine();   // "Serving ..." once it listens
        }

        /// <summary>A GET, or with <paramref name="form"/> a POST of that form (as the viewers send it).</summary>
        public HttpStatusCode Get(string url, out string body, string form = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(string.Format("http://127.0.0.1:{0}/{1}", Port, url));
            request.CookieContainer = Cookies;
            request.Timeout = 120000;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var writer = new StreamWriter(request.GetRequestStream())) writer.Write(form);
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
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
