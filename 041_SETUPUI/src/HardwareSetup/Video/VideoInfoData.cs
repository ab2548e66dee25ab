/*
 * Turns camera video settings into rows for a settings grid. SetVideoSource builds one placeholder
 * row per channel up to the main system's channel limit. It then replaces the row at each
 * activated camera's one-based position with a filled row. Each option list arrives as strings:
 * element 0 is the one-based selected position (0 means none) and the rest are the choices. The
 * Set...DisplayItem methods format the choices and return the list, the selected text and the
 * index in a three-element array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Toggle;
using DataMan.Structs;

namespace SETUP_UI.HardwareSetup.Video
{
    //data setting class
    /// <summary>
    /// 청형 꾭설땐혤덜쯤
    /// </summary>
    public class VideoInfoData
    {
        #region 획탁茄절
        /// <summary>
        /// Returns the single shared instance. The nested class's static constructor creates it on
        /// first access to Nested, so the object is built lazily and only once.
        /// </summary>
        public static VideoInfoData Instance()
        {
            return Nested.instance;
        }

        private class Nested
        {
            //meshea constructor
            static Nested()
            {
                instance = new VideoInfoData();
            }

            internal static readonly VideoInfoData instance;
        }
        #endregion

        VideoSystem Vs = VideoSystem.Instance();

        private VideoInfoData()
        {
        }

        /// <summary>
        /// Element 0 of data holds the one-based selected position, and elements 1 onward hold
        /// resolutions written as width*height. Each choice is prefixed with a format name chosen
        /// by substring tests; anything unmatched is just wrapped in parentheses. With a selected
        /// position of 0, it returns an empty list, an empty string and 0.
        /// </summary>
        public object[] SetResolutionDisplayItem(object data)
        {
            List<string> video_df_Item_data = new List<string>();
            int selectIndex = SetCurrentSelect(data);

            // -1 here means element 0 was 0, so nothing is selected and no list is built.
            if (selectIndex != -1)
            {
                List<string> VideoInfo = data as List<string>;

                string selectValue = VideoInfo[0];

                for (int i = 1; i < VideoInfo.Count; i++)
                {
                    string tempValue = VideoInfo[i];

                    // The tests run top to bottom and the first match wins, so their order
                    // matters.
                    if (tempValue.Contains("160*"))
                    {
                        tempValue = string.Format("QQVGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("320*"))
                    {
                        tempValue = string.Format("QVGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("352*"))
                    {
                        tempValue = string.Format("CIF({0})", tempValue);
                    }
                    else if (tempValue.Contains("640*"))
                    {
                        tempValue = string.Format("VGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("704*"))
                    {
                        tempValue = string.Format("4CIF({0})", tempValue);
                    }
                    else if (tempValue.Contains("720*"))
                    {
                        tempValue = string.Format("D1({0})", tempValue);
                    }
                    else if (tempValue.Contains("800*"))
                    {
                        tempValue = string.Format("SVGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("1024*"))
                    {
                        tempValue = string.Format("XGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("1280*720"))
                    {
                        // This exact 1280*720 test must stay above the general 1280* test, or
                        // 1280*720 would be labelled SXGA instead of D4. Other widths of 1280,
                        // such as 1280*1024, still become SXGA(1280*1024).
                        tempValue = string.Format("D4({0})", tempValue);
                    }
                    else if (tempValue.Contains("1280*"))
                    {
                        tempValue = string.Format("SXGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("1600*"))
                    {
                        tempValue = string.Format("UXGA({0})", tempValue);
                    }
                    else if (tempValue.Contains("1920*"))
                    {
                        tempValue = string.Format("D3({0})", tempValue);
                    }
                    else if (tempValue.Contains("2048*"))
                    {
                        tempValue = string.Format("QXGA({0})", tempValue);
                    }
                    else
                    {
                        tempValue = "(" + tempValue + ")";
                    }
                    video_df_Item_data.Add(tempValue);
                }

                // Element 0 is one-based and lines up with the formatted list once the header is
                // dropped. For example, a value of 2 picks the second resolution, stored at list
                // index 1.
                int subIndex = Convert.ToInt32(selectValue);
                string selectedItem = video_df_Item_data[subIndex - 1];
                object[] returnVal = new object[3] { video_df_Item_data, selectedItem, subIndex };
                return returnVal;
            }
            string selectedItem_null = "";
            object[] returnVal_null = new object[3] { video_df_Item_data, selectedItem_null, 0 };
            return returnVal_null;
        }

        /// <summary>
        /// Builds the frame rate choices as text with an fps suffix, in reverse order. The
        /// one-based position from element 0 is mirrored so it still points at the same rate.
        /// </summary>
        public object[] SetFramerateDisplayItem(object data)
        {
            List<string> video_df_Item_data = new List<string>();
            int selectIndex = SetCurrentSelect(data);

            if (selectIndex != -1)
            {
                List<string> VideoInfo = data as List<string>;

                string selectValue = VideoInfo[0];

                for (int i = 1; i < VideoInfo.Count; i++)
                {
                    string tempValue = VideoInfo[i];
                    // Each entry must parse as an integer; "15" becomes "15fps".
                    int intValue = Convert.ToInt32(tempValue);
                    string strValue = intValue.ToString() + "fps";
                    video_df_Item_data.Add(strValue);
                }
                // After this reversal, the stored position counts from the other end of the list.
                video_df_Item_data.Reverse();

                // Take choices 5, 10 and 15 with a selected position of 1. The reversed list is
                // 15fps, 10fps, 5fps, and subIndex is 3 - 1 + 1 = 3, which still selects 5fps.
                int subIndex = video_df_Item_data.Count - Convert.ToInt32(selectValue) + 1;
                string selectedItem = video_df_Item_data[subIndex - 1];
                object[] returnVal = new object[3] { video_df_Item_data, selectedItem, subIndex };
                return returnVal;
            }
            string selectedItem_null = "";
            object[] returnVal_null = new object[3] { video_df_Item_data, selectedItem_null, 0 };
            return returnVal_null;
        }

        /// <summary>
        /// Uses the same layout as the other option lists, but the choices are copied unchanged.
        /// </summary>
        public object[] SetQualityDisplayItem(object data)
        {
            List<string> video_df_Item_data = new List<string>();
            int selectIndex = SetCurrentSelect(data);

            if (selectIndex != -1)
            {
                List<string> VideoInfo = data as List<string>;

                string selectValue = VideoInfo[0];

                for (int i = 1; i < VideoInfo.Count; i++)
                {
                    string tempValue = VideoInfo[i];
                    video_df_Item_data.Add(tempValue);
                }

                int subIndex = Convert.ToInt32(selectValue);
                string selectedItem = video_df_Item_data[subIndex - 1];
                object[] returnVal = new object[3] { video_df_Item_data, selectedItem, subIndex };
                return returnVal;
            }
            string selectedItem_null = "";
            object[] returnVal_null = new object[3] { video_df_Item_data, selectedItem_null, 0 };
            return returnVal_null;
        }

        /// <summary>
        /// Uses the same layout as the other option lists, but adds quality labels to two fixed
        /// positions.
        /// </summary>
        public object[] SetCompreDisplayItem(object data)
        {
            List<string> video_df_Item_data = new List<string>();
            int selectIndex = SetCurrentSelect(data);

            if (selectIndex != -1)
            {
                List<string> VideoInfo = data as List<string>;

                string selectValue = VideoInfo[0];
                string strValue = "";
                for (int i = 1; i < VideoInfo.Count; i++)
                {
                    // The first choice is marked Best and the choice at element 20 is marked
                    // Worst. All other entries, including any past element 20, are left as they
                    // are.
                    if (i == 1)
                    {
                        strValue = string.Format("{0}(Best)", VideoInfo[i]);
                    }
                    else if (i == 20)
                    {
                        strValue = string.Format("{0}(Worst)", VideoInfo[i]);
                    }
                    else
                    {
                        strValue = VideoInfo[i];
                    }

                    video_df_Item_data.Add(strValue);
                }

                int subIndex = Convert.ToInt32(selectValue);
                string selectedItem = video_df_Item_data[subIndex - 1];
                object[] returnVal = new object[3] { video_df_Item_data, selectedItem, subIndex };
                return returnVal;
            }
            string selectedItem_null = "";
            object[] returnVal_null = new object[3] { video_df_Item_data, selectedItem_null, 0 };
            return returnVal_null;
        }

        /// <summary>
        /// Maps control code 1 to VBR and 2 to CBR; any other code gives an empty string.
        /// </summary>
        string GetBitrateControlString(int bitrateValue)
        {
            string strRecBit = "";
            switch (bitrateValue)
            {
                case 1: strRecBit = "VBR"; break;
                case 2: strRecBit = "CBR"; break;
            }
            return strRecBit;
        }

        /// <summary>
        /// Each choice is an integer code passed through GetBitrateControlString, so the list holds
        /// VBR or CBR labels rather than numbers.
        /// </summary>
        public object[] SetBitrateDisplayItem(object data)
        {
            List<string> video_df_Item_data = new List<string>();
            int selectIndex = SetCurrentSelect(data);

            if (selectIndex != -1)
            {
                List<string> VideoInfo = data as List<string>;

                string selectValue = VideoInfo[0];

                for (int i = 1; i < VideoInfo.Count; i++)
                {
                    string strValue = GetBitrateControlString(Convert.ToInt32(VideoInfo[i]));
                    video_df_Item_data.Add(strValue);
                }

                int subIndex = Convert.ToInt32(selectValue);
                string selectedItem = video_df_Item_data[subIndex - 1];
                object[] returnVal = new object[3] { video_df_Item_data, selectedItem, subIndex };
                return returnVal;
            }
            string selectedItem_null = "";
            object[] returnVal_null = new object[3] { video_df_Item_data, selectedItem_null, 0 };
            return returnVal_null;
        }

        public object[] SetGopSizeDisplayItem(object data)
        {
            List<string> video_df_Item_data = new List<string>();
            int selectIndex = SetCurrentSelect(data);

            if (selectIndex != -1)
            {
                List<string> VideoInfo = data as List<string>;

                string selectValue = VideoInfo[0];

                for (int i = 1; i < VideoInfo.Count; i++)
                {
                    string tempValue = VideoInfo[i];
                    video_df_Item_data.Add(tempValue);
                }

                int subIndex = Convert.ToInt32(selectValue);
                // Only this list checks the position against the list length. A position past the
                // end gives an empty selected text, while the index itself is still returned.
                string selectedItem = (subIndex <= video_df_Item_data.Count) ? video_df_Item_data[subIndex - 1] : "";
                object[] returnVal = new object[3] { video_df_Item_data, selectedItem, subIndex };
                return returnVal;
            }
            string selectedItem_null = "";
            object[] returnVal_null = new object[3] { video_df_Item_data, selectedItem_null, 0 };
            return returnVal_null;
        }

        /// <summary>
        /// DataGrid의 Combobox에 들어갈 Originaldsp 인덱스를 return해주는 재정의 함수
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int SetCurrentSelect(object data)
        {
            List<string> datas = data as List<string>;    // 0번에 OriginalDsp 인덱스, 1번부터 DataGrid 리스트

            // A value of 0 means no selection and is reported as -1. Any other value is returned
            // unchanged, without a check against the list length.
            int originalDspIndex = Convert.ToInt32(datas[0]);

            if (originalDspIndex == 0)
            {
                return -1;
            }
            else
            {
                return originalDspIndex;
            }
        }

        /// <summary>
        /// Because element 0 holds a one-based position and the choices start at element 1, the
        /// stored position indexes the raw list directly. A stored value of 0 returns the header
        /// element itself.
        /// </summary>
        public string SetSelectItem(object data)
        {
            List<string> datas = data as List<string>;

            int index = Convert.ToInt32(datas[0]);

            string video_Item_title = datas[index];

            return video_Item_title;
        }

        /// <summary>
        /// DataGrid의 Combobox에 들어갈 Item의 Count을 return해주는 재정의 함수
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public int SetListCount(List<string> list)
        {
            return list.Count;
        }

        // init data for video. // all cameras
        public ObservableCollection<VideoDataSource> SetVideoSource(ObservableCollection<VideoSourceInfo> datas)
        {
            ObservableCollection<VideoDataSource> setlist = new ObservableCollection<VideoDataSource>();

            MainSystem main = MainSystem.Instance();

            int videoSourceCount = main.MaxChannel;

            // cameras set default
            for (int i = 0; i < videoSourceCount; )
            {
                VideoDataSource vtem = new VideoDataSource();

                // i is incremented inside the loop body, so rows are numbered "1" to MaxChannel.
                // For example, a limit of 4 gives "1", "2", "3" and "4".
                vtem.CameraIndex = (++i).ToString();
                // Every slot starts as a deactivated row with all option lists collapsed and all
                // values empty, so channels without an active camera still show a line.
                vtem.CameraName = "Deactivated";

                vtem.ResolutionListVisibility = Visibility.Collapsed;
                vtem.FramerateListVisibility = Visibility.Collapsed;
                vtem.QualityListVisibility = Visibility.Collapsed;
                vtem.CompresstionRatioListVisibility = Visibility.Collapsed;
                vtem.BitrateListVisibility = Visibility.Collapsed;
                vtem.GopSizeListVisibility = Visibility.Collapsed;


                vtem.Resolution = "";
                vtem.Framerate = "";
                vtem.Quality = "";
                vtem.CompresstionRatio = "";
                vtem.CodecType = "";
                vtem.BitrateControl = "";
                vtem.Bitrate = "";
                vtem.GopSize = "";
                vtem.DiskBitrate = "";
                vtem.CameraBitrate = "";
                vtem.Profile_Mode = 0;

                setlist.Add(vtem);
            }

            // 카메라에대한 DataSource를 셋팅하여 추가시켜준다.
            foreach (VideoSourceInfo sourceInfo in datas)
            {
                // Only sources whose IsActvation equals 1 replace a placeholder; all others leave
                // their slot deactivated.
                if (sourceInfo.IsActvation == 1)
                {
                    VideoDataSource userConf = new VideoDataSource();

                    // ActiveIndex is the one-based slot position, narrowed to a byte; row pos - 1
                    // is replaced below.
                    byte pos = (byte)sourceInfo.ActiveIndex;

                    userConf.CameraIndex = sourceInfo.ActiveIndex.ToString();
                    userConf.CameraUid = sourceInfo.CameraUid;
                    userConf.CameraName = sourceInfo.CameraName;
                    userConf.IsEnabled = sourceInfo.IsEnabled;
                    userConf.Tag = sourceInfo.Tag;

                    // The raw codec value is cast to the shared enum and turned into display text.
                    userConf.CodecType = GetCodecType((Common.Enums.CodecType)sourceInfo.CodecType);

                    // A bitrate of zero or below is shown as blank.
                    if (sourceInfo.BitrateValue > 0)
                        userConf.Bitrate = sourceInfo.BitrateValue.ToString();
                    else
                        userConf.Bitrate = "";


                    userConf.Profile_Mode = sourceInfo.Profile_mode;

                    userConf.BitrateListDictionary = sourceInfo.BiterateListDictionary;
                    userConf.MaxFramerateListDictionary = sourceInfo.MaxFramerateListDictionary;

                    VNP_CAMERA camera = main.GetCamera(sourceInfo.CameraUid);
                    // The row is shown in black and kept editable only when the status has the
                    // enabled bit and the capability mask includes the filter capability.
                    // Otherwise the row is greyed and disabled, and the source info is also marked
                    // disabled.
                    if (((camera.status & DataMan.Constants.VNP_CAM_STS.VNP_CAM_STS_Enabled) > 0) &&
                        ((camera.unit_cap & (uint)DataMan.Enumerations.VNP_CAMERA_UNIT_CAP.VNP_CAM_CAP_FILTER) > 0))
                    {
                        userConf.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        userConf.Foreground = new SolidColorBrush(Colors.Gray);
                        sourceInfo.IsEnabled = false;
                        userConf.IsEnabled = false;
                    }

                    // datagrid_Resolution
                    if (sourceInfo.ResolutionInfo.Count > 1)
                    {
                        // Each option list is filled only when it has at least one choice after
                        // the element-0 selection. Otherwise the row has no list for that column.
                        object[] data0 = SetResolutionDisplayItem(sourceInfo.ResolutionInfo);

                        // The returned array is unpacked by position: 0 is the choice list, 1 the
                        // selected text and 2 the one-based index.
                        userConf.ResolutionList = data0[0] as List<string>;             //List<string>
                        userConf.ResolutionListItem = (string)data0[1];                 //string
                        userConf.ResolutionListSelectIndex = (int)data0[2];             //int
                    }

                    // datagrid_Quality
                    if (sourceInfo.QualityInfo.Count > 1)
                    {
                        object[] data4 = SetQualityDisplayItem(sourceInfo.QualityInfo);

                        userConf.QualityList = data4[0] as List<string>;                //List<string>
                        userConf.QualityListItem = (string)data4[1];                    //string
                        userConf.QualityListSelectIndex = (int)data4[2];                //int
                    }

                    // datagrid_Framerate
                    if (sourceInfo.FramerateInfo.Count > 1)
                    {
                        object[] data1 = SetFramerateDisplayItem(sourceInfo.FramerateInfo);

                        userConf.FramerateList = data1[0] as List<string>;              //List<string>
                        userConf.FramerateListItem = (string)data1[1];                  //string
                        userConf.FramerateListSelectIndex = (int)data1[2];              //int
                    }

                    // datagrid_Compression Ratio
                    if (sourceInfo.CompInfo.Count > 1)
                    {
                        object[] data5 = SetCompreDisplayItem(sourceInfo.CompInfo);

                        userConf.CompresstionRatioList = data5[0] as List<string>;      //List<string>
                        userConf.CompresstionRatioListItem = (string)data5[1];          //string
                        userConf.CompresstionRatioListSelectIndex = (int)data5[2];      //int
                    }

                    // datagrid_Bitrate Control
                    if (sourceInfo.BitrateInfo.Count > 1)
                    {
                        object[] data2 = SetBitrateDisplayItem(sourceInfo.BitrateInfo);

                        userConf.BitrateControlList = data2[0] as List<string>;         //List<string>
                        userConf.BitrateControlListItem = (string)data2[1];             //string
                        userConf.BiterateControlListSelectIndex = (int)data2[2];        //int
                    }

                    // datagrid_GOP Size
                    if (sourceInfo.GopInfo.Count > 1)
                    {
                        object[] data6 = SetGopSizeDisplayItem(sourceInfo.GopInfo);

                        userConf.GopSizeList = data6[0] as List<string>;                //List<string>
                        userConf.GopSizeListItem = (string)data6[1];                    //string
                        userConf.GopSizeListSelectIndex = (int)data6[2];                //int
                    }

                    // The disk bitrate is looked up only when the camera has a non-zero received
                    // bitrate, because GetCameraBitrate returns an empty string otherwise. The
                    // disk result can also make the row bold.
                    userConf.CameraBitrate = GetCameraBitrate(camera.uid);
                    if (userConf.CameraBitrate != "")
                    {
                        string strRecBit = "";
                        bool bold = false;
                        GetHDDBitrate(camera, ref strRecBit, ref bold);
                        userConf.DiskBitrate = strRecBit;
                        userConf.FontWeightType = bold ? FontWeights.Bold : FontWeights.Normal;
                    }

                    userConf.VideoUid = sourceInfo.VideoInfoUid;

                    // Replacing by removal and insertion at pos - 1 keeps the collection length at
                    // MaxChannel. For this to work, pos must lie between 1 and that count.
                    setlist.RemoveAt(pos - 1);
                    setlist.Insert(pos - 1, userConf);
                }
            }

            return setlist;
        }

        /// <summary>
        /// Finds the disk the camera records to, given as a letter such as "C:", and matches it
        /// against the first two characters of each disk name. On a match, the write bandwidth is
        /// divided by 1024 and written as, for example, "C:(130.0 Mbps)". bold is set when that
        /// value is 125 or more. A zero bandwidth or no match leaves both outputs unchanged.
        /// </summary>
        void GetHDDBitrate(DataMan.Structs.VNP_CAMERA camera, ref string strRecBit, ref bool bold)
        {
            MainSystem main = MainSystem.Instance();

            double write_bandwidth = 0;
            string diskName = GetCurrentDiskName(camera);

            // get disk info
            List<VNP_BASE_UNIT> diskInfoLists = main.DataManObj.GetAllDiskInfos(2);
            foreach (DataMan.Structs.VNP_DISK_INFO diskInfo in diskInfoLists)
            {
                // disk_name is a byte array. It must give at least two characters, because only
                // the first two are compared.
                string targetDisk = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(diskInfo.disk_name);
                targetDisk = targetDisk.Substring(0, 2);

                if (diskName.Length > 0)
                {
                    // Both sides are upper-cased so the comparison ignores letter case.
                    targetDisk = targetDisk.ToUpper();
                    diskName = diskName.ToUpper();
                    if (targetDisk.CompareTo(diskName) == 0)
                    {
                        write_bandwidth = (diskInfo.write_bandwidth / 1024);
                        if (write_bandwidth == 0) break;
                        strRecBit = string.Format("{0}({1:f1} Mbps)", diskName, write_bandwidth);
                        if (write_bandwidth >= 125) bold = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the camera's received bitrate by uid, divides it by 1024*1024 and formats it
        /// with one decimal; for example, 3145728 gives "3.0 Mbps". A missing camera or a zero
        /// value gives an empty string.
        /// </summary>
        string GetCameraBitrate(uint camerauid)
        {
            string strRecBit = "";
            MainSystem main = MainSystem.Instance();
            List<VNP_BASE_UNIT> cameraBitrateList = main.GetAllRecBitrate();
            VNP_BASE_UNIT targetCamera = DataMan.Utility.ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(cameraBitrateList, 
                                                                        obj => obj.uid == camerauid);
            
            double rec_bitrate = 0;
            if (targetCamera != null)
            {
                // The match is cast to VNP_CAMERA_RECV_BITRATE, so the list is expected to hold
                // only that type.
                rec_bitrate = (targetCamera as VNP_CAMERA_RECV_BITRATE).bitrate;
                rec_bitrate /= 1024 * 1024;
            }

            if (rec_bitrate != 0)
            {
                strRecBit = string.Format("{0:f1} Mbps", rec_bitrate);
            }

            return strRecBit;
        }

        /// <summary>
        /// The four MPEG variants all show as MPEG4; codec values not listed here give an empty
        /// string.
        /// </summary>
        private string GetCodecType(Enums.CodecType codecType)
        {
            string Codec = "";
            switch (codecType)
            {
                case Enums.CodecType.MEDIA_CODEC_MJPEG:
                    Codec = "MJPEG";
                    break;
                case Enums.CodecType.MEDIA_CODEC_MPEG:
                case Enums.CodecType.MEDIA_CODEC_MPEG_ASP:
                case Enums.CodecType.MEDIA_CODEC_MPEG_PENTA:
                case Enums.CodecType.MEDIA_CODEC_MPEG_SOLO:
                    Codec = "MPEG4";
                    break;
                case Enums.CodecType.MEDIA_CODEC_H264:
                    Codec = "H.264";
                    break;
            }
            
            return Codec;
        }

        private string GetCurrentDiskName(DataMan.Structs.VNP_CAMERA camera)
        {
            // current_disk is read as a single-bit mask, and log base 2 gives the bit number that
            // is added to 'A'. For example, 4 gives bit 2 and so "C:".
            char diskName = (char)('A' + (int)(Math.Log(camera.current_disk, 2)));
            return string.Format("{0}:", diskName);
        }
    }
}
