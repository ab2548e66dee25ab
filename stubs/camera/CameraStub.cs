// Stand-in for the XNS camera SDK (its interop structs xns_*) and for the cameras it reaches.
// A StubCamera listens on a TCP port (127.0.0.1 in tests) and, for each channel opened on it,
// sends a plain stream of video frames (an I frame every GOP, P frames between) and audio frames,
// each as an xns_video_header2_tag / xns_audio_header2_tag followed by the frame bytes, plus its
// events as xns_event_tag. It takes PTZ moves and talk audio for a channel and keeps them (PtzMoves,
// TalkAudio) as a camera would act on them. XnsClient is the SDK side: it connects to a camera,
// opens and closes channels, sends PTZ moves and talk audio, and hands every frame and event to
// callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>10-byte object ID of a camera-SDK object (device type, then 8 bytes of address).</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct xns_oid_tag
{
    public ushort m_nDevType;
    public ulong m_nAddress;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct xns_object_tag
{
    public xns_oid_tag m_pOID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct xns_objects_tag
{
    public int m_nObjects;
    public xns_object_tag* m_arrObj;
}

/// <summary>Header of one video frame. m_nFrameType: 1 = I, 2 = P.</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct xns_video_header2_tag
{
    public uint m_nChannel;
    public uint m_nSequence;
    public ushort m_nFrameType;
    public ushort m_nGOPSize;
    public ushort m_nPGroupCount;
    public ushort m_nCodecType;
    public ushort m_nWidth;
    public ushort m_nHeight;
    public ushort m_nFrameRate;
    public uint m_nTimeStamp;   // ms since the stream started
    public uint m_nRecTime;     // camera clock, s since 1970 (UTC)
    public uint m_nDataSize;
}

/// <summary>Header of one audio frame.</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct xns_audio_header2_tag
{
    public uint m_nChannel;
    public uint m_nSequence;
    public ushort m_nCodecType;
    public ushort m_nSampleRate;
    public ushort m_nBitsPerSample;
    public ushort m_nChannels;
    public uint m_nTimeStamp;
    public uint m_nRecTime;
    public uint m_nDataSize;
}

/// <summary>One camera event. m_nEventType: 1 motion, 2 video loss, 3 alarm in, 4 audio.</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct xns_event_tag
{
    public uint m_nChannel;
    public uint m_nEventType;
    public uint m_nRecTime;
}

public static class XnsPacket
{
    public const int VIDEO = 1, AUDIO = 2, EVENT = 3;
    public const int CMD_OPEN = 1, CMD_CLOSE = 2;
    // A PTZ move (then action and parameter, 4 bytes each) and talk audio to the camera's
    // speaker (then the length, 4 bytes, and the audio bytes).
    public const int CMD_PTZ = 3, CMD_TALK = 4;

    public static byte[] ToBytes<T>(T value) where T : struct
    {
        byte[] buf = new byte[Marshal.SizeOf(typeof(T))];
        GCHandle h = GCHandle.Alloc(buf, GCHandleType.Pinned);
        try { Marshal.StructureToPtr(value, h.AddrOfPinnedObject(), false); }
        finally { h.Free(); }
        return buf;
    }

    public static T FromBytes<T>(byte[] buf) where T : struct
    {
        GCHandle h = GCHandle.Alloc(buf, GCHandleType.Pinned);
        try { return (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T)); }
        finally { h.Free(); }
    }

    public static byte[] ReadExact(Stream s, int n)
    {
        byte[] buf = new byte[n];
        int off = 0;
        while (off < n)
        {
            int r = s.Read(buf, off, n - off);
            if (r <= 0) throw new EndOfStreamException();
            off += r;
        }
        return buf;
    }
}

/// <summary>
/// The camera: listens on its port; each connection may open channels, and every open channel
/// gets FrameRate video frames a second (GOP frames per group) and 10 audio frames a second.
/// </summary>
public class StubCamera : IDisposable
{
    public int FrameRate = 10;
    public ushort GOP = 10;
    public ushort Width = 320, Height = 240;
    public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

    /// <summary>PTZ moves received, in order: channel, action, parameter.</summary>
    public readonly List<int[]> PtzMoves = new List<int[]>();
    /// <summary>Talk audio received, in order: the channel and the audio bytes.</summary>
    public readonly List<KeyValuePair<uint, byte[]>> TalkAudio = new List<KeyValuePair<uint, byte[]>>();

    private readonly TcpListener m_Listener;
    private readonly List<Link> m_lstLink = new List<Link>();
    private volatile bool m_bRun = true;

    class Link
    {
        public TcpClient Client;
        public Stream Stream;
        public Dictionary<uint, Thread> Channels = new Dictionary<uint, Thread>();
    }

    public StubCamera(string strAddress, int nPort)
    {
        m_Listener = new TcpListener(IPAddress.Parse(strAddress), nPort);
        m_Listener.Start();
        new Thread(AcceptProc) { IsBackground = true }.Start();
    }

    void AcceptProc()
    {
        while (m_bRun)
        {
            TcpClient c;
            try { c = m_Listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            Link link = new Link { Client = c, Stream = c.GetStream() };
            lock (m_lstLink) m_lstLink.Add(link);
            new Thread(() => CommandProc(link)) { IsBackground = true }.Start();
        }
    }

    void CommandProc(Link link)
    {
        try
        {
            while (m_bRun)
            {
                byte[] cmd = XnsPacket.ReadExact(link.Stream, 8);
                int nCmd = BitConverter.ToInt32(cmd, 0);
                uint nChannel = BitConverter.ToUInt32(cmd, 4);
                if (nCmd == XnsPacket.CMD_PTZ)
                {
                    byte[] move = XnsPacket.ReadExact(link.Stream, 8);
                    lock (PtzMoves) PtzMoves.Add(new[] { (int)nChannel, BitConverter.ToInt32(move, 0), BitConverter.ToInt32(move, 4) });
                    continue;
                }
                if (nCmd == XnsPacket.CMD_TALK)
                {
                    int nLength = BitConverter.ToInt32(XnsPacket.ReadExact(link.Stream, 4), 0);
                    byte[] audio = XnsPacket.ReadExact(link.Stream, nLength);
                    lock (TalkAudio) TalkAudio.Add(new KeyValuePair<uint, byte[]>(nChannel, audio));
                    continue;
                }
                lock (link.Channels)
                {
                    if (nCmd == XnsPacket.CMD_OPEN && !link.Channels.ContainsKey(nChannel))
                    {
                        Thread t = new Thread(() => StreamProc(link, nChannel)) { IsBackground = true };
                        link.Channels[nChannel] = t;
                        t.Start();
                    }
                    else if (nCmd == XnsPacket.CMD_CLOSE)
                    {
                        link.Channels.Remove(nChannel);
                    }
                }
            }
        }
        catch (Exception) { }
        Drop(link);
    }

    bool IsOpen(Link link, uint nChannel)
    {
        lock (link.Channels) return m_bRun && link.Channels.ContainsKey(nChannel);
    }

    void Send(Link link, int nKind, byte[] header, byte[] data)
    {
        lock (link)
        {
            link.Stream.Write(BitConverter.GetBytes(nKind), 0, 4);
            link.Stream.Write(header, 0, header.Length);
            if (data != null) link.Stream.Write(data, 0, data.Length);
        }
    }

    void StreamProc(Link link, uint nChannel)
    {
        uint nSeq = 0, nAudioSeq = 0;
        DateTime tStart = DateTime.UtcNow;
        int nInterval = 1000 / FrameRate;
        try
        {
            while (IsOpen(link, nChannel))
            {
                uint nStamp = (uint)(DateTime.UtcNow - tStart).TotalMilliseconds;
                uint nRecTime = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                bool bI = nSeq % GOP == 0;
                // Frame bytes: a recognisable pattern (I frames start 00 00 00 01 65, P frames
                // 00 00 00 01 41, then the sequence number).
                byte[] data = new byte[bI ? 2000 : 400];
                data[3] = 1; data[4] = (byte)(bI ? 0x65 : 0x41);
                BitConverter.GetBytes(nSeq).CopyTo(data, 5);

                xns_video_header2_tag v = new xns_video_header2_tag
                {
                    m_nChannel = nChannel, m_nSequence = nSeq, m_nFrameType = (ushort)(bI ? 1 : 2),
                    m_nGOPSize = GOP, m_nPGroupCount = 1, m_nCodecType = 1,
                    m_nWidth = Width, m_nHeight = Height, m_nFrameRate = (ushort)FrameRate,
                    m_nTimeStamp = nStamp, m_nRecTime = nRecTime, m_nDataSize = (uint)data.Length
                };
                Send(link, XnsPacket.VIDEO, XnsPacket.ToBytes(v), data);
                nSeq++;

                if (nSeq % Math.Max(1, FrameRate / 10) == 0)
                {
                    byte[] pcm = new byte[160];
                    xns_audio_header2_tag a = new xns_audio_header2_tag
                    {
                        m_nChannel = nChannel, m_nSequence = nAudioSeq++, m_nCodecType = 1,
                        m_nSampleRate = 8000, m_nBitsPerSample = 8, m_nChannels = 1,
                        m_nTimeStamp = nStamp, m_nRecTime = nRecTime, m_nDataSize = (uint)pcm.Length
                    };
                    Send(link, XnsPacket.AUDIO, XnsPacket.ToBytes(a), pcm);
                }
                Thread.Sleep(nInterval);
            }
        }
        catch (Exception) { Drop(link); }
    }

    /// <summary>Sends an event of the given channel to every connected SDK client.</summary>
    public void RaiseEvent(uint nChannel, uint nEventType)
    {
        xns_event_tag e = new xns_event_tag
        {
            m_nChannel = nChannel, m_nEventType = nEventType,
            m_nRecTime = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds
        };
        Link[] links;
        lock (m_lstLink) links = m_lstLink.ToArray();
        foreach (Link link in links)
        {
            try { Send(link, XnsPacket.EVENT, XnsPacket.ToBytes(e), null); }
            catch (Exception) { Drop(link); }
        }
    }

    void Drop(Link link)
    {
        lock (m_lstLink) m_lstLink.Remove(link);
        lock (link.Channels) link.Channels.Clear();
        try { link.Client.Close(); } catch (Exception) { }
    }

    public void Dispose()
    {
        m_bRun = false;
        m_Listener.Stop();
        Link[] links;
        lock (m_lstLink) links = m_lstLink.ToArray();
        foreach (Link link in links) Drop(link);
    }
}

/// <summary>
/// SDK side of one camera connection: Connect, Open/CloseChannel; frames and events arrive on the
/// callbacks (on the connection's reader thread) until Close or the camera goes away
/// (OnDisconnected).
/// </summary>
public class XnsClient : IDisposable
{
    public delegate void VideoCallback(xns_video_header2_tag header, byte[] data);
    public delegate void AudioCallback(xns_audio_header2_tag header, byte[] data);
    public delegate void EventCallback(xns_event_tag evt);

    public VideoCallback OnVideo;
    public AudioCallback OnAudio;
    public EventCallback OnEvent;
    public Action OnDisconnected;

    private TcpClient m_Client;
    private Stream m_Stream;

    /// <summary>Connects to the camera; false when it does not answer.</summary>
    public bool Connect(string strAddress, int nPort)
    {
        try
        {
            m_Client = new TcpClient();
            m_Client.Connect(strAddress, nPort);
            m_Stream = m_Client.GetStream();
        }
        catch (Exception)
        {
            return false;
        }
        new Thread(ReadProc) { IsBackground = true }.Start();
        return true;
    }

    public bool OpenChannel(uint nChannel) { return Command(XnsPacket.CMD_OPEN, nChannel, null); }
    public bool CloseChannel(uint nChannel) { return Command(XnsPacket.CMD_CLOSE, nChannel, null); }

    /// <summary>A PTZ move of the channel's camera (action and its parameter, e.g. the speed).</summary>
    public bool Ptz(uint nChannel, int nAction, int nParam)
    {
        byte[] move = new byte[8];
        BitConverter.GetBytes(nAction).CopyTo(move, 0);
        BitConverter.GetBytes(nParam).CopyTo(move, 4);
        return Command(XnsPacket.CMD_PTZ, nChannel, move);
    }

    /// <summary>Talk audio for the speaker of the channel's camera.</summary>
    public bool SendTalkAudio(uint nChannel, byte[] audio)
    {
        byte[] data = new byte[4 + audio.Length];
        BitConverter.GetBytes(audio.Length).CopyTo(data, 0);
        audio.CopyTo(data, 4);
        return Command(XnsPacket.CMD_TALK, nChannel, data);
    }

    bool Command(int nCmd, uint nChannel, byte[] data)
    {
        try
        {
            byte[] buf = new byte[8 + (data == null ? 0 : data.Length)];
            BitConverter.GetBytes(nCmd).CopyTo(buf, 0);
            BitConverter.GetBytes(nChannel).CopyTo(buf, 4);
            if (data != null) data.CopyTo(buf, 8);
            lock (this) m_Stream.Write(buf, 0, buf.Length);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    void ReadProc()
    {
        try
        {
            while (true)
            {
                int nKind = BitConverter.ToInt32(XnsPacket.ReadExact(m_Stream, 4), 0);
                if (nKind == XnsPacket.VIDEO)
                {
                    xns_video_header2_tag h = XnsPacket.FromBytes<xns_video_header2_tag>(XnsPacket.ReadExact(m_Stream, Marshal.SizeOf(typeof(xns_video_header2_tag))));
                    byte[] data = XnsPacket.ReadExact(m_Stream, (int)h.m_nDataSize);
                    if (OnVideo != null) OnVideo(h, data);
                }
                else if (nKind == XnsPacket.AUDIO)
                {
                    xns_audio_header2_tag h = XnsPacket.FromBytes<xns_audio_header2_tag>(XnsPacket.ReadExact(m_Stream, Marshal.SizeOf(typeof(xns_audio_header2_tag))));
                    byte[] data = XnsPacket.ReadExact(m_Stream, (int)h.m_nDataSize);
                    if (OnAudio != null) OnAudio(h, data);
                }
                else if (nKind == XnsPacket.EVENT)
                {
                    xns_event_tag e = XnsPacket.FromBytes<xns_event_tag>(XnsPacket.ReadExact(m_Stream, Marshal.SizeOf(typeof(xns_event_tag))));
                    if (OnEvent != null) OnEvent(e);
                }
                else
                {
                    break;
                }
            }
        }
        catch (Exception) { }
        if (OnDisconnected != null) OnDisconnected();
    }

    public void Dispose()
    {
        try { if (m_Client != null) m_Client.Close(); } catch (Exception) { }
    }
}
