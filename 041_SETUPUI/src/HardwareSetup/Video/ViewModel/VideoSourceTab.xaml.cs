/*
 * Shows per-camera video encoder settings in three data grids (live stream 1, live stream 2 and
 * recorded stream) and keeps each value within what the camera allows. The refresh methods rebuild
 * the rows from VideoSystem data through VideoInfoData and carry the previous selection over by
 * camera UID. They run when a grid loads or when SetVideoInfo is called. Selection changes go out
 * through SelectGridData. Callers push edits back through GetSelectDataChange, which snaps each
 * requested value to a permitted entry with the GetValid* helpers and records ChangeType flags on
 * the row. Linked settings cascade there: a new resolution resets the bitrate and caps the frame
 * rate, and a new frame rate can recompute the GOP size. SetChangeDataSource compares the selected
 * tab's grid with freshly loaded data and returns the rows that differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using SETUP_UI;
using CommonClassLibrary;
using System.Collections.ObjectModel;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using DataMan.Utility;
using SETUP_UI.Common.Enums;
using System.Collections;
using DataMan.Structs;
using DataMan.Enumerations;

namespace SETUP_UI.HardwareSetup.Video.ViewModel
{
    public partial class VideoSourceTab : UserControl
    {
        #region Private Member Variable
        /// <summary>
        /// Shared singletons. mainSystem supplies camera records and the _useruid checked before
        /// every refresh. videoSystem holds the raw per-source video info. videoInfoData turns that
        /// info into the VideoDataSource rows the grids bind to.
        /// </summary>
        private MainSystem mainSystem = MainSystem.Instance();
        private VideoSystem videoSystem = VideoSystem.Instance();
        private VideoInfoData videoInfoData = VideoInfoData.Instance();
        /// <summary>
        /// UID buffers used only by ChangeSelectDataClearValue. oldValue receives the first
        /// selected camera UID it ever sees, and every later UID is appended to newValue.
        /// </summary>
        private List<uint> oldValue = new List<uint>();
        private List<uint> newValue = new List<uint>();

        /// <summary>
        /// Each flag is set to true by the matching refresh method once its grid has an
        /// ItemsSource. GetSelectDataChange returns without doing anything for a grid whose flag is
        /// still false, so it never works on a grid that has no rows yet.
        /// </summary>
        private bool IsLiveStreaming1Refreshed = false;
        private bool IsLiveStreaming2Refreshed = false;
        private bool IsRecordStreamingRefreshed = false;
        #endregion

        #region Public Member Variable
        /// <summary>
        /// Sub-tab number: 1 live 1, 2 live 2, 3 recording. It is set when a grid loads and on
        /// every GetSelectDataChange call, including calls that then return early.
        /// </summary>
        public int _currentSubTab = 1;
        #endregion

        #region Event
        // 다른 탭에 선택된 camera 정보를 넘겨주는 event
        public event SelectGridDataEventHandler SelectGridData;

        // 각 데이터 그리드에 UID가 변경됨을 알림
        public event SelectGridChangeDataClearEventHandler SelectGridChangeDataClear;

        /// <summary>
        /// Raised from GetSelectDataChange when a resolution change on a single camera rebuilds
        /// that camera's frame-rate list. It carries the new list and the row's current frame rate.
        /// </summary>
        public event RefreshFramerateListEventHandler RefreshFramerateList;
        #endregion
        #region Property
        /// <summary>
        /// Returns the grid of whichever sub-tab is selected, checked in the order live 1, live 2,
        /// recording. It throws InvalidOperationException when none of the three is selected, so
        /// every member built on it needs a selected sub-tab.
        /// </summary>
        public DataGrid CurrentDataGrid
        {
            get
            {
                if (tabLive1.IsSelected)
                    return dg_liveStreaming1;
                else if (tabLive2.IsSelected)
                    return dg_liveStreaming2;
                else if (tabRecording.IsSelected)
                    return dg_recordStreaming;
                else
                    throw new InvalidOperationException();
            }
        }

        public List<VideoDataSource> AllVideoDataSources
        {
            get
            {
                // A new list is built on each call, so adding to or removing from the result does
                // not change the rows shown in the grid.
                var allVideoDataSources = new List<VideoDataSource>();
                var enumerator = CurrentDataGrid.ItemsSource.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Items that are not VideoDataSource, such as a placeholder row, are skipped
                    // rather than cast.
                    if (enumerator.Current is VideoDataSource)
                        allVideoDataSources.Add(enumerator.Current as VideoDataSource);
                }

                return allVideoDataSources;
            }
        }

        public List<VideoDataSource> CurrentVideoDataSources
        {
            get
            {
                // With nothing selected this returns an empty list, never null, so callers can
                // iterate the result directly.
                if (CurrentDataGrid.SelectedItems.Count > 0)
                {
                    var enumerable = new List<VideoDataSource>();
                    foreach (var item in CurrentDataGrid.SelectedItems)
                    {
                        if (item is VideoDataSource)
                            enumerable.Add(item as VideoDataSource);
                    }

                    return enumerable;
                }
                else
                    return new List<VideoDataSource>();
            }
        }

        public VideoDataSource CurrentVideoDataSource
        {
            get
            {
                // Null when no row is selected or the selected item is not a VideoDataSource.
                return CurrentDataGrid.SelectedItem as VideoDataSource;
            }
        }

        public int CurrentVideoDataSourceListIndex
        {
            get
            {
                VideoDataSource videoDataSource = CurrentVideoDataSource;

                // Maps the display position of the current column to the stored choice for that
                // column, minus one. Position 2 is resolution, 3 quality, 4 frame rate, 5
                // compression ratio, and any other column gives -1. For example, with the quality
                // column current and QualityListSelectIndex 3, the result is 2. cb_Loaded uses the
                // result as a combo box index and treats a negative value as a column without a
                // list.
                switch (CurrentDataGrid.CurrentColumn.DisplayIndex)
                {
                    case 2:
                        return videoDataSource.ResolutionListSelectIndex - 1;
                    case 3:
                        return videoDataSource.QualityListSelectIndex - 1;
                    case 4:
                        return videoDataSource.FramerateListSelectIndex - 1;
                    case 5:
                        return videoDataSource.CompresstionRatioListSelectIndex - 1;
                    default:
                        return -1;
                }
            }
        }
        #endregion

        private void CancelEdit()
        {
            CurrentDataGrid.CancelEdit();
        }

        public VideoSourceTab()
        {
            // Each of the three grids gets the same three handlers. Loaded reloads the grid with
            // its selection cleared, SelectionChanged reports the selected cameras, and
            // CurrentCellChanged starts editing. The record refresh button is wired here as well.
            InitializeComponent();
            this.dg_liveStreaming1.Loaded += new RoutedEventHandler(dg_liveStreaming1_Loaded);
            this.dg_liveStreaming2.Loaded += new RoutedEventHandler(dg_liveStreaming2_Loaded);
            this.dg_recordStreaming.Loaded += new RoutedEventHandler(dg_recordStreaming_Loaded);
            
            dg_liveStreaming1.SelectionChanged += new SelectionChangedEventHandler(dg_liveStreaming1_SelectionChanged);
            dg_liveStreaming2.SelectionChanged += new SelectionChangedEventHandler(dg_liveStreaming2_SelectionChanged);
            dg_recordStreaming.SelectionChanged += new SelectionChangedEventHandler(dg_recordStreaming_SelectionChanged);

            dg_liveStreaming1.CurrentCellChanged += new EventHandler<EventArgs>(dg_liveStreaming1_CurrentCellChanged);
            dg_liveStreaming2.CurrentCellChanged += new EventHandler<EventArgs>(dg_liveStreaming2_CurrentCellChanged);
            dg_recordStreaming.CurrentCellChanged += new EventHandler<EventArgs>(dg_recordStreaming_CurrentCellChanged);
            this.btn_RecordRefresh.Click += new RoutedEventHandler(btn_RecordRefresh_Click);
        }

        // 데이터 그리드 컬럼 값 변경 바로 적용 기능
        void dg_recordStreaming_CurrentCellChanged(object sender, EventArgs e)
        {
            // BeginEdit runs on every move of the current cell, so the newly current cell enters
            // edit mode and shows its editing element without a second click.
            dg_recordStreaming.BeginEdit();
        }

        void dg_liveStreaming2_CurrentCellChanged(object sender, EventArgs e)
        {
            dg_liveStreaming2.BeginEdit();
        }

        void dg_liveStreaming1_CurrentCellChanged(object sender, EventArgs e)
        {
            dg_liveStreaming1.BeginEdit();
        }

        /// <summary>
        /// Applies one value to each listed camera row of sub-tab StreamingNumber (1 live 1, 2 live
        /// 2, 3 recording; any other number returns). DataTypeIndex picks the field: 1 resolution,
        /// 2 frame rate, 3 quality, 4 compression ratio, 5 bitrate control, 6 GOP size, 7 target
        /// bitrate. The value is snapped to what the row allows, and a ChangeType flag is added
        /// only when the stored value differs afterwards. A null ChangeData, or a row whose field
        /// is still null, leaves that field untouched.
        /// </summary>
        public void GetSelectDataChange(int StreamingNumber, uint[] Camerauid, string ChangeData, int DataTypeIndex)
        {
            ObservableCollection<VideoDataSource> effectDataGrid = null;
            _currentSubTab = StreamingNumber;
            switch (StreamingNumber)
            {
                case 1:
                    if (IsLiveStreaming1Refreshed == false)
                        return;
                    else
                        effectDataGrid = dg_liveStreaming1.ItemsSource as ObservableCollection<VideoDataSource>;
                    break;
                case 2:
                    if (IsLiveStreaming2Refreshed == false)
                        return;
                    else
                        effectDataGrid = dg_liveStreaming2.ItemsSource as ObservableCollection<VideoDataSource>;
                    break;
                case 3:
                    if (IsRecordStreamingRefreshed == false)
                        return;
                    else
                        effectDataGrid = dg_recordStreaming.ItemsSource as ObservableCollection<VideoDataSource>;
                    break;
                default:
                    return;
            }
            // Cameras that mainSystem does not know, or that lack the UNIT_VIDEO_STREAM_CONFIG
            // capability, are skipped and the loop moves on to the next UID.
            foreach (uint uid in Camerauid)
            {
                uint uidValue = uid;
                VNP_CAMERA camData = mainSystem.GetCamera(uidValue);
                if (camData != null)
                {
                    if ((camData.unit_cap & VNP_API.VNP_DEVICE_CAPABILITY.UNIT_VIDEO_STREAM_CONFIG) != 0)
                    {
                        // SingleOrDefault expects at most one row per UID and throws if two rows
                        // share one. Rows with UID 0 are never matched. When a capable camera has
                        // no row, the else branch below breaks out of the UID loop, so UIDs after
                        // it in the array are not processed.
                        VideoDataSource videoData = effectDataGrid.Where(i => i.CameraUid > 0 && i.CameraUid.Equals(uidValue)).SingleOrDefault();
                        if (videoData != null)
                        {
                            switch (DataTypeIndex)
                            {
                                case 1: // resolution list
                                    if (videoData.ResolutionListItem != null && ChangeData != null)
                                    {
                                        // The requested resolution is snapped by
                                        // GetValidResolutionItem. Only when it actually changes do
                                        // the dependent settings follow: the bitrate is reset to
                                        // the new resolution's default, the frame rate is capped
                                        // at the new maximum, and the frame-rate list is rebuilt.
                                        string tmpValue = videoData.ResolutionListItem;
                                        videoData.ResolutionListItem = GetValidResolutionItem(videoData, ChangeData);
                                        if (videoData.ResolutionListItem != tmpValue)
                                        {
                                            videoData.ChangeTypes |= ChangeType.CHANGE_RESOLUTION;

                                            // A null or empty bitrate stays as it is, so such rows
                                            // never receive CHANGE_BITRATE from a resolution
                                            // change.
                                            if (videoData.Bitrate != null && videoData.Bitrate != "")
                                            {
                                                videoData.Bitrate = GetValidBitrateByOthresChnaging(videoData);
                                                videoData.ChangeTypes |= ChangeType.CHANGE_BITRATE;
                                            }

                                            // Example: with "30fps" selected and a new resolution
                                            // whose maximum is 15, the frame rate becomes "15fps"
                                            // and CHANGE_FRAME_RATE is set. With a maximum of 30
                                            // or more it stays "30fps" and no flag is added.
                                            string tmpFrameRate = videoData.FramerateListItem;
                                            videoData.FramerateListItem = GetValidFramerateByOthresChnaging(videoData);
                                            if (videoData.FramerateListItem != tmpFrameRate)
                                            {
                                                videoData.ChangeTypes |= ChangeType.CHANGE_FRAME_RATE;
                                            }

                                            if (videoData.MaxFramerateListDictionary != null && videoData.MaxFramerateListDictionary.ContainsKey(videoData.ResolutionListItem))
                                            {
                                                // The row's frame-rate choices follow the new
                                                // resolution's maximum; a maximum of 20 gives "1fps"
                                                // through "20fps".
                                                videoData.FramerateList = SetFramerateDisplay(videoData.MaxFramerateListDictionary[videoData.ResolutionListItem]);

                                                // Only a single-camera edit raises
                                                // RefreshFramerateList. With several UIDs, each
                                                // row's list is still rebuilt but no event is sent.
                                                if (Camerauid.Length == 1)
                                                {
                                                    var arg = new RefreshFramerateListEventArg();
                                                    arg.FramerateList = videoData.FramerateList;
                                                    arg.Framerate = videoData.FramerateListItem;

                                                    RefreshFramerateList(this, arg);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 2: // framerate
                                    if (videoData.FramerateListItem != null && ChangeData != null)
                                    {
                                        string tmpValue = videoData.FramerateListItem;
                                        // GetValidatFramerateitem keeps an exact list entry or
                                        // falls back to the largest entry below the request.
                                        videoData.FramerateListItem = GetValidatFramerateitem(videoData, ChangeData);
                                        if (videoData.FramerateListItem != tmpValue)
                                        {
                                            videoData.ChangeTypes |= ChangeType.CHANGE_FRAME_RATE;
                                            // In smart-stream profile mode the GOP size follows
                                            // the frame rate as half of it rounded up: "25fps"
                                            // gives 12 + 1 = 13, and "30fps" gives 15. Outside
                                            // that mode only "1fps" forces GOP size "1". In both
                                            // cases a null GOP size is left alone.
                                            if ((videoData.Profile_Mode & (uint)VNP_API.VIDEO_PROFILE_MODE.VIDEO_SMART_STREAM) != 0 && videoData.GopSizeListItem != null)
                                            {
                                                videoData.ChangeTypes |= ChangeType.CHANGE_GOPSIZE;
                                                short tmpGopSizeValue = ObjectByteArrayConverter.ToInt16(videoData.FramerateListItem.Split('f')[0]);
                                                int result = (tmpGopSizeValue / 2) + (tmpGopSizeValue % 2);
                                                videoData.GopSizeListItem = result.ToString();
                                            }
                                            else if (videoData.FramerateListItem == "1fps" && videoData.GopSizeListItem != null)
                                            {
                                                videoData.ChangeTypes |= ChangeType.CHANGE_GOPSIZE;
                                                videoData.GopSizeListItem = "1";
                                            }
                                        }
                                    }
                                    break;
                                case 3: // quality
                                    if (videoData.QualityListItem != null && ChangeData != null)
                                    {
                                        string tmpValue = videoData.QualityListItem;
                                        // Quality uses the same snapping rule as frame rate, with
                                        // the number taken from in front of the first '('.
                                        videoData.QualityListItem = GetValidQualityitem(videoData, ChangeData);
                                        if (videoData.QualityListItem != tmpValue)
                                        {
                                            videoData.ChangeTypes |= ChangeType.CHANGE_QUALITY;
                                        }
                                    }
                                    break;
                                case 4: // compression ratio
                                    // The compression ratio is only applied while bitrate control
                                    // is "VBR" or unset. Under "CBR" or any other mode the request
                                    // is ignored.
                                    if (videoData.CompresstionRatioListItem != null && ChangeData != null &&
                                        (((videoData.BitrateControlListItem == "VBR") || (videoData.BitrateControlListItem == null))))
                                    {
                                        string tmpValue = videoData.CompresstionRatioListItem;
                                        videoData.CompresstionRatioListItem = GetValidCompRatioitem(videoData, ChangeData);
                                        if (videoData.CompresstionRatioListItem != tmpValue)
                                        {
                                            videoData.ChangeTypes |= ChangeType.CHANGE_COMPRESSION;
                                        }
                                    }
                                    break;
                                case 5: // bitrate control
                                    if (videoData.BitrateControlListItem != null && ChangeData != null)
                                    {
                                        string tmpValue = videoData.BitrateControlListItem;
                                        // The requested mode must match an entry of
                                        // BitrateControlList exactly. Otherwise
                                        // GetValidBitrateControlltem returns an empty string. On a
                                        // change the bitrate is reset to the current resolution's
                                        // default for the new mode, for example from the VBR
                                        // default to the CBR default.
                                        videoData.BitrateControlListItem = GetValidBitrateControlltem(videoData, ChangeData);

                                        if (videoData.BitrateControlListItem != tmpValue)
                                        {
                                            videoData.ChangeTypes |= ChangeType.CHANGE_BITRATECONTROL;

                                            videoData.Bitrate = GetValidBitrateByOthresChnaging(videoData);
                                            videoData.ChangeTypes |= ChangeType.CHANGE_BITRATE;
                                        }
                                    }
                                    break;
                                case 6: // gop size
                                    if (videoData.GopSizeListItem != null && ChangeData != null)
                                    {
                                        string tmpGopSize = videoData.GopSizeListItem;
                                        // In smart-stream mode the request is replaced by half the
                                        // frame rate rounded up. Otherwise it is snapped to
                                        // GopSizeList like the other list fields.
                                        videoData.GopSizeListItem = GetValidGopSizeltem(videoData, ChangeData);
                                        if (videoData.GopSizeListItem != tmpGopSize)
                                            videoData.ChangeTypes |= ChangeType.CHANGE_GOPSIZE;
                                    }
                                    break;
                                case 7: // target bitrate
                                    if (videoData.Bitrate != null && ChangeData != null)
                                    {
                                        string tmpValue = videoData.Bitrate;
                                        // The request is clamped to the minimum and maximum for
                                        // the current resolution and bitrate control mode. With
                                        // limits 512 and 8192, "10000" becomes "8192" and "4000"
                                        // stays "4000".
                                        videoData.Bitrate = GetValidTargetMaxBitrate(videoData, ChangeData);
                                        if (videoData.Bitrate != tmpValue)
                                        {
                                            videoData.ChangeTypes |= ChangeType.CHANGE_BITRATE;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list entry whose size equals the target. Otherwise it returns the largest
        /// entry below the target, ordered by width and then height. If no entry is below the
        /// target, it returns the smallest entry. Example: target "(1000*600)" with entries
        /// (640*480) and (1280*720) gives the (640*480) label. Target (320*240) has nothing below
        /// it and also gets (640*480), the smallest. An empty target is returned as is.
        /// </summary>
        private string GetValidResolutionItem(VideoDataSource data, string targetResolution)
        {
            if (targetResolution.Length > 0)
            {
                int targetWidth = 0;
                int targetHeight = 0;
                // Both the target and every list entry are parsed by GetResolution, so every label
                // must contain "(width*height)".
                GetResolution(targetResolution, ref targetWidth, ref targetHeight);

                int currentWidth = int.MaxValue;
                int currentHeight = int.MaxValue;

                int tempWidth = 0;
                int tempHeight = 0;

                foreach (string resolution in data.ResolutionList)
                {
                    int width = 0;
                    int height = 0;
                    GetResolution(resolution, ref width, ref height);

                    // if targetValue equal list value, return value
                    if (height == targetHeight && width == targetWidth)
                    {
                        tempHeight = height;
                        tempWidth = width;
                        break;
                    }

                    // find temp minimum value through comparing temp and list
                    if (targetWidth > width || targetWidth == width && targetHeight > height)
                    {
                        if (width > tempWidth || width == tempWidth && height > tempHeight)
                        {
                            tempHeight = height;
                            tempWidth = width;
                        }
                    }

                    // find current minimum value through comparing current and list
                    if (currentWidth > width || ((currentWidth == width) && (currentHeight > height)))
                    {
                        currentHeight = height;
                        currentWidth = width;
                    }
                }

                //temp minimum is not found.
                //current miniimum value set to tempValue.
                int setWidth = 0, setHeight = 0;
                // tempWidth and tempHeight stay 0 when no entry lies below the target, and that is
                // what selects the fallback.
                if (tempHeight > 0 && tempWidth > 0)
                {
                    setWidth = tempWidth;
                    setHeight = tempHeight;
                }
                else
                {
                    // both temp and current minimum are not found.
                    setWidth = currentWidth;
                    setHeight = currentHeight;
                }

                //find final result value
                foreach (string resolution in data.ResolutionList)
                {
                    // The first label containing "setWidth*setHeight" is returned. If none does,
                    // as with an empty ResolutionList where the fallback stays at int.MaxValue,
                    // the method returns the request unchanged.
                    if (resolution.Contains(String.Format("{0}*{1}", setWidth, setHeight)))
                        return resolution;
                }
            }

            return targetResolution;
        }

        /// <summary>
        /// Default bitrate for the row's current resolution from BitrateListDictionary. The VBR
        /// default is used when bitrate control is "VBR" or unset, and the CBR default for "CBR".
        /// Any other mode, or a resolution without an entry, gives an empty string.
        /// </summary>
        private string GetValidBitrateByOthresChnaging(VideoDataSource data)
        {
            string key = data.ResolutionListItem;
            if (key != null && data.BitrateListDictionary.ContainsKey(key))
            {
                if ((data.BitrateControlListItem == "VBR") || (data.BitrateControlListItem == null))
                    return data.BitrateListDictionary[key].m_nDefaultVBRBitrate.ToString();
                else if (data.BitrateControlListItem == "CBR")
                    return data.BitrateListDictionary[key].m_nDefaultCBRBitrate.ToString();
            }

            return "";
        }

        /// <summary>
        /// Caps the current frame rate at the maximum for the row's current resolution. The text
        /// before the first 'f' is read with Convert.ToInt32, so "25fps" gives 25. A resolution
        /// without an entry in MaxFramerateListDictionary gives an empty string.
        /// </summary>
        private string GetValidFramerateByOthresChnaging(VideoDataSource data)
        {
            string key = data.ResolutionListItem;
            if (key != null && data.MaxFramerateListDictionary.ContainsKey(key))
            {
                string[] targetResult = data.FramerateListItem.Split('f');
                string targetRate = targetResult[0];

                int targetRateValue = Convert.ToInt32(targetRate);
                UInt32 tempRateValue = data.MaxFramerateListDictionary[key];
                // Only a frame rate above the maximum is lowered. Equal or smaller values are kept
                // exactly as stored, label included.
                if (tempRateValue < targetRateValue)
                {
                    return string.Format("{0}fps", tempRateValue);
                }
                else // default setting value is same valid value
                {
                    return data.FramerateListItem;
                }
            }
            return "";
        }

        private void GetResolution(string targetResolution, ref int targetWidth, ref int targetHeight)
        {
            // Reads width and height between '(' and ')'. For "(1920*1080)" the width is 1920 and
            // the height 1080, and any text before '(' is ignored. A label without '(' or '*'
            // makes the indexing throw, and non-numeric parts make Convert.ToInt32 throw.
            string[] target = targetResolution.Split('(');
            string[] widthHeightList = target[1].Split('*');
            string width = widthHeightList[0];
            string[] endPtr = widthHeightList[1].Split(')');
            string height = endPtr[0];
            targetWidth = Convert.ToInt32(width);
            targetHeight = Convert.ToInt32(height);
        }

        private string GetValidatFramerateitem(VideoDataSource data, string value)
        {
            // Returns the request when it is a list entry. Otherwise it returns the largest entry
            // whose number, the text before 'f', is strictly below the request. Example: with
            // "5fps", "10fps", "15fps", a request of "12fps" gives "10fps", while "3fps" has
            // nothing below it and returns "0", as does a null list. List order does not matter,
            // because a candidate replaces the result only when its number is bigger.
            string result = "0";
            List<string> itemList = data.FramerateList;
            if (itemList != null)
            {
                foreach (string fr in itemList)
                {
                    if (fr.CompareTo(value) == 0)
                    {
                        result = fr;
                        break;
                    }
                    else
                    {
                        short frMax = ObjectByteArrayConverter.ToInt16(fr.Split('f')[0]);
                        if (frMax > ObjectByteArrayConverter.ToInt16(result.Split('f')[0]))
                        {
                            short src = ObjectByteArrayConverter.ToInt16(value.Split('f')[0]);
                            if (src > ObjectByteArrayConverter.ToInt16(fr.Split('f')[0]))
                                result = fr;
                        }
                    }
                }
            }

            return result;
        }

        private string GetValidQualityitem(VideoDataSource data, string value)
        {
            // Same rule as frame rate applied to QualityList, comparing the number in front of the
            // first '('. Entries numbered 1, 3 and 5 with a request numbered 4 give the entry
            // numbered 3, and a request below every entry returns "0".
            string result = "0";
            List<string> itemList = data.QualityList;
            if (itemList != null)
            {
                foreach (string fr in itemList)
                {
                    if (fr.CompareTo(value) == 0)
                    {
                        result = fr;
                        break;
                    }
                    else
                    {
                        short frMax = ObjectByteArrayConverter.ToInt16(fr.Split('(')[0]);
                        if (frMax > ObjectByteArrayConverter.ToInt16(result.Split('(')[0]))
                        {
                            short src = ObjectByteArrayConverter.ToInt16(value.Split('(')[0]);
                            if (src > ObjectByteArrayConverter.ToInt16(fr.Split('(')[0]))
                                result = fr;
                        }
                    }
                }
            }

            return result;
        }

        private string GetValidCompRatioitem(VideoDataSource data, string value)
        {
            // Same snapping rule applied to CompresstionRatioList, using the number in front of
            // the first '('; a request below every entry or a null list returns "0".
            string result = "0";
            List<string> itemList = data.CompresstionRatioList;
            if (itemList != null)
            {
                foreach (string fr in itemList)
                {
                    if (fr.CompareTo(value) == 0)
                    {
                        result = fr;
                        break;
                    }
                    else
                    {
                        short frMax = ObjectByteArrayConverter.ToInt16(fr.Split('(')[0]);
                        if (frMax > ObjectByteArrayConverter.ToInt16(result.Split('(')[0]))
                        {
                            short src = ObjectByteArrayConverter.ToInt16(value.Split('(')[0]);
                            if (src > ObjectByteArrayConverter.ToInt16(fr.Split('(')[0]))
                                result = fr;
                        }
                    }
                }
            }

            return result;
        }

        private string GetValidGopSizeltem(VideoDataSource data, string value)
        {
            string result = "0";
            List<string> itemList = null;
            // In smart-stream profile mode the requested value is ignored. The GOP size is
            // computed from the current frame rate as half rounded up, so "15fps" gives 7 + 1 = 8,
            // and a null frame rate keeps the current GOP size.
            if ((data.Profile_Mode & (uint)VNP_API.VIDEO_PROFILE_MODE.VIDEO_SMART_STREAM) != 0)
            {
                if (data.FramerateListItem != null)
                {
                    short frMax = ObjectByteArrayConverter.ToInt16(data.FramerateListItem.Split('f')[0]);
                    int rslt = (frMax / 2) + (frMax % 2);
                    return rslt.ToString();
                }
                else
                {
                    return data.GopSizeListItem;
                }
            }
            else
            {
                // Outside smart-stream mode the entries are plain numbers and the frame-rate rule
                // applies. With "10", "30", "60", a request of "45" gives "30", and "5" gives "0".
                itemList = data.GopSizeList;
                if (itemList != null)
                {
                    foreach (string gs in itemList)
                    {
                        if (gs.CompareTo(value) == 0)
                        {
                            result = gs;
                            break;
                        }
                        else
                        {
                            if ((ObjectByteArrayConverter.ToInt16(gs)) > (ObjectByteArrayConverter.ToInt16(result)))
                            {
                                if ((ObjectByteArrayConverter.ToInt16(value)) > (ObjectByteArrayConverter.ToInt16(gs)))
                                    result = gs;
                            }
                        }
                    }
                }
            }

            return result;
        }

        private string GetValidBitrateControlltem(VideoDataSource data, string value)
        {
            // Only an exact entry of BitrateControlList is accepted. Any other value, or a null
            // list, yields an empty string.
            string result = "";
            List<string> itemList = data.BitrateControlList;
            if (itemList != null)
            {
                foreach (string bc in itemList)
                {
                    if (bc.CompareTo(value) == 0)
                    {
                        result = bc;
                        break;
                    }
                }
            }

            return result;
        }

        private string GetValidTargetMaxBitrate(VideoDataSource data, string value)
        {
            // Clamps the requested bitrate into the limits for the row's resolution and bitrate
            // control mode, using VBR limits when the mode is unset. With min 512 and max 8192,
            // "100" becomes "512" and "10000" becomes "8192". Without an entry for the resolution,
            // or under a mode other than VBR or CBR, both limits stay 0, so any positive request
            // becomes "0". The int and uint comparisons are evaluated as long, so a negative
            // request counts as below the minimum.
            int target = ObjectByteArrayConverter.ToInt32(value);
            uint max = 0;
            uint min = 0;

            string key = data.ResolutionListItem;
            if (key != null)
            {
                if (data.BitrateListDictionary.ContainsKey(key))
                {
                    if ((data.BitrateControlListItem == "VBR") || (data.BitrateControlListItem == null))
                    {
                        max = data.BitrateListDictionary[key].m_nMaxVBRBitrate;
                        min = data.BitrateListDictionary[key].m_nMinVBRBitrate;
                    }
                    else if (data.BitrateControlListItem == "CBR")
                    {
                        max = data.BitrateListDictionary[key].m_nMaxCBRBitrate;
                        min = data.BitrateListDictionary[key].m_nMinCBRBitrate;
                    }
                }
            }

            if (target >= min && target <= max)
            {
                return target.ToString();
            }
            else if (target < min)
            {
                return min.ToString();
            }
            else if (target > max)
            {
                return max.ToString();
            }
            else
                return value;
        }

        private bool ValidateResolutionItem(VideoDataSource data, string value)
        {
            // True only when the value exactly matches an entry of ResolutionList. A null list
            // gives false.
            bool result = false;
            List<string> itemList = data.ResolutionList;
            if (itemList != null)
            {
                foreach (string rl in itemList)
                {
                    if (rl.CompareTo(value) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private bool ValidatFramerateitem(VideoDataSource data, string value)
        {
            // True only for an exact entry of FramerateList. Unlike GetValidatFramerateitem, no
            // nearest value is looked for.
            bool result = false;
            List<string> itemList = data.FramerateList;
            if (itemList != null)
            {
                foreach (string fr in itemList)
                {
                    if (fr.CompareTo(value) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private bool ValidateQualityitem(VideoDataSource data, string value)
        {
            // True only for an exact entry of QualityList. A null list gives false.
            bool result = false;
            List<string> itemList = data.QualityList;
            if (itemList != null)
            {
                foreach (string qt in itemList)
                {
                    if (qt.CompareTo(value) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private bool ValidateCompRatioitem(VideoDataSource data, string value)
        {
            // True only for an exact entry of CompresstionRatioList. A null list gives false.
            bool result = false;
            List<string> itemList = data.CompresstionRatioList;
            if (itemList != null)
            {
                foreach (string cr in itemList)
                {
                    if (cr.CompareTo(value) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private bool ValidateBitControltem(VideoDataSource data, string value)
        {
            // True only for an exact entry of BitrateControlList. A null list gives false.
            bool result = false;
            List<string> itemList = data.BitrateControlList;
            if (itemList != null)
            {
                foreach (string bc in itemList)
                {
                    if (bc.CompareTo(value) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private bool ValidateTargetMaxBitrate(VideoDataSource data, string value)
        {
            bool result = false;
            // Uses the same limits as GetValidTargetMaxBitrate but only reports whether the value
            // lies inside them. With no entry for the resolution both limits are 0, so only "0"
            // passes.
            int target = ObjectByteArrayConverter.ToInt32(value);
            uint max = 0;
            uint min = 0;

            string key = data.ResolutionListItem;
            if (key != null)
            {
                if (data.BitrateListDictionary.ContainsKey(key))
                {
                    if ((data.BitrateControlListItem == "VBR") || (data.BitrateControlListItem == null))
                    {
                        max = data.BitrateListDictionary[key].m_nMaxVBRBitrate;
                        min = data.BitrateListDictionary[key].m_nMinVBRBitrate;
                    }
                    else if (data.BitrateControlListItem == "CBR")
                    {
                        max = data.BitrateListDictionary[key].m_nMaxCBRBitrate;
                        min = data.BitrateListDictionary[key].m_nMinCBRBitrate;
                    }
                }
            }

            if (target >= min && target <= max)
            {
                result = true;
            }

            return result;
        }

        private bool ValidateGopSizeltem(VideoDataSource data, string value)
        {
            // True only for an exact entry of GopSizeList. The smart-stream rule used by
            // GetValidGopSizeltem is not applied here.
            bool result = false;
            List<string> itemList = data.GopSizeList;
            if (itemList != null)
            {
                foreach (string gs in itemList)
                {
                    if (gs.CompareTo(value) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        #region SetChangeDataSource
        public object[] SetChangeDataSource()
        {
            // Compares the grid of the selected sub-tab with freshly loaded data for the same
            // source. A grid row is returned when its camera has a nonzero UID and the
            // stream-config capability, and its compression ratio, frame rate, quality or
            // resolution differs from a non-null fresh value. For example, fresh "30fps" against
            // grid "15fps" includes the row. Bitrate, bitrate control and GOP size are not
            // compared.
            List<VideoDataSource> changeDataSrc = new List<VideoDataSource>();
            // The tab number is the 1-based index of tc_StramingSource: index 0 gives 1 (live 1)
            // and index 2 gives 3 (recording).
            int tab = tc_StramingSource.SelectedIndex + 1;
            ObservableCollection<VideoSourceInfo> tmpInfoData = null;
            ObservableCollection<VideoDataSource> effectDataGrid = null;
            switch (tab)
            {
                case 1:
                    tmpInfoData = videoSystem.GetVideoInfoData(VideoSource.Live1);
                    effectDataGrid = dg_liveStreaming1.ItemsSource as ObservableCollection<VideoDataSource>;
                    break;
                case 2:
                    tmpInfoData = videoSystem.GetVideoInfoData(VideoSource.Live2);
                    effectDataGrid = dg_liveStreaming2.ItemsSource as ObservableCollection<VideoDataSource>;
                    break;
                case 3:
                    tmpInfoData = videoSystem.GetVideoInfoData(VideoSource.Recorded);
                    effectDataGrid = dg_recordStreaming.ItemsSource as ObservableCollection<VideoDataSource>;
                    break;
            }

            // The fresh rows come from videoSystem through videoInfoData, so they are separate
            // objects from the ones bound to the grid, and only the grid objects are collected.
            ObservableCollection<VideoDataSource> srcData = videoInfoData.SetVideoSource(tmpInfoData);

            foreach (VideoDataSource srcVideoData in srcData)
            {
                foreach (VideoDataSource videoData in effectDataGrid)
                {
                    if (srcVideoData.CameraUid != 0)
                    {
                        VNP_CAMERA camData = mainSystem.GetCamera(srcVideoData.CameraUid);
                        if (camData != null)
                        {
                            if ((camData.unit_cap & VNP_API.VNP_DEVICE_CAPABILITY.UNIT_VIDEO_STREAM_CONFIG) != 0)
                            {
                                if (srcVideoData.CameraUid == videoData.CameraUid)
                                {
                                    bool isChanged = false;
                                    if (srcVideoData.CompresstionRatioListItem != null && srcVideoData.CompresstionRatioListItem != videoData.CompresstionRatioListItem)
                                        isChanged = true;
                                    if (srcVideoData.FramerateListItem != null && srcVideoData.FramerateListItem != videoData.FramerateListItem)
                                        isChanged = true;
                                    if (srcVideoData.QualityListItem != null && srcVideoData.QualityListItem != videoData.QualityListItem)
                                        isChanged = true;
                                    if (srcVideoData.ResolutionListItem != null && srcVideoData.ResolutionListItem != videoData.ResolutionListItem)
                                        isChanged = true;

                                    if (isChanged)
                                        changeDataSrc.Add(videoData);
                                }
                            }
                        }
                    }
                }
            }

            // The result must be unpacked by position: element 0 is the tab number boxed as int,
            // and element 1 is the List<VideoDataSource> of differing grid rows.
            object[] obj = { tab, changeDataSrc };
            return obj;
        }

        private void DataCompare()
        {

        }

        /// <summary>
        /// An empty selection does nothing. The first UID ever passed in is stored in oldValue.
        /// Each later item is appended to newValue and, when a handler is attached, raises
        /// SelectGridChangeDataClear with IsEqulsData false. Both lists only grow here.
        /// </summary>
        private void ChangeSelectDataClearValue(IList data)
        {
            foreach (VideoDataSource value in data)
            {

                if (oldValue.Count == 0)
                {
                    oldValue.Add(value.CameraUid);
                }
                else
                {
                    newValue.Add(value.CameraUid);
                    if (newValue != oldValue)
                    {
                        if (SelectGridChangeDataClear != null)
                        {
                            var arg = new SelectGridChangeDataClearEventArg();
                            arg.IsEqulsData = false;

                            SelectGridChangeDataClear(this, arg);
                        }
                    }
                }
            }

            
        }
        #endregion

        #region Stream SelectionChanged Event
        private void dg_liveStreaming1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The clear notification runs before SelectGridData, so listeners can reset their
            // state before they receive the new selection with stream number 1.
            var selectedItems = dg_liveStreaming1.SelectedItems;
            ChangeSelectDataClearValue(selectedItems);

            if (SelectGridData != null)
            {
                var arg = new SelectGridDataEventArg();
                arg.StreamNumber = 1;
                arg.SetSelectUId(selectedItems);
                SelectGridData(this, arg);
            }
        }

        private void dg_liveStreaming2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same sequence as live 1, reported with stream number 2.
            var selectedItems = dg_liveStreaming2.SelectedItems;
            ChangeSelectDataClearValue(selectedItems);

            if (SelectGridData != null)
            {
                var arg = new SelectGridDataEventArg();
                arg.StreamNumber = 2;
                arg.SetSelectUId(selectedItems);
                SelectGridData(this, arg);
            }
        }

        private void dg_recordStreaming_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same sequence as live 1, reported with stream number 3.
            var selectedItems = dg_recordStreaming.SelectedItems;
            ChangeSelectDataClearValue(selectedItems);

            if (SelectGridData != null)
            {
                var arg = new SelectGridDataEventArg();
                arg.StreamNumber = 3;
                arg.SetSelectUId(selectedItems);
                SelectGridData(this, arg);
            }
        }
        #endregion

        // 다른 tab이동시 선택 유지 - 선택체크 위한 리스트 설정
        private List<int> SetSelectedItemList(ObservableCollection<VideoDataSource> source, IList selectedItems)
        {
            // Maps each selected row to the index of the row with the same CameraUid in the new
            // collection, using the first match. Selected cameras missing from the new data are
            // dropped. Example: selected UIDs 7 then 3 against new rows with UIDs 3, 5, 7 gives
            // [2, 0]. This must run before ItemsSource is replaced, while the selection still
            // holds the old row objects.
            List<int> slectedIndex = new List<int>();
            if (selectedItems != null)
            {
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    VideoDataSource tmpSelect = (selectedItems[i] as VideoDataSource);
                    if (tmpSelect != null)
                    {
                        for (int j = 0; j < source.Count; j++)
                        {
                            if (source[j].CameraUid == tmpSelect.CameraUid)
                            {
                                slectedIndex.Add(j);
                                break;
                            }
                        }
                    }
                }
            }

            return slectedIndex;
        }


        #region Refresh
        public void liveStreaming1Refresh(bool bInit = false)
        {
            // Without a positive _useruid nothing happens. In that case the grid keeps its old
            // rows and the refreshed flag is not set.
            if (mainSystem._useruid <= 0)
                return;

            ObservableCollection<VideoSourceInfo> tmpInfoData = videoSystem.GetVideoInfoData(VideoSource.Live1);
            ObservableCollection<VideoDataSource> videoDataSrc = videoInfoData.SetVideoSource(tmpInfoData);

            // bInit clears the selection and raises SelectGridChangeDataClear with a null sender
            // and null args, so handlers must accept both. Because the selection is already empty,
            // the index lookup below finds nothing to restore.
            if (bInit)
            {
                this.dg_liveStreaming1.SelectedItems.Clear();

                if (this.SelectGridChangeDataClear != null)
                    this.SelectGridChangeDataClear(null, null);
            }

            var tempIndex = SetSelectedItemList(videoDataSrc, this.dg_liveStreaming1.SelectedItems);

            // The new rows are new objects, so the old selection cannot carry over by itself. The
            // indices captured above re-add the matching new rows.
            this.dg_liveStreaming1.ItemsSource = videoDataSrc;

            if (tempIndex.Count > 0)
            {
                foreach (int index in tempIndex)
                {
                    this.dg_liveStreaming1.SelectedItems.Add(videoDataSrc[index]);
                }
            }

            // The live 1 refresh button stays disabled after any refresh; nothing in this class
            // enables it again.
            this.btn_Live1Refresh.IsEnabled = false;

            IsLiveStreaming1Refreshed = true;
        }

        public void liveStreaming2Refresh(bool bInit = false)
        {
            // Same flow as liveStreaming1Refresh for the Live2 source.
            if (mainSystem._useruid <= 0)
                return;

            ObservableCollection<VideoSourceInfo> tmpInfoData = videoSystem.GetVideoInfoData(VideoSource.Live2);
            ObservableCollection<VideoDataSource> videoDataSrc = videoInfoData.SetVideoSource(tmpInfoData);

            if (bInit)
            {
                this.dg_liveStreaming2.SelectedItems.Clear();

                if (this.SelectGridChangeDataClear != null)
                    this.SelectGridChangeDataClear(null, null);
            }

            var tempIndex = SetSelectedItemList(videoDataSrc, this.dg_liveStreaming2.SelectedItems);

            this.dg_liveStreaming2.ItemsSource = videoDataSrc;

            if (tempIndex.Count > 0)
            {
                foreach (int index in tempIndex)
                {
                    this.dg_liveStreaming2.SelectedItems.Add(videoDataSrc[index]);
                }
            }

            this.btn_Live2Refresh.IsEnabled = false;
            IsLiveStreaming2Refreshed = true;
        }

        public void recordStreamingRefresh(bool bInit = false)
        {
            // Unlike the live refreshes, an initial refresh here also sends the disk info request
            // for the NVR before the video info is read. The refresh button is left enabled
            // afterwards.
            if (mainSystem._useruid <= 0)
                return;
            if (bInit)
            {
                this.dg_recordStreaming.SelectedItems.Clear();

                if (this.SelectGridChangeDataClear != null)
                    this.SelectGridChangeDataClear(null, null);

                mainSystem.DataManObj.RequestDiskInfoList(2, mainSystem.NVR.uid);
            }

            ObservableCollection<VideoSourceInfo> tmpInfoData = videoSystem.GetVideoInfoData(VideoSource.Recorded);
            ObservableCollection<VideoDataSource> videoDataSrc = videoInfoData.SetVideoSource(tmpInfoData);

            var tempIndex = SetSelectedItemList(videoDataSrc, this.dg_recordStreaming.SelectedItems);

            this.dg_recordStreaming.ItemsSource = videoDataSrc;

            if (tempIndex.Count > 0)
            {
                foreach (int index in tempIndex)
                {
                    this.dg_recordStreaming.SelectedItems.Add(videoDataSrc[index]);
                }
            }

            // Enabling the button here undoes the disable done by btn_RecordRefresh_Click, so each
            // record refresh allows one more disk info request.
            this.btn_RecordRefresh.IsEnabled = true;
            IsRecordStreamingRefreshed = true;
        }

        private void dg_liveStreaming1_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again whenever the grid re-enters the visual tree, for example when
            // its tab is shown again. Each time, the selection is cleared and the rows are
            // reloaded.
            _currentSubTab = 1;
            liveStreaming1Refresh(true);
        }

        private void dg_liveStreaming2_Loaded(object sender, RoutedEventArgs e)
        {
            _currentSubTab = 2;
            liveStreaming2Refresh(true);
        }

        private void dg_recordStreaming_Loaded(object sender, RoutedEventArgs e)
        {
            _currentSubTab = 3;
            recordStreamingRefresh(true);
        }
        #endregion

        #region DataGrid Event

        /// <summary>
        /// Writes the combo box's choice straight into the selected row of the grid named by Tag
        /// ("Live", "Live2", "Record"), picking the field by the combo box Name. An unknown Tag or
        /// Name does nothing. This path bypasses the GetValid* snapping and sets no ChangeType
        /// flags.
        /// </summary>
        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VideoDataSource videoData = null;
            ComboBox cb = sender as ComboBox;
            if (cb == null)
                return;

            switch (cb.Tag as string)
            {
                case "Live":
                    videoData = dg_liveStreaming1.SelectedItem as VideoDataSource;
                    break;
                case "Live2":
                    videoData = dg_liveStreaming2.SelectedItem as VideoDataSource;
                    break;
                case "Record":
                    videoData = dg_recordStreaming.SelectedItem as VideoDataSource;
                    break;
                default:
                    return;
            }

            // Only the four names below are handled, including "cdComp" spelled exactly as it
            // stands. Other combo boxes return without writing anything.
            switch (cb.Name)
            {
                case "cbResolution":
                    videoData.ResolutionListItem = cb.SelectedItem as string;
                    break;
                case "cbQuality":
                    videoData.QualityListItem = cb.SelectedItem as string;
                    break;
                case "cbFrame":
                    videoData.FramerateListItem = cb.SelectedItem as string;
                    break;
                case "cdComp":
                    videoData.CompresstionRatioListItem = cb.SelectedItem as string;
                    break;
                default:
                    return;
            }
        }

        private void cb_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A negative index means the current column has no list, so editing is cancelled
                // at once.
                int cbIndex = CurrentVideoDataSourceListIndex;
                if (cbIndex < 0)
                {
                    CurrentDataGrid.CancelEdit();
                    return;
                }

                // Any failure in this block, such as no selected row or a camera unknown to
                // mainSystem, lands in the catch and cancels the edit.
                uint uid = (CurrentDataGrid.SelectedItem as VideoDataSource).CameraUid;
                VNP_CAMERA data = mainSystem.GetCamera(uid);
                if ((data.unit_cap & VNP_API.VNP_DEVICE_CAPABILITY.UNIT_VIDEO_STREAM_CONFIG) != 0)
                {
                    ComboBox rbCombo = sender as ComboBox;
                    if (rbCombo.IsEnabled == false)
                    {
                        CurrentDataGrid.CancelEdit();
                        return;
                    }

                    // For a capable camera with an enabled combo box, the stored choice is
                    // preselected and the drop-down opens immediately, so one click on a cell goes
                    // straight to picking a value.
                    rbCombo.SelectedIndex = cbIndex;
                    rbCombo.IsDropDownOpen = true;
                }
                else
                {
                    CurrentDataGrid.CancelEdit();
                    return;
                }
            }
            catch
            {
                CurrentDataGrid.CancelEdit();
            }
        }

        private void cb_DropDownClosed(object sender, EventArgs e)
        {
            // Leaves edit mode after every pick. The chosen value has already been written to the
            // row by cb_SelectionChanged.
            CurrentDataGrid.CancelEdit();
        }
        #endregion

        public void SetVideoInfo(int currentIndex)
        {
            // Reloads one sub-tab (1 live 1, 2 live 2, 3 recording) without clearing its
            // selection, which is restored by camera UID. Any other number does nothing.
            switch (currentIndex)
            {
                case 1:
                    liveStreaming1Refresh(false);
                    break;
                case 2:
                    liveStreaming2Refresh(false);
                    break;
                case 3:
                    recordStreamingRefresh(false);
                    break;
                default:
                    return;
            }
        }

        private void btn_RecordRefresh_Click(object sender, RoutedEventArgs e)
        {
            //update disk info
            mainSystem.DataManObj.RequestDiskInfoList(2, mainSystem.NVR.uid);
            this.btn_RecordRefresh.IsEnabled = false;
        }
        /// <summary>
        /// Builds the frame-rate choices "1fps" up to max. A max of 15 gives 15 entries, the
        /// default of 30 gives 30, and 0 gives an empty list.
        /// </summary>
        private List<string> SetFramerateDisplay(uint max = 30)
        {
            List<string> framerateList = new List<string>();
            for (int i = 1; i <= max; i++)
            {
                framerateList.Add(i.ToString() + "fps");
            }

            return framerateList;
        }
    }
}
