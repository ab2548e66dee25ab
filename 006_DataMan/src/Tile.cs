/*
 * Holds one display tile's identity and stream settings, along with two queues of incoming video
 * and audio streams. Producers call AddVideoStream and AddAudioStream, which either drop or wait
 * when a queue is full. Consumers take one frame at a time with GetNextVideoFrame and
 * GetNextAudioFrame. Each queue has its own lock object, so video and audio traffic do not block
 * each other. Reset clears both queues and zeroes most fields while TileID stays.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DataMan
{
  public sealed class Tile
  {
    private const int TILE_BUFFER = 25;

    public int TileID { get; private set; }

    public int ServerGroupID { get; set; }

    public uint ServerID { get; set; }

    public uint CameraID { get; set; }

    /// <summary>
    /// The setter stores its own copy, so later writes to the caller's array do not reach the tile;
    /// the getter hands out that stored array itself.
    /// </summary>
    public byte[] CameraID2 
    {
      get { return _cameraID2; }
      set
      {
        if (value != null)
        {
          _cameraID2 = new byte[value.Length];
          value.CopyTo(_cameraID2, 0);
        }
        else
        {
          _cameraID2 = null;
        }
      }
    }

    public uint Profile { get; set; }

    public uint MediaID { get; set; }
    
    public int MediaType { get; set; }
    
    public int StartTime { get; set; }
    
    public int EndTime { get; set; }

    public int RecordingIndex { get; set; }

    public ushort FrameWidth { get; set; }

    public ushort FrameHeight { get; set; }

    public byte VideoFormat { get; set; }

    public uint MulticastMediaID { get; set; }

    public uint MulticastAddress { get; set; }

    public ushort MulticastPort { get; set; }

    public bool Listen { get; set; }

    public ushort Seq { get; set; }

    public int TrackID { get; set; }

    public uint XnsMediaID { get; set; }

    public int VideoTimeStamp { get; set; }

    public int AudioTimeStamp { get; set; }

    /// <summary>
    /// Both queues start with room for 25 entries, the same as TILE_BUFFER; MediaType 4 lets them
    /// grow to 250.
    /// </summary>
    private Queue<VideoStream> _videoStreamQueue = new Queue<VideoStream>(25);
    private Queue<AudioStream> _audioStreamQueue = new Queue<AudioStream>(25);

    private object videoLock = new object();
    private object audioLock = new object();

    private byte[] _cameraID2 = null;

    #region constructors
    public Tile(int tileID)
    {
      TileID = tileID;
      Reset();
    }
    #endregion


    public void Reset()
    {
      ServerGroupID = 0;

      ServerID = 0;
      CameraID = 0;

      CameraID2 = null;

      MediaID = 0;
      MediaType = 0;
      StartTime = 0;
      EndTime = 0;
      RecordingIndex = 0;
      
      MulticastMediaID = 0;
      MulticastAddress = 0;
      MulticastPort = 0;
      
      Listen = false;

      Seq = 0;

      XnsMediaID = 0;

      VideoTimeStamp = 0;

      lock (videoLock)
      {
        _videoStreamQueue.Clear();
      }

      lock (audioLock)
      {
        _audioStreamQueue.Clear();
      }
    }

    public void AddVideoStream(VideoStream videoStream)
    {
      // For MediaType 4 the caller's thread is held, polling once a second, until the queue falls
      // below 250; for any other type a stream arriving with 25 or more queued is dropped without
      // notice.
      if (MediaType == 4)
      {
        while (_videoStreamQueue.Count >= 250)
        {
          Thread.Sleep(1000);
        }
      }
      else
      {
        if (_videoStreamQueue.Count >= TILE_BUFFER)
          return;
      }

      lock (videoLock)
      {
        _videoStreamQueue.Enqueue(videoStream);
      }
    }

    public void AddAudioStream(AudioStream audioStream)
    {
      // Same capacity rules as AddVideoStream, applied to the audio queue.
      if (MediaType == 4)
      {
        while (_audioStreamQueue.Count >= 250)
        {
          Thread.Sleep(1000);
        }
      }
      else
      {
        if (_audioStreamQueue.Count >= TILE_BUFFER)
          return;
      }

      lock (audioLock)
      {
        _audioStreamQueue.Enqueue(audioStream);
      }
    }

    public byte[] GetNextVideoFrame()
    {
      if (_videoStreamQueue.Count == 0)
      {
        return null;
      }
      
      VideoStream videoStream = null;
      lock (videoLock)
      {
        // Count is checked again under the lock because another consumer may have emptied the
        // queue after the unlocked check above; an empty queue yields null.
        if (_videoStreamQueue.Count == 0)
        {
          return null;
        }
        videoStream = _videoStreamQueue.Dequeue();
      }

      // Frame extraction runs outside the lock, so producers are not held while GetVideoFrame
      // works.
      return videoStream.GetVideoFrame();
    }

    public byte[] GetNextAudioFrame()
    {
      if (_audioStreamQueue.Count == 0)
      {
        return null;
      }
      
      AudioStream audioStream = null;
      lock (audioLock)
      {
        if (_audioStreamQueue.Count == 0)
        {
          return null;
        }
        audioStream = _audioStreamQueue.Dequeue();
      }

      return audioStream.GetAudioFrame();
    }
  }
}
