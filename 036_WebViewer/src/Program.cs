/*
 * After a successful Start, the server's foreground worker thread keeps the process running once
 * Main returns.
 */
namespace WebViewer
{
    class Program
    {
        static void Main(string[] args)
        {
            PolicyServer server = new PolicyServer();
            server.Start();
        }
    }
}
