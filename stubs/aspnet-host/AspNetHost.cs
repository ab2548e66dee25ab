// Stand-in web server: the smallest ASP.NET host, in place of IIS (Debian's xsp4 crashes at start under
// Mono 6.8). It serves one web application folder (its assemblies in <folder>/bin) through
// System.Web.Hosting.ApplicationHost, taking requests from an HttpListener bound to 127.0.0.1.
//   mono AspNetHost.exe <application folder> <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string root = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            Host host = Start(root, port);
            Console.WriteLine("Serving {0} on http://127.0.0.1:{1}/", root, port);
            host.Serve();
        }

        /// <summary>Creates the application domain of the folder; the host's own assembly must be in its bin.</summary>
        public static Host Start(string root, int port)
        {
            string self = Assembly.GetExecutingAssembly().Location;
            string copy = Path.Combine(Path.Combine(root, "bin"), Path.GetFileName(self));
            if (!File.Exists(copy) || File.GetLastWriteTimeUtc(copy) < File.GetLastWriteTimeUtc(self))
                File.Copy(self, copy, true);
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
            host.Listen(port);
            return host;
        }
    }

    public class Host : MarshalByRefObject
    {
        HttpListener listener;

        public override object InitializeLifetimeService() { return null; }

        public void Listen(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
        }

        /// <summary>Answers requests one after another until the listener is stopped.</summary>
        public void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { break; }
                catch (ObjectDisposedException) { break; }
                try { HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context)); }
                catch (Exception ex) { Console.Error.WriteLine(ex); context.Response.Abort(); }
            }
        }

        public void Stop() { listener.Close(); }
    }

    /// <summary>Hands one HttpListener request to ASP.NET and its answer back.</summary>
    class ListenerWorkerRequest : HttpWorkerRequest
    {
        readonly HttpListenerContext context;
        readonly HttpListenerRequest request;
        readonly HttpListenerResponse response;
        readonly MemoryStream body = new MemoryStream();

        public ListenerWorkerRequest(HttpListenerContext context)
        {
            this.context = context;
            request = context.Request;
            response = context.Response;
        }

        public override string GetUriPath() { return request.Url.AbsolutePath; }
        public override string GetQueryString() { return request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return request.RawUrl; }
        public override string GetHttpVerbName() { return request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + request.ProtocolVersion; }
        public override string GetRemoteAddress() { return request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return request.LocalEndPoint.Port; }
        public override string GetServerName() { return request.Url.Host; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePath() { return request.Url.AbsolutePath; }
        public override string GetFilePathTranslated()
        {
            string relative = request.Url.AbsolutePath.Substring(GetAppPath().Length).TrimStart('/');
            return Path.Combine(GetAppPathTranslated(), relative.Replace('/', Path.DirectorySeparatorChar));
        }
        /// <summary>
        /// Path info is always empty in this stub, unlike IIS, which passes trailing path segments
        /// after the file as path info.
        /// </summary>
        public override string GetPathInfo() { return string.Empty; }
        public override string MapPath(string virtualPath)
        {
            string relative = virtualPath.Substring(Math.Min(GetAppPath().Length, virtualPath.Length)).TrimStart('/');
            return Path.Combine(GetAppPathTranslated(), relative.Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index) { return request.Headers[GetKnownRequestHeaderName(index)]; }
        public override string GetUnknownRequestHeader(string name) { return request.Headers[name]; }
        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = new List<string[]>();
            foreach (string name in request.Headers.AllKeys)
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new[] { name, request.Headers[name] });
            return headers.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return null; }
        public override bool IsEntireEntityBodyIsPreloaded() { return false; }
        public override int ReadEntityBody(byte[] buffer, int size) { return request.InputStream.Read(buffer, 0, size); }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            response.StatusCode = statusCode;
            response.StatusDescription = statusDescription;
        }
        public override void SendKnownResponseHeader(int index, string value)
        {
            string name = GetKnownResponseHeaderName(index);
            if (name != "Content-Length" && name != "Transfer-Encoding")
                response.Headers[name] = value;
        }
        public override void SendUnknownResponseHeader(string name, string value) { response.AppendHeader(name, value); }
        public override void SendResponseFromMemory(byte[] data, int length) { body.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length];
                int read = file.Read(buffer, 0, buffer.Length);
                body.Write(buffer, 0, read);
            }
        }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { throw new NotSupportedException(); }
        /// <summary>
        /// The whole answer is kept in memory and written only on the final flush, with
        /// Content-Length from the buffered size. Unlike IIS, a non-final flush sends nothing.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
            if (!finalFlush)
                return;
            response.ContentLength64 = body.Length;
            body.WriteTo(response.OutputStream);
        }
        public override void EndOfRequest() { response.Close(); }
    }
}
