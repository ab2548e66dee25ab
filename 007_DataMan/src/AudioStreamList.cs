/*
 * Keeps the audio frames of one media session in sequence order: each new frame goes in front of
 * the first stored frame that is nearby and later. The list takes its MediaID from the first frame
 * inserted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataMan
{
    sealed class AudioStreamList : List<AudioStream>
    {
        [DefaultValue(0)]
        public UInt32 MediaID { get; private set; }

        public void InsertSorted(AudioStream audioStream)
        {
            // Picks the first item whose FrameSequence is greater than the new one and less than
            // 0x7BBC away from it. For example, with stored sequences 10 and 12, a new 11 matches
            // 12 at index 1 and is inserted there.
            int index = IndexOf(this.FirstOrDefault(item => Math.Abs(item.FrameSequence - audioStream.FrameSequence) < 0x7BBC && item.FrameSequence > audioStream.FrameSequence));
            // When no item qualifies, the frame is appended at the end.
            if (index == -1)
            {
                index = Count;
            }
            

            Insert(index, audioStream);


            if (MediaID == 0)
                MediaID = audioStream.MediaID;
        }
    }
}
