// Live view through the storage's client manager (021) on 127.0.0.1: a client logs in on the
// control port, links its media connection, opens a camera and receives its frames. The system
// manager side is a test fixture that answers as the storage's system manager does and feeds
// frames; the client speaks the VNP wire format (38-byte command header + XML body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllStrgClientMan;
using Xunit;

public class TestSystem : BaseMan
{
    class Sink : IManInputSink
    {
        TestSystem m_Sys;
        public Sink(TestSystem sys) { m_Sys = sys; m_nDestManType = MAN_TYPE.MAN_CMA_NETWORK; }
        public override int Request(RequestObj ReqObj) { return m_Sys.Request(ReqObj); }
    }

    Sink m_Sink;
    public List<RequestObj> m_lstReq = new List<RequestObj>();
    public static User Viewer = new User { m_nUID = 50, m_strName = "viewer", m_strPassword = "pw", m_lstAuthCameraUID = new List<uint> { 100 } };

    public TestSystem()
    {
        m_Sink = new Sink(this);
        m_Sink.AcceptInput(StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));
    }

    public override int Request(RequestObj ReqObj)
    {
        lock (m_lstReq) m_lstReq.Add(ReqObj);
        MAN_TYPE t = MAN_TYPE.NONE; uint s = 0;
        ReqObj.PopRequestor(ref t, ref s);
        switch (ReqObj.m_nCommand)
        {
            case REQ_TYPE.C_REQ_TYPE_CHECK_ID:
                User u = (User)ReqObj.m_lstData[0];
                ReqObj.m_nResCode = (u.m_strName == Viewer.m_strName && u.m_strPassword == Viewer.m_strPassword) ? RES_CODE.RES_OK : RES_CODE.INVALID_PWD_RES;
                if (ReqObj.m_nResCode == RES_CODE.RES_OK) u.m_nUID = Viewer.m_nUID;
                break;
            default:
                ReqObj.m_nResCode = RES_CODE.RES_OK;
                break;
        }
        return m_Sink.OnResponse(ReqObj);
    }

    public void SendFrame(uint nMediaID, uint nCamera, uint nSeq)
    {
        MediaObj m = new MediaObj { m_nMediaID = nMediaID, m_nUID = nCamera, m_nMediaType = MEDIA_TYPE.MEDIA_TYPE_VIDEO, m_nSeqID = nSeq,
                                    m_tTime = DateTime.UtcNow, m_nWidth = 320, m_nHeight = 240, m_btData = BitConverter.GetBytes(nSeq) };
        m_Sink.OnMedia(m);
    }
}

public class Client : IDisposable
{
    public TcpClient Ctrl, Media;
    public uint Session;
    ushort m_nSeq = 1;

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
        body = Encoding.UTF8.GetString(Read(s, (int)BitConverter.ToUInt32(h, 22)));
        return h;
    }

    public uint Login(string user, string pw)
    {
        string body;
        byte[] h = Call(0x01, 0, "<REQ_LOGIN id=\"" + user + "\" password=\"" + pw + "\" is_password_encryption=\"0\" />", out body);
        Session = BitConverter.ToUInt32(h, 18);
        return BitConverter.ToUInt32(h, 26);
    }

    public uint Link(int port)
    {
        Media = new TcpClient("127.0.0.1", port); Media.ReceiveTimeout = 10000;
        Stream s = Media.GetStream();
        s.Write(Header(1, 0x1C, 0, 1, Session, 1), 0, 38);
        s.WriteByte(1);
        return BitConverter.ToUInt32(Read(s, 38), 26);
    }

    /// <summary>Next media packet: (media session, frame sequence, payload after the 19-byte frame header).</summary>
    public uint ReadFrame(out uint mediaSession, out ushort frameSeq)
    {
        Stream s = Media.GetStream();
        byte[] h = Read(s, 28);
        Assert.Equal(4, BitConverter.ToUInt16(h, 4));
        mediaSession = BitConverter.ToUInt32(h, 14);
        frameSeq = BitConverter.ToUInt16(h, 19);
        byte[] data = Read(s, (int)BitConverter.ToUInt32(h, 23));
        return BitConverter.ToUInt32(data, 19);
    }

    public void Dispose() { if (Media != null) Media.Close(); Ctrl.Close(); }
}

