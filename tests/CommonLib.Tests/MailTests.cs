using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Units;
using Xunit;
using CAMERA_EVENT_TYPE = CommonLib.Control.CAMERA_EVENT_TYPE;

namespace CommonLibTests
{
    /// <summary>
    /// Event mails go to the rule's SMTP server; here a minimal SMTP listener on 127.0.0.1 takes
    /// one mail and keeps what it received.
    /// </summary>
    public class MailTests
    {
        /// <summary>
        /// Takes exactly one connection, logs every client line into Session, and then stops
        /// listening.
        /// </summary>
        private class SmtpListener
        {
            public TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            public StringBuilder Session = new StringBuilder();
            public Thread Thread;

            public int Port { get { return ((IPEndPoint)Listener.LocalEndpoint).Port; } }

            public void Start()
            {
                Listener.Start();
                Thread = new Thread(Serve) { IsBackground = true };
                Thread.Start();
            }

            private void Serve()
            {
                using (TcpClient client = Listener.AcceptTcpClient())
                {
                    // Bounds each read to 10 s, so Serve cannot wait forever on a client that goes
                    // quiet.
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // SMTP replies end in CRLF. AutoFlush sends each reply before the next read,
                    // or the client would wait on a buffered answer.
                    StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                    writer.WriteLine("220 localhost SMTP");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Session.AppendLine(line);
                        string cmd = line.ToUpperInvariant();
                        if (cmd.StartsWith("EHLO") || cmd.StartsWith("HELO"))
                            writer.WriteLine("250 localhost");
                        else if (cmd.StartsWith("DATA"))
                        {
                            writer.WriteLine("354 go ahead");
                            // The message body runs to a lone "." line, which is not logged. Lines
                            // are stored as sent, with no dot-unstuffing.
                            while ((line = reader.ReadLine()) != null && line != ".")
                                Session.AppendLine(line);
                            writer.WriteLine("250 queued");
                        }
                        else if (cmd.StartsWith("QUIT"))
                        {
                            writer.WriteLine("221 bye");
                            break;
                        }
                        else
                            writer.WriteLine("250 ok");
                    }
                }
                Listener.Stop();
            }
        }

        /// <summary>
        /// The first body part of the mail, decoded from base64 when it is sent so.
        /// </summary>
        private static string FirstTextPart(string session)
        {
            // Strips CR so both CRLF and LF sessions split into the same lines.
            string[] lines = session.Replace("\r", "").Split('\n');
            int i = Array.FindIndex(lines, l => l.StartsWith("Content-Type: text/plain", StringComparison.OrdinalIgnoreCase));
            // No text/plain part gives "", so the Contains checks on the body then fail.
            if (i < 0)
                return "";
            bool base64 = false;
            // Scans the part's headers up to the blank line that ends them.
            for (; i < lines.Length && lines[i] != ""; i++)
                base64 |= lines[i].StartsWith("Content-Transfer-Encoding: base64", StringComparison.OrdinalIgnoreCase);
            StringBuilder text = new StringBuilder();
            // The body runs to a blank line or a "--" boundary. Base64 lines are joined without
            // newlines, so "SGVs" + "bG8=" decodes as one string.
            for (i++; i < lines.Length && lines[i] != "" && !lines[i].StartsWith("--"); i++)
                text.Append(base64 ? lines[i] : lines[i] + "\n");
            return base64 ? Encoding.UTF8.GetString(Convert.FromBase64String(text.ToString())) : text.ToString();
        }

        private static Email MakeEmail(int port)
        {
            Email mail = new Email();
            mail.m_strSenderServer = "127.0.0.1";
            mail.m_nSMTPPort = port;
            mail.m_strSenderAddr = "nvr@localhost";
            mail.m_strSubject = "Camera event";
            mail.m_lstReceiver.Add(new EmailReceiver { m_strAddress = "guard@localhost" });
            mail.m_lstCC.Add(new EmailCC { m_strAddress = "chief@localhost" });
            mail.m_Camera = new Camera { m_strName = "Gate" };
            mail.m_tEventTime = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            return mail;
        }

        [Fact]
        public void EventMailReachesTheSmtpServer()
        {
            SmtpListener smtp = new SmtpListener();
            smtp.Start();
            Email mail = MakeEmail(smtp.Port);
            // Both flags are set, so the body must list each event and not NONE.
            mail.m_CameraEventType = CAMERA_EVENT_TYPE.MOTION | CAMERA_EVENT_TYPE.ALARM;
            mail.m_btEventImage = new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
            mail.m_nWidth = 2;
            mail.m_nHeight = 2;

            int nRet = _SystemInfo.SendMail(ref mail, false);

            // Waits for the listener to finish the session (QUIT) before Session is read. Reading
            // earlier could miss lines.
            smtp.Thread.Join(10000);
            string session = smtp.Session.ToString();
            string body = FirstTextPart(session);
            Assert.Equal((int)NiwError.SUCCESS, nRet);
            Assert.Contains("RCPT TO:<guard@localhost>", session);
            Assert.Contains("RCPT TO:<chief@localhost>", session);
            Assert.Contains("Camera Name  :  Gate", body);
            Assert.Contains("     MOTION", body);
            Assert.Contains("     ALARM", body);
            Assert.DoesNotContain("     NONE", body);
            // the picture is named after the last matching event
            string stamp = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc)).ToString("yyyyMMddHHmmss");
            Assert.Contains(stamp + "_ALARM.jpg", session);
        }

        [Fact]
        public void MailWithoutServerReportsSendFailure()
        {
            // The port is released before the send, so nothing listens on it and the connection is
            // refused.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Email mail = MakeEmail(port);

            Assert.Equal((int)NiwError.EMAIL_SEND_FAIL, _SystemInfo.SendMail(ref mail, true));
        }
    }
}
