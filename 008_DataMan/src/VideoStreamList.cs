using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DataMan
{
    /// <summary>
    /// This is a list of video steam frames, kept in order by frame sequence.
    /// </summary>
    class VideoStreamList : List<VideoStream>
    {
        /// <summary>
        /// ID of the fixed video media the stream is displaying. If  value is 0, then it is built in camera 
        /// or other media (possibly USB).
        /// </summary>
        [DefaultValue(0)]
        public uint MediaID { get; private set; }

        /// <summary>
        /// Takes a videostream frame and inserts it into the list in order by frame sequence.
        /// </summary>
        /// <param name="videoStream">Video stream information.</param>
        public void InsertSorted(VideoStream videoStream)
        {
            // Use search to find location of next high FrameSequence
            int index = this.FindIndex(item => Math.Abs(item.FrameSequence - videoStream.FrameSequence) < 31676 && item.FrameSequence > videoStream.FrameSequence);

            // No later frame within the window was found, so the frame goes last; an empty list
            // also lands here and inserts at 0.
            if (index == -1) // Could not find a higher frame sequence
            {
                // Insert it at the end
                index = this.Count;
            }
            // Insert at this location
            this.Insert(index, videoStream);

            // Track Media ID
            if (MediaID == 0) MediaID = videoStream.MediaID;
        }
    }
}
