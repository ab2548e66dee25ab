/*
 * Holds the settings of one video source: camera identity, activation state, codec, bitrate and
 * profile values, string-keyed bitrate and maximum framerate lookups, and lists of option strings.
 * It has no logic of its own, so other code fills and reads every value.
 */
using System.Collections.Generic;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.HardwareSetup.Video
{
    public class VideoSourceInfo
    {
        public int ActiveIndex { get; set; }
        public byte IsActvation { get; set; }
        public uint CameraUid { get; set; }
        public string CameraName { get; set; }
        public int CodecType { get; set; }
        public uint BitrateValue { get; set; }
        /// <summary>
        /// Both dictionaries and every list stay null until assigned, because the class has no
        /// constructor that creates them.
        /// </summary>
        public Dictionary<string, BitrateListPerResolution> BiterateListDictionary { get; set; }
        public Dictionary<string, uint> MaxFramerateListDictionary { get; set; }
        public uint Profile_mode { get; set; }
        public List<string> ResolutionInfo { get; set; }
        public List<string> QualityInfo { get; set; }
        public List<string> FramerateInfo { get; set; }
        public List<string> CompInfo { get; set; }
        public List<string> BitrateInfo { get; set; }
        public List<string> GopInfo { get; set; }
        public uint VideoInfoUid { get; set; }
        public bool IsEnabled { get; set; }
        public string Tag { get; set; }
    }
}
