/*
 * Keeps a session's audio streams in frame-sequence order, taking MediaID from the first stream
 * inserted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DataMan
{
	internal sealed class AudioStreamList : List<AudioStream>
	{
		private uint mediaID = 0;
		[DefaultValue(0)]
		public uint MediaID
		{
			get { return this.mediaID; }
			private set { this.mediaID = value; }
		}
		public void InsertSorted(AudioStream audioStream)
		{
			int index = this.FindIndex(delegate(AudioStream item)
				{
					// A new stream goes before the first larger sequence that is under 31676 away,
					// otherwise last; for example [10, 20] plus 15 lands at index 1.
					return (Math.Abs(item.FrameSequence - audioStream.FrameSequence) < 31676)
						&& (item.FrameSequence > audioStream.FrameSequence);
				}
				);
			if(index == -1)
				index = this.Count;

			this.Insert(index, audioStream);

			if(this.MediaID == 0)
				this.MediaID = audioStream.MediaID;
		}
	}
}
