/*
 * Listens on TCP port 943 on all interfaces and answers an exact "<policy-file-request/>" message
 * with the bytes of the clientaccesspolicy resource. Start opens the listener and launches one
 * worker thread, which serves one connection at a time: one read, an optional reply, then close.
 * Stop is called by the finalizer and on any worker failure, and closes the listener and current
 * client and aborts the worker.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WebViewer.Properties;
using System.Diagnostics;
using System;

namespace WebViewer{
    public class PolicyServer{
        private Thread worker = null;
        private TcpListener listener = null;
        private Socket clientSocket = null;
        /// <summary>
        /// Set before the start or stop attempt, so it shows the last call even when that call
        /// returned false.
        /// </summary>
        public PolicyStatus Status { get; private set; }
        public PolicyServer()
        {
        }

        ~PolicyServer(){
            Stop();
        }

        public bool Start(){
            try{
                Status = PolicyStatus.Start;
                if (listener == null)
                    listener = new TcpListener(IPAddress.Any, 943);
                listener.Start();
                // A non-null worker means a thread is already running, so repeated Start calls
                // spawn no second one.
                if (worker == null){
                    worker = new Thread(new ParameterizedThreadStart(Worker));
                    worker.Start();
                }
                return true;
            }catch(Exception) {
                return false;
            }
        }

        public bool Stop(){
            try {
                Status = PolicyStatus.Stop;
                if (listener != null)
                   listener.Stop();
                if (clientSocket != null)
                    clientSocket.Close();
                // Clearing the field before Abort lets a later Start create a fresh thread.
                if (worker != null) { Thread current = worker; worker = null; current.Abort(); }
                return true;
             
            }
            catch (Exception) {
                return false;
            }
        }

        private void Worker(object sender){
            try{
            // Load the client access policy response
            byte[] policyBytes = Encoding.Default.GetBytes(Resources.clientaccesspolicy);
            byte[] clientData = new byte[65535];
            while (true) {
                                            
                // Before each accept, every process named agcp is killed.
                Process[] oProcess = Process.GetProcessesByName("agcp");

                foreach (var pro in oProcess)
                {
                    pro.Kill();
                }

             

                // Blocks until a client connects; Stop closing the listener makes this throw,
                // ending the loop through the outer catch.
                clientSocket = listener.AcceptSocket();
                try {

                // Receive the client request
                int receivedBytesCount = clientSocket.Receive(clientData, SocketFlags.None);
                if (receivedBytesCount > 0){
                    string clientRequest = Encoding.UTF8.GetString(clientData, 0, receivedBytesCount);
                    // The whole request must arrive in one Receive; other text or a split request
                    // gets no reply.
                    if (clientRequest.Equals("<policy-file-request/>")){
                        // Send response
                        clientSocket.Send(policyBytes, 0, policyBytes.Length, SocketFlags.None);
                    }
                }
                } catch (SocketException) {
                }
                clientSocket.Close();
            }
            }catch{
                Stop();
            }
        }
    }




}
