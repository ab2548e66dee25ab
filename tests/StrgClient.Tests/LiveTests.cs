// Live view through the storage's client manager (021) on 127.0.0.1, by the real DataMan that
// finds the storage through the master's object list; and one raw VNP client (38-byte command
// header + XML body) for a login the DataMan cannot send (a password the master would refuse).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using StrgClient.Tests;
using Xunit;

/// <summary>
/// A raw client of the 38-byte header. 'VNP' is at bytes 0-2, type at 4, command and sub-command at
/// 14-15, sequence at 16, session at 18 and body length at 22, in BitConverter's byte order.
/// </summary>
public class Client : IDisposable
{
    public TcpClient Ctrl;
    public uint Session;
    ushort m_nSeq = 1;

    /// <summary>
    /// A 10 s receive timeout makes a silent server fail the read rather than hang the test.
    /// </summary>
    public Client(int port) { Ctrl = new TcpClient("127.0.0.1", port); Ctrl.ReceiveTimeout = 10000; }

    public static byte[] Header(ushort type, byte cmd, byte sub, ushort seq, uint session, int len)
    {
        byte[] h = new byte[38];
        h[0] = (byte)'V'; h[1] = (byte)'N'; h[2] = (byte)'P';
        BitConverter.GetBytes(type).CopyTo(h, 4);
        h[14] = cmd; h[15] = sub;
        BitConverter.GetBytes(seq).CopyTo(h, 16);
        BitConverter.GetBytes(session).CopyTo(h, 18);
        BitConverter.GetBytes((uint)len).CopyTo(h, 22);
        return h;
    }

    public static byte[] Read(Stream s, int n)
    {
        byte[] b = new byte[n]; int got = 0;
        // A stream read may return fewer bytes than asked, so it loops. A return of 0 means the
        // peer closed.
        while (got < n) { int r = s.Read(b, got, n - got); if (r <= 0) throw new IOException("closed"); got += r; }
        return b;
    }

    /// <summary>Sends a request and returns the reply header (38 bytes) and body.</summary>
    public byte[] Call(byte cmd, byte sub, string xml, out string body)
    {
        byte[] x = xml == null ? new byte[0] : Encoding.UTF8.GetBytes(xml);
        Stream s = Ctrl.GetStream();
        s.Write(Header(1, cmd, sub, m_nSeq++, Session, x.Length), 0, 38);
        s.Write(x, 0, x.Length);
        byte[] h = Read(s, 38);
        // The reply's body length is taken from bytes 22-25 of the reply header.
        body = Encoding.UTF8.GetString(Read(s, (int)BitConverter.ToUInt32(h, 22)));
        return h;
    }

    public uint Login(string user, string pw)
    {
        string body;
        byte[] h = Call(0x01, 0, "<REQ_LOGIN id=\"" + user + "\" password=\"" + pw + "\" is_password_encryption=\"0\" />", out body);
        // The session for later calls is in bytes 18-21 of the reply header, and the login result
        // in bytes 26-29.
        Session = BitConverter.ToUInt32(h, 18);
        return BitConverter.ToUInt32(h, 26);
    }

    public void Dispose() { Ctrl.Close(); }
}


/// <summary>
/// Shares the one StorageFixture with the other storage tests, which run one at a time.
/// </summary>
[Collection("storage")]
public class LiveTests
{
    readonly StorageFixture m_Storage;

    public LiveTests(StorageFixture storage) { m_Storage = storage; }

    const int CTRL = 4506;
    // The stand-in camera's frame bytes carry its sequence number at offset 5, after the 19-byte frame header.
    const int SEQ_OFFSET = 19 + 5;

    [Fact]
    public void LiveVideoArrivesInOrderAndStopsOnClose()
    {
        using (Viewer v = new Viewer(m_Storage, StorageFixture.UserName, StorageFixture.Password))
        {
            const int tile = 3;
            // The open's answer arrives later as an event, waited for on the next line.
            Assert.Equal(-1, v.Dm.RequestMediaOpen(tile, v.Group, m_Storage.Camera.m_nUID, 0, (int)XNSE_MTYPE.XNSE_MTYPE_LIVE_VIDEO, 0, 0, 0, 0, false, 0, global::DataMan.Seq.Increment()));
            Assert.Equal(ResponseCode.MediaOpen_OK, v.Wait(e => e.ResponseCode == ResponseCode.MediaOpen_OK || e.ResponseCode == ResponseCode.MediaOpen_Failed).ResponseCode);

            uint last = 0;
            // Ten frames in a row, each with a strictly larger sequence number than the one
            // before.
            for (int i = 0; i < 10; i++)
            {
                byte[] frame = v.NextVideoFrame(tile);
                Assert.NotNull(frame);
                uint seq = BitConverter.ToUInt32(frame, SEQ_OFFSET);
                if (i > 0)
                    Assert.True(seq > last, string.Format("frame {0} after {1}", seq, last));
                last = seq;
            }

            v.Dm.RequestMediaClose(tile, global::DataMan.Seq.Increment());
            Assert.NotNull(v.Wait(e => e.ResponseCode == ResponseCode.MediaClose_OK));
            // Frames queued before the close are discarded, so the null below shows nothing more
            // is sent.
            v.DrainVideo(tile);
            Assert.Null(v.NextVideoFrame(tile));
        }
    }

    [Fact]
    public void CameraOutsideTheUsersListIsRefused()
    {
        using (Viewer v = new Viewer(m_Storage, StorageFixture.UserName, StorageFixture.Password))
        {
            const int tile = 4;
            Assert.Equal(-1, v.Dm.RequestMediaOpen(tile, v.Group, m_Storage.OtherCamera.m_nUID, 0, (int)XNSE_MTYPE.XNSE_MTYPE_LIVE_VIDEO, 0, 0, 0, 0, false, 0, global::DataMan.Seq.Increment()));
            DeviceEventArgs e = v.Wait(r => r.ResponseCode == ResponseCode.MediaOpen_OK || r.ResponseCode == ResponseCode.MediaOpen_Failed);
            Assert.Equal(ResponseCode.MediaOpen_Failed, e.ResponseCode);
            Assert.Null(v.NextVideoFrame(tile));
        }
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        using (Client c = new Client(CTRL))
            Assert.Equal(0x1102u, c.Login(StorageFixture.UserName, "bad"));
    }
}

[Collection("storage")]
public class RtspStartTests
{
    /// <summary>
    /// The fixture is taken only so the storage service runs during the test.
    /// </summary>
    public RtspStartTests(StorageFixture storage) { }

    /// <summary>The storage service started as its host starts it serves RTSP on its setting (the storage row's RTSPPort, 1554).</summary>
    [Fact]
    public void RtspPortListensWhileTheServiceRuns()
    {
        bool bListening = false;
        // Up to 100 tries, 100 ms apart, about 10 s, for the port to accept.
        for (int i = 0; i < 100 && !bListening; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", 1554).Close();
                bListening = true;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        Assert.True(bListening);
    }
}
