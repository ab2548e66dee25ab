/*
 * Builds the list of video-stream choices for a camera. Each video entry is paired with its codec
 * type and turned into a label such as "Video #1 (H.264)" with a numeric codec index. The single
 * shared instance is created lazily through a nested holder class. CodecList rebuilds the public
 * CodecCollection in place, so anything bound to that collection sees the refreshed entries.
 * WebCollection returns two fixed live-streaming entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DataMan.Structs;
using SETUP_UI.Common.Enums;
using SETUP_UI.HardwareSetup.Video;
using LangLib_SL;

namespace SETUP_UI.HardwareSetup.Register
{
    public class CameraCodecData
    {
        public static CameraCodecData Instance()
        {
            return Nested.instance;
        }

        private VideoSystem videoSystem = VideoSystem.Instance();
        private VideoInfoData videoInfoData = VideoInfoData.Instance();

        /// <summary>
        /// Public field that CodecList clears and refills; it keeps the same collection instance
        /// for the life of the singleton.
        /// </summary>
        public ObservableCollection<CameraCodec> CodecCollection = new ObservableCollection<CameraCodec>();

        private CameraCodecData()
        {

        }

        public ObservableCollection<CameraCodec> WebCollection
        {
            // Builds a new collection on every read. Both entries use CodecIndex 0.
            get
            {
                var result = new ObservableCollection<CameraCodec>();
                var webcod1 = new CameraCodec();
                webcod1.CodecName = MultilingualOperation.GetTransText("Live Streaming Video Source 1");
                webcod1.CodecIndex = 0;
                result.Add(webcod1);
                var webcod2 = new CameraCodec();
                webcod2.CodecName = MultilingualOperation.GetTransText("Live Streaming Video Source 2");
                webcod2.CodecIndex = 0;
                result.Add(webcod2);
                return result;
            }
        }

        public void CodecList(uint camerauid)
        {
            // Cleared first, so an empty video list leaves an empty collection.
            CodecCollection.Clear();
            var videoinfolist = videoSystem.GetVideoInfoList(camerauid);
            if (videoinfolist.Count == 0)
                return;

            // Entries are listed in order of oid[8], not in their original order. For example, if
            // oid[8] values are 3, 1 and 2, the order becomes original indices 1, 2 and 0.
            var orderd = videoinfolist.Cast<VNP_VIDEO>().OrderBy(video => video.oid[8]).ToList();
            var codeclist = videoSystem.GetCodecTypeInfo(camerauid);
            var i = 0;
            var disablecount = 0;
            foreach (var video in orderd)
            {
                // The codec list runs parallel to the unsorted video list, so each video's
                // original position selects its codec. A video with no matching codec is skipped.
                var selIdx = videoinfolist.IndexOf(video);
                if (selIdx < 0 || codeclist.Count <= selIdx)
                    continue;

                var codec = codeclist[selIdx];
                var _CameraCodec = new CameraCodec();
                // If bit 512 of status is set, the entry is labelled "(Disable)" whatever its
                // codec.
                if ((video.status & 512) == 0)
                {
                    switch (codec)
                    {
                        case CodecType.MEDIA_CODEC_MJPEG:
                        case CodecType.MEDIA_CODEC_JPEG:
                            _CameraCodec.CodecName = string.Format("Video #{0} (MJPEG)", (i + 1));
                            // Codec indexes used are 2 for JPEG types, 3 for MPEG types and 19 for
                            // H.264. Unknown or disabled entries get 0.
                            _CameraCodec.CodecIndex = 2;
                            CodecCollection.Add(_CameraCodec);
                            break;

                        case CodecType.MEDIA_CODEC_MPEG:
                        case CodecType.MEDIA_CODEC_MPEG_ASP:
                        case CodecType.MEDIA_CODEC_MPEG_PENTA:
                        case CodecType.MEDIA_CODEC_MPEG_SOLO:
                            _CameraCodec.CodecName = string.Format("Video #{0} (MPEG4)", (i + 1));
                            _CameraCodec.CodecIndex = 3;
                            CodecCollection.Add(_CameraCodec);
                            break;

                        case CodecType.MEDIA_CODEC_H264:
                            _CameraCodec.CodecName = string.Format("Video #{0} (H.264)", (i + 1));
                            _CameraCodec.CodecIndex = 19;
                            CodecCollection.Add(_CameraCodec);
                            break;

                        case CodecType.MEDIA_CODEC_UNKNOWN:
                        default:
                            _CameraCodec.CodecName = string.Format("Video #{0}", (i + 1));
                            _CameraCodec.CodecIndex = 0;
                            CodecCollection.Add(_CameraCodec);
                            disablecount++;
                            break;
                    }
                }
                else
                {
                    _CameraCodec.CodecName = string.Format("Video #{0} (Disable)", (i + 1));
                    _CameraCodec.CodecIndex = 0;
                    CodecCollection.Add(_CameraCodec);
                    disablecount++;
                }
                // The counter advances only for videos that are listed, so skipped entries leave
                // no gap in the "Video #n" numbering.
                i++;
            }
        }

        private class Nested
        {
            /// <summary>
            /// An explicit static constructor keeps the instance from being created before Nested
            /// is first used.
            /// </summary>
            static Nested()
            {
            }
            internal static readonly CameraCodecData instance = new CameraCodecData();
        }
    }
}
