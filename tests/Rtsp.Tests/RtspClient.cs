// The tests' own small RTSP client (127.0.0.1 only): requests with Digest login, RTP frames read from
// the interleaved channels of the RTSP connection (a frame ends at the RTP marker bit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Rtsp.Tests
{
    public class RtspResponse
    {
        public int Status;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body = "";
    }

    public class RtspClient : IDisposable
    {
        readonly TcpClient m_Tcp;
        readonly Stream m_Stream;
        int m_nCSeq;
        string m_strUser, m_strPassword, m_strRealm, m_strNonce;
        public string Session;

        public RtspClient(int nPort)
        {
            m_Tcp = new TcpClient("127.0.0.1", nPort);
            // After 20 s with no data a read throws, so a silent server fails the test instead of
            // hanging it.
            m_Tcp.ReceiveTimeout = 20000;
            m_Stream = m_Tcp.GetStream();
        }

        public void Login(string strUser, string strPassword)
        {
            m_strUser = strUser;
            m_strPassword = strPassword;
        }

        static string MD5Hex(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>One request; a 401 with a challenge is answered once with the Digest login.</summary>
        public RtspResponse Send(string strMethod, string strUrl, params string[] headers)
        {
            RtspResponse res = SendOnce(strMethod, strUrl, headers);
            // At most one retry per client: the nonce is kept after the first challenge, so a
            // later 401, such as a wrong password, is returned as it is.
            if (res.Status == 401 && m_strUser != null && m_strNonce == null && res.Headers.ContainsKey("WWW-Authenticate"))
            {
                string auth = res.Headers["WWW-Authenticate"];
                m_strRealm = Param(auth, "realm");
                m_strNonce = Param(auth, "nonce");
                res = SendOnce(strMethod, strUrl, headers);
            }
            return res;
        }

        /// <summary>
        /// Returns the quoted value after key=". For example, with key "nonce" in `realm="r",
        /// nonce="n1"` the value starts after the key, the '=' and the quote, and the result is n1.
        /// </summary>
        static string Param(string auth, string key)
        {
            int i = auth.IndexOf(key + "=\"");
            int j = auth.IndexOf('"', i + key.Length + 2);
            return auth.Substring(i + key.Length + 2, j - i - key.Length - 2);
        }

        RtspResponse SendOnce(string strMethod, string strUrl, string[] headers)
        {
            StringBuilder sb = new StringBuilder();
            // CSeq goes up for every request, the Digest retry included.
            sb.AppendFormat("{0} {1} RTSP/1.0\r\nCSeq: {2}\r\n", strMethod, strUrl, ++m_nCSeq);
            if (m_strNonce != null)
            {
                // Digest without qop: MD5(HA1:nonce:HA2), where HA1 = MD5(user:realm:password) and
                // HA2 = MD5(method:uri). The uri header must be the same strUrl used in HA2.
                string response = MD5Hex(MD5Hex(m_strUser + ":" + m_strRealm + ":" + m_strPassword) + ":" + m_strNonce + ":" + MD5Hex(strMethod + ":" + strUrl));
                sb.AppendFormat("Authorization: Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", response=\"{4}\"\r\n",
                    m_strUser, m_strRealm, m_strNonce, strUrl, response);
            }
            if (Session != null)
                sb.AppendFormat("Session: {0}\r\n", Session);
            foreach (string h in headers)
                sb.Append(h).Append("\r\n");
            sb.Append("\r\n");
            byte[] req = Encoding.ASCII.GetBytes(sb.ToString());
            m_Stream.Write(req, 0, req.Length);
            return ReadResponse();
        }

        string ReadLine()
        {
            StringBuilder sb = new StringBuilder();
            int c;
            // A CR is dropped and an LF ends the line. End of stream before the LF throws, so a
            // partial line is never returned.
            while ((c = m_Stream.ReadByte()) >= 0 && c != '\n')
                if (c != '\r') sb.Append((char)c);
            if (c < 0) throw new EndOfStreamException();
            return sb.ToString();
        }

        byte[] ReadExact(int n)
        {
            byte[] buf = new byte[n];
            for (int off = 0; off < n; )
            {
                // Read may return fewer bytes than asked for, so the loop continues until exactly
                // n bytes have arrived.
                int r = m_Stream.Read(buf, off, n - off);
                if (r <= 0) throw new EndOfStreamException();
                off += r;
            }
            return buf;
        }

        RtspResponse ReadResponse()
        {
            int c;
            // RTP data may come before the answer: skip it.
            while ((c = m_Stream.ReadByte()) == '$')
            {
                byte[] h = ReadExact(3);
                ReadExact((h[1] << 8) | h[2]);
            }
            if (c < 0) throw new EndOfStreamException();
            string status = (char)c + ReadLine();
            RtspResponse res = new RtspResponse();
            // "RTSP/1.0 200 OK" gives 200.
            res.Status = int.Parse(status.Split(' ')[1]);
            string line;
            while ((line = ReadLine()).Length > 0)
            {
                int i = line.IndexOf(':');
                res.Headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            if (res.Headers.ContainsKey("Content-Length"))
                res.Body = Encoding.ASCII.GetString(ReadExact(int.Parse(res.Headers["Content-Length"])));
            // Only the first Session header is kept, cut at ';'. For example, "12345;timeout=60"
            // becomes "12345", which is then sent on every later request.
            if (res.Headers.ContainsKey("Session") && Session == null)
                Session = res.Headers["Session"].Split(';')[0];
            return res;
        }

        /// <summary>The next whole frame of an interleaved channel: its channel and bytes.</summary>
        public byte[] ReadFrame(out int nChannel)
        {
            MemoryStream frame = new MemoryStream();
            for (;;)
            {
                int c = m_Stream.ReadByte();
                // After PLAY only interleaved blocks are expected; any other byte throws.
                if (c != '$') throw new InvalidDataException("not interleaved data: " + c);
                byte[] h = ReadExact(3);
                byte[] rtp = ReadExact((h[1] << 8) | h[2]);
                nChannel = h[0];
                // Drops the fixed 12-byte RTP header and joins payloads until a packet has the
                // marker bit (0x80 of its second byte) set.
                frame.Write(rtp, 12, rtp.Length - 12);
                if ((rtp[1] & 0x80) != 0)
                    return frame.ToArray();
            }
        }

        public void Dispose()
        {
            m_Tcp.Close();
        }
    }
}