/// <summary>The storage's client manager, started once for the tests and stopped after them.</summary>
public class StorageClientFixture : IDisposable
{
    public readonly TestSystem Sys;

    public StorageClientFixture()
    {
        Sys = new TestSystem();
        StrgClientMan.GetInstance().StartService();
        EventObj evt = new EventObj { m_nCommand = EVENT_TYPE.EVT_UPDATE_DEVICE };
        evt.m_lstData.Add(new Camera { m_nUID = 100, m_nParentPID = 10, m_byteOID = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 100 } });
        evt.m_lstData.Add(new Camera { m_nUID = 101, m_nParentPID = 10, m_byteOID = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 101 } });
        evt.m_lstData.Add(TestSystem.Viewer);
        StrgClientMan.GetInstance().OnEvent(evt);
    }

    public void Dispose() { StrgClientMan.GetInstance().StopService(); }
}

public class LiveTests : IClassFixture<StorageClientFixture>
{
    readonly TestSystem s_Sys;

    public LiveTests(StorageClientFixture fixture) { s_Sys = fixture.Sys; }

    const int CTRL = 4506, MEDIA = 4507;

    [Fact]
    public void LiveVideoArrivesInOrderAndStopsOnClose()
    {
        using (Client c = new Client(CTRL))
        {
            Assert.Equal(0u, c.Login("viewer", "pw"));
            Assert.Equal(0u, c.Link(MEDIA));
            uint mid = (c.Session << 16) + 3;
            string body;
            byte[] h = c.Call(0x0D, 0, "<CMD_MEDIA_REQUEST uid=\"100\" media_session_id=\"" + mid + "\" mtype=\"1\" protocol=\"1\" cmd=\"1\" />", out body);
            Assert.Equal(0u, BitConverter.ToUInt32(h, 26));
            Assert.Contains("_cameraID=\"100\"", body);

            for (uint i = 1; i <= 5; i++)
                s_Sys.SendFrame(mid, 100, i);
            for (uint i = 1; i <= 5; i++)
            {
                uint ms; ushort fs;
                Assert.Equal(i, c.ReadFrame(out ms, out fs));
                Assert.Equal(mid, ms);
                Assert.Equal((ushort)(i - 1), fs);
            }

            h = c.Call(0x0D, 0, "<CMD_MEDIA_REQUEST uid=\"100\" media_session_id=\"" + mid + "\" mtype=\"1\" cmd=\"2\" />", out body);
            Assert.Equal(0u, BitConverter.ToUInt32(h, 26));
            Assert.Null(MediaCenter.GetInstance().GetMediaRequest(mid));
            s_Sys.SendFrame(mid, 100, 6);
            c.Media.ReceiveTimeout = 500;
            Assert.ThrowsAny<IOException>(() => { uint ms; ushort fs; c.ReadFrame(out ms, out fs); });
        }
    }

    [Fact]
    public void CameraOutsideTheUsersListIsRefused()
    {
        using (Client c = new Client(CTRL))
        {
            Assert.Equal(0u, c.Login("viewer", "pw"));
            int before;
            lock (s_Sys.m_lstReq) before = s_Sys.m_lstReq.Count;
            string body;
            byte[] h = c.Call(0x0D, 0, "<CMD_MEDIA_REQUEST uid=\"101\" media_session_id=\"" + ((c.Session << 16) + 1) + "\" mtype=\"1\" cmd=\"1\" />", out body);
            Assert.NotEqual(0u, BitConverter.ToUInt32(h, 26));
            lock (s_Sys.m_lstReq) Assert.Equal(before, s_Sys.m_lstReq.Count);
        }
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        using (Client c = new Client(CTRL))
            Assert.Equal(0x1102u, c.Login("viewer", "bad"));
    }
}
