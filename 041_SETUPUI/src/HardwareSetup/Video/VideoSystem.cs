/*
 * Singleton facade between the video setup UI and the MainSystem data layer. GetVideoInfoList
 * passes a camera uid straight to main. GetVideoInfoData converts positional object arrays from
 * main into VideoSourceInfo rows, and GetCodecTypeInfo maps codec records to CodecType values.
 * SetVideoInfoData hands an edited VNP_VIDEO_SETTING back to main together with its video source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DataMan.Structs;
using DataMan.Utility;
using DataMan.Enumerations;
using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.HardwareSetup.Video
{
    public class VideoSystem
    {
        /// <summary>
        /// Returns the single instance held by Nested; the parameterless constructor below has no
        /// access modifier, so it is private and other classes cannot create more.
        /// </summary>
        public static VideoSystem Instance() { return Nested.instance; }
        SETUP_UI.Common.Main.MainSystem main = Common.Main.MainSystem.Instance();

        VideoSystem()
        {
        }

        /// <summary>
        /// 입력 된 Uid를 가지는 VNP_CAMERA의 Child인 VNP_VIDEO_INPUT VNP_BASE_UNIT 형태로 리턴해줌.
        /// </summary>
        /// <param name="uid">VNP_CAMERA의 uid</param>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetVideoInfoList(uint uid)
        {
            List<VNP_BASE_UNIT> videoList = main.GetAllVideos(uid);

            return videoList;
        }

        public ObservableCollection<VideoSourceInfo> GetVideoInfoData(VideoSource videoSource)
        {
            // Each element of the returned list is one video source row, with its values laid out
            // by position.
            List<object[]> VideoInfoList = main.GetVideoInfo(videoSource);
            ObservableCollection<VideoSourceInfo> promptList = new ObservableCollection<VideoSourceInfo>();

            foreach (object[] VideoInfo in VideoInfoList)
            {
                VideoSourceInfo temVideoSourceInfo = new VideoSourceInfo();

                // Indices 0 to 16 must hold exactly these types: unboxing a value of a different
                // type throws InvalidCastException, and a shorter array throws
                // IndexOutOfRangeException.
                temVideoSourceInfo.ActiveIndex = (byte)VideoInfo[0];
                temVideoSourceInfo.IsActvation = (byte)VideoInfo[1];
                temVideoSourceInfo.CameraUid = (uint)VideoInfo[2];
                temVideoSourceInfo.CameraName = (string)VideoInfo[3];
                temVideoSourceInfo.CodecType = (int)VideoInfo[4];
                temVideoSourceInfo.BitrateValue = (uint)VideoInfo[5];
                temVideoSourceInfo.BiterateListDictionary = (Dictionary<string, BitrateListPerResolution>)VideoInfo[6];
                temVideoSourceInfo.MaxFramerateListDictionary = (Dictionary<string, uint>)VideoInfo[7];
                temVideoSourceInfo.Profile_mode = (uint)VideoInfo[8];
                temVideoSourceInfo.ResolutionInfo = (List<string>)VideoInfo[9];
                temVideoSourceInfo.QualityInfo = (List<string>)VideoInfo[10];
                temVideoSourceInfo.FramerateInfo = (List<string>)VideoInfo[11];
                temVideoSourceInfo.CompInfo = (List<string>)VideoInfo[12];
                temVideoSourceInfo.BitrateInfo = (List<string>)VideoInfo[13];
                temVideoSourceInfo.GopInfo = (List<string>)VideoInfo[14];
                temVideoSourceInfo.VideoInfoUid = (uint)VideoInfo[15];
                temVideoSourceInfo.IsEnabled = (bool)VideoInfo[16];
                // Tag records which video source the row came from, as the enum member's name.
                temVideoSourceInfo.Tag = videoSource.ToString();

                promptList.Add(temVideoSourceInfo);
            }

            return promptList;
        }

        public void SetVideoInfoData(VideoSource videoSource, VNP_VIDEO_SETTING video_setting)
        {
            byte[] buff = new byte[DataMan.Marshal.SizeOf(typeof(VNP_VIDEO_SETTING))];
            ObjectByteArrayConverter.ObjectToByteArray(video_setting, ref buff);

            // Sends the setting to main together with the source it belongs to.
            main.Dataman_ChangeVideoData(video_setting, videoSource);
        }

        public List<CodecType> GetCodecTypeInfo(uint cameraid)
        {
            List<VNP_CODEC_INFO> aaa = main.GetCodecType(cameraid);
            List<CodecType> test = new List<CodecType>();

            // A null entry still adds MEDIA_CODEC_UNKNOWN, so the result has one value per input
            // entry, in the same order.
            foreach (VNP_CODEC_INFO codec in aaa)
            {
                if (codec != null)
                {
                    // Direct enum cast: a codec_type number with no named CodecType member is kept
                    // as is rather than rejected.
                    CodecType Type = (CodecType)codec.codec_type;
                    test.Add(Type);
                }
                else
                {
                    CodecType Type = CodecType.MEDIA_CODEC_UNKNOWN;
                    test.Add(Type);
                }
            }
            return test;
        }

        /// <summary>
        /// Because of the explicit static constructor, the type initializer runs when Nested is
        /// first touched, so instance is created on the first Instance() call and only once.
        /// </summary>
        class Nested
        {
            static Nested()
            {
            }

            internal static readonly VideoSystem instance = new VideoSystem();
        }
    }
}
