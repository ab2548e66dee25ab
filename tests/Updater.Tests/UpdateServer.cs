using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Updater.Tests
{
    /// <summary>
    /// Test stand-in for the HTTP update server, on 127.0.0.1 only: answers "/" (the updater's
    /// connection check) and serves the given files from one update folder, honouring
    /// "Range: bytes=N-" like a web server does. Every request path (and range) is recorded.
    /// </summary>
    sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_szFolder;
        private readonly Dictionary<string, byte[]> m_files;

        public readonly int Port = FreePort();
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public UpdateServer(string szFolder, Dictionary<string, byte[]> files)
        {
            m_szFolder = szFolder;
            m_files = files;
            m_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>A port nothing listens on (the server itself takes another one).</summary>
        public static int FreePort()
        {
            // Port 0 lets the OS pick a port. The listener is stopped at once, so nothing is left
            // listening on it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and that ends this thread.
                try { ctx = m_listener.GetContext(); } catch { return; }
                // A failure answering one request does not stop the loop. Close still ends the
                // response so the client is not left waiting.
                try { Answer(ctx); } catch { }
                try { ctx.Response.Close(); } catch { }
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            string path = ctx.Request.RawUrl;
            string range = ctx.Request.Headers["Range"];
            // Recorded as path plus range, e.g. "/Windows/NVR/STD/ENG/KR/NiwSetup.exe
            // bytes=1000-", the form the tests search for.
            Requests.Enqueue(path + (range != null ? " " + range : ""));

            byte[] data;
            if (path == "/")
            {
                // "/" gets an empty 200 answer, which is enough for the connection check.
                data = new byte[0];
            }
            else if (!path.StartsWith(m_szFolder) || !m_files.TryGetValue(path.Substring(m_szFolder.Length), out data))
            {
                ctx.Response.StatusCode = 404;
                return;
            }

            long from = 0;
            if (range != null && range.StartsWith("bytes=") && range.EndsWith("-"))
            {
                // Takes the digits between "bytes=" and the trailing "-", e.g. "bytes=1000-" gives
                // 1000. Other range forms get the whole file with 200.
                from = long.Parse(range.Substring(6, range.Length - 7));
                ctx.Response.StatusCode = 206;
                // E.g. from 1000 of a 4000-byte file gives "bytes 1000-3999/4000".
                ctx.Response.Headers["Content-Range"] = "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length;
            }
            ctx.Response.ContentLength64 = data.Length - from;
            ctx.Response.OutputStream.Write(data, (int)from, (int)(data.Length - from));
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
