using System;
using System.Security.Cryptography;
using System.Text;

namespace CGIServer.Utility
{
    /// <summary>HTTP/RTSP Digest authentication (RFC 2617, MD5): the response a client must send.</summary>
    public static class RTSPManager
    {
        /// <summary>MD5(HA1:nonce:HA2), HA1 = MD5(user:realm:password), HA2 = MD5(method:uri) (no qop).</summary>
        public static string CreateDigestAuthEncodedText(string userName, string password, string realm, string nonce, string method, string uri)
        {
            // Fields are joined by single colons with no spaces; any change in a field's text
            // changes the hash, and the server compares the whole string.
            string ha1 = MD5Text(string.Format("{0}:{1}:{2}", userName, realm, password));
            string ha2 = MD5Text(string.Format("{0}:{1}", method, uri));
            return MD5Text(string.Format("{0}:{1}:{2}", ha1, nonce, ha2));
        }

        /// <summary>MD5(HA1:nonce:nc:cnonce:qop:HA2) (qop "auth").</summary>
        public static string CreateDigestAuthEncodedText2(string userName, string password, string realm, string nonce, string method, string uri, string nc, string cnonce, string qop)
        {
            string ha1 = MD5Text(string.Format("{0}:{1}:{2}", userName, realm, password));
            string ha2 = MD5Text(string.Format("{0}:{1}", method, uri));
            // nc, cnonce and qop must be the exact strings the client also sends, e.g. nc
            // "00000001" and qop "auth".
            return MD5Text(string.Format("{0}:{1}:{2}:{3}:{4}:{5}", ha1, nonce, nc, cnonce, qop, ha2));
        }

        private static string MD5Text(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The text is hashed as UTF-8, so names or passwords outside ASCII must be encoded
                // the same way on the other side.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder builder = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
