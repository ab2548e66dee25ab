/*
 * Holds one tile's stream settings plus two frame queues, one for video and one for audio.
 * Producers fill the queues with AddVideoStream and AddAudioStream, and a consumer drains them
 * with GetNextVideoFrame and GetNextAudioFrame. Each queue has its own lock, so video and audio
 * traffic do not block each other. The constructor calls Reset, which clears the settings and
 * empties both queues.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DataMan.Enumerations;

namespace DataMan
{
    public sealed class Tile
    {
        /// <summary>
        /// This is the queue cap for normal streams. VISUAL_SEARCH_H264 streams use a cap of 250
        /// instead and wait rather than drop frames.
        /// </summary>
        private const Int32 TILE_BUFFER = 25;
        
	//Fields
        private byte[] _cameraID2;
        private Queue<VideoStream> _videoStreamQueue = new Queue<VideoStream>(TILE_BUFFER);
        private Queue<AudioStream> _audioStreamQueue = new Queue<AudioStream>(TILE_BUFFER);
        private object videoLock = new Object();
        private object audioLock = new Object();
		//Properties

        public int TileID { get; private set; }

        public int ServerGroupID { get; set; }
        public UInt32 ServerID { get; set; }
        public UInt32 CameraID { get; set; }
        public byte[] CameraID2
        {
            get { return _cameraID2; }
            // The setter copies the array, so later changes to the caller's array do not reach the
            // tile; the getter returns the internal array itself.
            set
            {
                if (value != null)
                {
                    _cameraID2 = new byte[value.Length];
                    value.CopyTo(_cameraID2, 0);
                }
                else
                    _cameraID2 = null;
            }
        }
        public UInt32 Profile { get; set; }
        public UInt32 MediaID { get; set; }
		public Int32 MediaType { get; set; }
        public Int32 StartTime { get; set; }
        public Int32 EndTime { get; set; }
        public Int32 RecordingIndex { get; set; }

        public UInt16 FrameWidth { get; set; }
        public UInt16 FrameHeight { get; set; }
        public Byte VideoFormat { get; set; }

        public UInt32 MulticastMediaID { get; set; }
        public UInt32 MulticastAddress { get; set; }
        public UInt16 MulticastPort { get; set; }

        public Boolean Listen { get; set; }

        public UInt16 Seq { get; set;}

        

        public int TrackID { get; set; }

        public UInt32 XnsMediaID { get; set; }

        public Int32 VideoTimeStamp { get; set; }
        public Int32 AudioTimeStamp { get; set; }

		
		//Constructors
		public Tile(int tileID)
        {
            TileID = tileID;

            Reset();
        }

		//Methods
        public void Reset()
        {
            ServerGroupID = 0;
            ServerID = 0;
            CameraID = 0;
            // Goes through the setter, which stores null.
            CameraID2 = null;
            MediaID = 0;
            MediaType = 0;
            StartTime = 0;
            EndTime = 0;
            RecordingIndex = 0;

            MulticastMediaID = 0;
            MulticastAddress=0;
            MulticastPort = 0;
            
            Listen = false;

            this.Seq = 0;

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

        //Methods for Tile
        public void AddVideoStream(VideoStream videoStream)
        {
            // For visual search, the calling thread sleeps in one-second steps until the queue
            // drops below 250, so the producer stalls until the consumer catches up.
            if (MediaType == (Int32)VNP_ECAM_NET_STREAM_TYPE.VISUAL_SEARCH_H264)
            {
                // 250 길이의 큐를 비우고 나서, 큐에 추가
                while (_videoStreamQueue.Count >= 250)
                    Thread.Sleep(1000);
            }
            else
            {
                // Once 25 frames are queued, the new frame is discarded without notice.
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
            // For visual search, the calling thread waits in one-second steps until fewer than 250
            // audio frames are queued.
            if (MediaType == (Int32)VNP_ECAM_NET_STREAM_TYPE.VISUAL_SEARCH_H264)
            {
                // 250 길이의 큐를 비우고 나서, 큐에 추가
                while (_audioStreamQueue.Count >= 250)
                    Thread.Sleep(1000);
            }
            else
            {
                // Once 25 audio frames are queued, the new one is discarded.
                if (_audioStreamQueue.Count >= TILE_BUFFER)
                    return;
            }

            lock (audioLock)
            {
                _audioStreamQueue.Enqueue(audioStream);
            }
        }

        /// <summary>
        /// Returns null when the queue is empty. The count is checked again inside the lock because
        /// the queue may have emptied between the first check and taking the lock. The frame bytes
        /// are built outside the lock.
        /// </summary>
        public byte[] GetNextVideoFrame()
        {
            if (_videoStreamQueue.Count == 0)
                return null;

            VideoStream videoStream = null;
            lock (videoLock)
            {
                if (_videoStreamQueue.Count == 0)
                    return null;
                videoStream = _videoStreamQueue.Dequeue();
            }
            return videoStream.GetVideoFrame();
            
        }
        /// <summary>
        /// Same pattern as GetNextVideoFrame: null when empty, and the count is rechecked under
        /// audioLock before dequeuing.
        /// </summary>
        public byte[] GetNextAudioFrame()
        {
            if (_audioStreamQueue.Count == 0)
                return null;

            AudioStream audioStream = null;
            lock (audioLock)
            {
                if (_audioStreamQueue.Count == 0)
                    return null;
                audioStream = _audioStreamQueue.Dequeue();
            }
            return audioStream.GetAudioFrame();
        }
    }
}
