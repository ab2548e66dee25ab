using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Text;
using WebViewer;
using Xunit;

namespace WebViewer.Tests
{
    public class PolicyServerTests
    {
        static string Ask(string request)
        {
            using (var client = new TcpClient("127.0.0.1", 943))
            {
                var stream = client.GetStream();
                byte[] data = Encoding.UTF8.GetBytes(request);
                stream.Write(data, 0, data.Length);
                var reply = new StringBuilder();
                var buffer = new byte[4096];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    reply.Append(Encoding.UTF8.GetString(buffer, 0, read));
                return reply.ToString();
            }
        }

        [Fact]
        public void AnswersThePolicyRequestAndClosesOnAnythingElse()
        {
            var server = new PolicyServer();
            Assert.True(server.Start());
            // Stop aborts the server's worker thread; it must be gone before the test domain unloads
            // (Mono can crash when an abort is still under way then).
            var worker = (Thread)typeof(PolicyServer).GetField("worker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            try
            {
                string policy = Ask("<policy-file-request/>");
                Assert.Contains("<socket-resource port=\"4504-4509\" protocol=\"tcp\" />", policy);
                Assert.Equal("", Ask("GET / HTTP/1.0\r\n\r\n"));
                // A client that resets its connection ends only that connection: the next one is answered.
                Socket aborted = new TcpClient("127.0.0.1", 943).Client;
                aborted.LingerState = new LingerOption(true, 0);
                aborted.Close();
                Assert.Contains("<socket-resource", Ask("<policy-file-request/>"));
            }
            finally
            {
                server.Stop();
                worker.Join();
            }
            Assert.Equal(PolicyStatus.Stop, server.Status);
        }
    }
}
