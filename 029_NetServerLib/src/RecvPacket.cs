/*
 * Holds a growable receive buffer plus three counters: Length is the buffer size, RecvLength how
 * many bytes have arrived at its front, and PacketLength the size of the message currently
 * expected, 0 when unknown. BaseSession reads into the free tail (RestLength), and once a whole
 * message is present ExtractPacketBuffer copies it into a new packet and shifts the leftover bytes
 * down so the next message starts at offset 0.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace NetServerLib
{
    // receive packet class;
    public class RecvPacket : IDisposable
    {
        private Socket m_Sock;
        /// <summary>
        /// Public so BaseSession can pass it by ref to BeginReceiveFrom, which fills in the UDP
        /// sender.
        /// </summary>
        public EndPoint m_RemoteEP;
        private byte[] m_btBuffer;
        private int m_nLength;
        private int m_nPacketLength;
        private int m_nRecvLength;

        /// <summary>
        /// Starts with a 1600-byte buffer; the longer constructors replace it with one of the
        /// requested size.
        /// </summary>
        public RecvPacket(Socket sock)
        {
            m_Sock = sock;
            m_nLength = 1600;
            m_btBuffer = new byte[m_nLength];
        }

        public RecvPacket(Socket sock, int nLength)
            : this(sock)
        {
            m_nLength = nLength;
            m_btBuffer = new byte[m_nLength];
        }

        public RecvPacket(Socket sock, int nLength, EndPoint RemoteEP)
            : this(sock, nLength)
        {
            m_RemoteEP = RemoteEP;
        }

        ~RecvPacket()
        {
            m_Sock = null;
            m_RemoteEP = null;
            m_btBuffer = null;
        }

        /// <summary>
        /// Only cancels finalization; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Complete when the expected length has arrived, or, with no expected length, when the
        /// buffer is full.
        /// </summary>
        public bool IsDone()
        {
            if (m_nPacketLength > 0)
            {
                if (m_nPacketLength <= m_nRecvLength)
                    return true;
            }
            else if (m_nPacketLength == 0 && RestLength == 0)
            {
                return true;
            }

            return false;
        }

        // return (new) packet which have preferred length, and remake buffer;
        public RecvPacket ExtractPacketBuffer(int nLength)
        {
            // Example: 100 bytes received and nLength 60: the new packet holds bytes 0-59, bytes
            // 60-99 move to 0-39, RecvLength becomes 40 and PacketLength resets to 0.
            if (m_nRecvLength < nLength)
                return null;

            RecvPacket newRecv = new RecvPacket(Sock, nLength);
            System.Buffer.BlockCopy(Buffer, 0, newRecv.Buffer, 0, nLength);
            newRecv.RecvLength = nLength;

            // save rear stream of current buffer;
            if (m_nRecvLength > nLength)
                System.Buffer.BlockCopy(m_btBuffer, nLength, m_btBuffer, 0, m_nRecvLength - nLength);

            m_nRecvLength -= nLength;
            m_nPacketLength = 0;

            return newRecv;
        }

        public Socket Sock
        {
            get { return m_Sock; }
        }

        public EndPoint RemoteEP
        {
            get { return m_RemoteEP; }
        }

        public byte[] Buffer
        {
            get { return m_btBuffer; }
            set
            {
                // Replacing the buffer resets RecvLength, so unread bytes are dropped.
                m_nLength = (value != null) ? value.Length : 0;
                m_nRecvLength = 0;
                m_btBuffer = value;
            }
        }

        public int Length
        {
            get { return m_nLength; }
            set
            {
                // Grows the buffer, or shrinks it to any size still above RecvLength, copying the
                // received bytes either way; other values are ignored. Example: with RecvLength
                // 1000, setting 500 keeps the buffer while setting 262144 replaces it.
                if (m_nLength < value)
                {
                    byte[] tmpBuffer = new byte[value];
                    System.Buffer.BlockCopy(m_btBuffer, 0, tmpBuffer, 0, m_nRecvLength);
                    m_nLength = value;
                    m_btBuffer = null;
                    m_btBuffer = tmpBuffer;
                }
                else if (m_nRecvLength<value)
                {
                    byte[] tmpBuffer = new byte[value];
                    System.Buffer.BlockCopy(m_btBuffer, 0, tmpBuffer, 0, m_nRecvLength);
                    m_nLength = value;
                    m_btBuffer = null;
                    m_btBuffer = tmpBuffer;
                }
            }
        }

        public int PacketLength
        {
            get { return m_nPacketLength; }
            set
            {
                m_nPacketLength = value;
            }
        }

        public int RecvLength
        {
            get { return m_nRecvLength; }
            set
            {
                m_nRecvLength = value;
            }
        }

        public int RestLength
        {
            get { return (m_nLength - m_nRecvLength); }
        }
    }

} // namespace NetServerLib
