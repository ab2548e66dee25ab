/*
 * Carries an outgoing byte array and how much of it has been written; BaseSession sends from
 * offset SentLength for RestLength bytes and advances SentLength after each write until IsDone.
 */
using System;
using System.Net.Sockets;

namespace NetServerLib
{
    // send packet class;
    public class SendPacket : IDisposable
    {
        private Socket m_Sock;
        private int m_nLength;
        private int m_nSentLength;
        private byte[] m_btBuffer;

        /// <summary>
        /// Keeps the caller's array rather than a copy, so changes to it before sending are sent
        /// too.
        /// </summary>
        public SendPacket(Socket sock, byte[] aBuffer)
        {
            m_Sock = sock;
            m_nLength = aBuffer.Length;
            m_btBuffer = aBuffer;
        }

        ~SendPacket()
        {
            m_Sock = null;
            m_btBuffer = null;
        }

        /// <summary>
        /// Only cancels finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        public bool IsDone()
        {
            if (RestLength == 0)
                return true;

            return false;
        }

        public Socket Sock
        {
            get { return m_Sock; }
        }

        public int Length
        {
            get { return m_nLength; }
            set
            {
                // Only grows; the old contents are copied and the new tail stays zero. Example: a
                // 10-byte packet set to 16 gets six zero bytes appended.
                if (m_nLength < value)
                {
                    byte[] tmpBuffer = new byte[value];
                    System.Buffer.BlockCopy(m_btBuffer, 0, tmpBuffer, 0, m_btBuffer.Length);
                    m_nLength = value;
                    m_btBuffer = null;
                    m_btBuffer = tmpBuffer;
                }
            }
        }

        public int SentLength
        {
            get { return m_nSentLength; }
            set { m_nSentLength = value; }
        }

        public int RestLength
        {
            get { return (m_nLength - m_nSentLength); }
        }

        public byte[] Buffer
        {
            get { return m_btBuffer; }
            set
            {
                // A new buffer restarts sending from offset 0.
                m_nLength = (value != null) ? value.Length : 0;
                m_nSentLength = 0;
                m_btBuffer = value;
            }
        }
    }

} // namespace NetServerLib
