using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;

namespace DataMan
{
    /// <summary>
    /// Tile holds information about one pane on the viewer.
    /// </summary>
    class Tile
    {
        /// <summary>
        /// Queues are allowed to exceed this by one: trimming and blocking start only when the
        /// count is greater than 60.
        /// </summary>
        private const int STREAM_COUNT = 60; // limit to 60 frames

        /// <summary>
        /// Constructor for Tile.
        /// </summary>
        /// <param name="tileID">Index of the tile on the viewer.</param>
        public Tile(int tileID)
        {
            this.TileID = tileID;
            // Reset runs after TileID is set and leaves TileID unchanged, so a reset tile keeps
            // its place on the viewer.
            this.Reset();
        }

        /// <summary>
        /// Server write lock.
        /// </summary>
        private object _thisLock = new object();

        /// <summary>
        /// Tile index on the viewer
        /// </summary>
        public int TileID { get; private set; }

        /// <summary>
        /// Server group from selected camera or clip.
        /// </summary>
        public int ServerGroupID { get; set; }

        /// <summary>
        /// Server ID from selected camera or clip.
        /// </summary>
        public uint ServerID { get; set; }

        /// <summary>
        /// Camera ID from selected camera.
        /// </summary>
        public uint CameraID { get; set; }


        protected byte[] _cameraID2;
        /// <summary>
        /// 2.0's camera ID from the byte array.
        /// 
        /// Using the getter will return a byte array.
        /// Using the setter, provide a byte array to copy from.
        /// </summary>
        public byte[] CameraID2
        {
            get
            {
                return _cameraID2;
            }
            set
            {
                // The setter stores a copy, so later changes to the caller's array do not reach
                // this tile; the getter hands out the internal array itself.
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

        /// <summary>
        /// Profile ID from selected camera.
        /// </summary>
        public uint Profile { get; set; }

        /// <summary>
        /// Media ID for selected camera or clip.
        /// </summary>
        public uint MediaID { get; set; }

        /// <summary>
        /// Media type enumeration for selected camera or clip.
        /// </summary>
        public int MediaType { get; set; }

        /// <summary>
        /// Start time of requested media. 
        /// </summary>
        public int StartTime { get; set; }

        /// <summary>
        /// End time of requested media.
        /// </summary>
        public int EndTime { get; set; }

        /// <summary>
        /// Recording identifier index.
        /// </summary>
        public int RecordingIndex { get; set; }

        /// <summary>
        /// Width of video frame.
        /// </summary>
        public ushort FrameWidth { get; set; }

        /// <summary>
        /// Height of video frame.
        /// </summary>
        public ushort FrameHeight { get; set; }

        /// <summary>
        /// Video format type of stream.
        /// 
        /// Currently 0 - Unknown,
        ///           1 - H264
        /// </summary>
        public byte VideoFormat { get; set; }

        /// <summary>
        /// Multicast media ID.
        /// </summary>
        [DefaultValue(0)]
        public uint MulticastMediaID { get; set; }

        /// <summary>
        /// Multicast address (in host format).  Use System.Net.IPAddress.Parse to read address.
        /// </summary>
        [DefaultValue(0)]
        public uint MulticastAddress { get; set; }

        /// <summary>
        /// Multicast port (in host format).
        /// 
        /// Should be the same as the listening port (LISTEN_PORT)
        /// </summary>
        [DefaultValue(0)]
        public ushort MulticastPort { get; set; }

        /// <summary>
        /// True if RTP stream from server direct to this tile.
        /// </summary>
        [DefaultValue(false)]
        public bool Listen { get; set; }

        /// <summary>
        /// Next video frame that should be displayed by DataManDirectShowFilter next update.
        /// </summary>
        public ushort Seq { get; set; }

        /// <summary>
        /// Timezone of the server that this camera is recording on.
        /// </summary>
        public int Timezone { get; set; }

        /// <summary>
        /// In DST (1) or not (0)
        /// </summary>
        public byte Daylight { get; set; }

        /// <summary>
        /// Resets all video information, and clears all streams. 
        /// 
        /// Should only be called when RequestTile returns with false.
        /// </summary>
        public void Reset()
        {
            this.ServerGroupID = 0;
            this.ServerID = 0;
            this.CameraID = 0;
            this.CameraID2 = null;
            this.MediaID = 0;
            this.MediaType = 0;
            this.StartTime = 0;
            this.EndTime = 0;
            this.RecordingIndex = 0;
            this.MulticastMediaID = 0;
            this.MulticastAddress = 0;
            this.MulticastPort = 0;
            this.Listen = false;
            this.Seq = 0;
            this.Timezone = 0;
            this.Daylight = 0;

            // Clearing the queues also releases a producer waiting in AddVideoStream, once that
            // loop next checks the queue count.
            lock (_thisLock)
            {
                _videoStreamQueue.Clear();
                _audioStreamQueue.Clear();
            }
        }

        private Queue<VideoStream> _videoStreamQueue = new Queue<VideoStream>();
        private Queue<AudioStream> _audioStreamQueue = new Queue<AudioStream>();

        private int nCountVideo;
        private int nCountAudio;
        public int AddVideoStream(VideoStream videoStream)
        {
            // For live media the producer blocks, polling once a second, until the consumer drains
            // the video queue to STREAM_COUNT or fewer, so live frames are never dropped here;
            // other media types enqueue immediately and are trimmed on read instead. Nothing here
            // leaves the loop early, so a queue that never drains keeps the caller waiting.
            while (MediaType == (int)DataManMediaType.DATAMAN_MEDIATYPE_LIVE && _videoStreamQueue.Count > STREAM_COUNT)
            {
                Thread.Sleep(1000);
            }

            // append new video comming from server
            lock (_thisLock)
            {
                _videoStreamQueue.Enqueue(videoStream);

                return _videoStreamQueue.Count;
            }
        }

        public int AddAudioStream(AudioStream audioStream)
        {
            // append new audio comming from server
            lock (_thisLock)
            if (Listen == true)
            {
                _audioStreamQueue.Enqueue(audioStream);
                // Non-live audio is capped by dropping the oldest entry, one per add; live audio
                // is not capped here.
                if (MediaType != (int)DataManMediaType.DATAMAN_MEDIATYPE_LIVE && _audioStreamQueue.Count > STREAM_COUNT)
                {
                    _audioStreamQueue.Dequeue();
                }
            }
            // This returns the video queue count, not the audio count, matching what
            // AddVideoStream returns.
            return _videoStreamQueue.Count;
        }

        public byte[] GetNextVideoFrame()
        {
            lock (_thisLock)
            if (_videoStreamQueue.Count > 0)
            {
                // remove video frames to limit on queue
                if (MediaType != (int)DataManMediaType.DATAMAN_MEDIATYPE_LIVE && _videoStreamQueue.Count > STREAM_COUNT)
                {
                    // drop a leading I frame
                    if (_videoStreamQueue.Peek().FrameType == (int)FrameType.H264_IFRAME)
                    {
                        _videoStreamQueue.Dequeue();
                    }
                    // trim any non-I frames up to next I frame on queue
                    while (_videoStreamQueue.Count > 0 && _videoStreamQueue.Peek().FrameType != (int)FrameType.H264_IFRAME)
                    {
                        _videoStreamQueue.Dequeue();
                    }
                    // Every remaining frame was a non-I frame, so nothing decodable is left; the
                    // caller gets null, the same as for an empty queue.
                    if (_videoStreamQueue.Count == 0)
                    {
                        return null;
                    }
                }

                byte[] video = null;
                // Null entries are dequeued and reported as null, so a null return does not always
                // mean the queue was empty.
                VideoStream stream = _videoStreamQueue.Dequeue();
                if (stream != null)
                {
                    video = stream.GetVideoFrame();
                }
                return video;
            }

            return null;
        }

        public byte[] GetNextAudioFrame()
        {
            if (Listen == true)
            {
                lock (_thisLock)
                if (_audioStreamQueue.Count > 0)
                {
                    byte[] audio = null;
                    AudioStream stream = _audioStreamQueue.Dequeue();
                    if (stream != null)
                    {
                        audio = stream.GetAudioFrame();
                    }
                    return audio;
                }
            }
            return null;
        }
    }
}
