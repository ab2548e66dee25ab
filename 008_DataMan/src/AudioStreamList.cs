/*
 * Keeps audio streams in frame-sequence order as each is inserted, and records the media ID of the
 * first inserted stream whose ID is nonzero.
 */
using System;
using System.Collections.Generic;

namespace DataMan
{
    /// <summary>
    /// List of AudioStreams, sorted by FrameSequence
    /// </summary>
    class AudioStreamList : List<AudioStream>
    {
        [System.ComponentModel.DefaultValue(0)]
        public uint MediaID { get; private set; }

        /// <summary>
        /// Insert streamItem ordered by FrameSequence
        /// </summary>
        public void InsertSorted(AudioStream audioStream)
        {
            // Finds the first item that is later than the new stream and less than 31676 away,
            // e.g. inserting 15 into 10, 20 gives index 1.
            int index = FindIndex(item => Math.Abs(item.FrameSequence - audioStream.FrameSequence) < 31676
                                      && item.FrameSequence > audioStream.FrameSequence);

            if (index == -1)
            {
                // No close later item exists, so the stream is appended.
                index = Count;
            }

            Insert(index, audioStream);

            if (MediaID == 0)
            {
                MediaID = audioStream.MediaID;
            }
        }
    }
}
