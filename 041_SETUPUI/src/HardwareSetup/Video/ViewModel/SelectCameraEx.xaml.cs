/*
 * Edits the video stream settings of one or more selected cameras and applies them: resolution,
 * frame rate, quality, compression, bitrate control, GOP size and bitrate. SetSelectCameraInfo
 * fills the combo boxes from VideoSourceTab.CurrentVideoDataSources. It uses a camera's own option
 * lists when one camera id is passed, and generic full lists when several are. Each user edit is
 * raised through SelectGridChangeData with a numeric field code so a listener can record it. On
 * Apply, SetVideoData walks VideoSourceTab.AllVideoDataSources, turns each row's ChangeTypes flags
 * into a VNP_VIDEO_SETTING clamped to the codec limits from MainSystem, and sends it through
 * VideoSystem. The IsDrop flag and the drop-down handlers keep selection changes made by code from
 * being reported as edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DataMan;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.Common.Enums;
using LangLib_SL;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;

namespace SETUP_UI.HardwareSetup.Video.ViewModel
{
    public partial class SelectCameraEx : UserControl
    {
        #region Delegate definitions

        /// <summary>
        /// Raised once per reported edit. ChnageCameraDataNumber names the field: 1 resolution, 2
        /// frame rate, 3 quality, 4 compression, 5 bitrate control, 6 GOP size, 7 bitrate.
        /// ChangeCameraDataInfo carries the chosen text.
        /// </summary>
        public event SelectGridChangeDataEventHandler SelectGridChangeData;

        #endregion

        #region Properties

        /// <summary>
        /// Supplies CurrentVideoDataSources, the rows being edited, whose first entry the handlers
        /// treat as representative. It also supplies AllVideoDataSources, the rows SetVideoData
        /// applies. Handlers dereference it without a null check, so it must be assigned before
        /// SetSelectCameraInfo is called or any input arrives.
        /// </summary>
        public VideoSourceTab VideoSourceTab { get; set; }

        /// <summary>
        /// Singletons: mainSystem answers camera and video info lookups, and videoSystem receives
        /// the finished settings in SetVideoData.
        /// </summary>
        MainSystem mainSystem = MainSystem.Instance();
        VideoSystem videoSystem = VideoSystem.Instance();
        /// <summary>
        /// Stream number stored by SetSelectCameraInfo. SetVideoData casts it to VideoSource both
        /// when reading current values and when sending the new ones.
        /// </summary>
        int currentVideoSource;
        /// <summary>
        /// Mask filled by SetDisableVideoPropertiesFlag. Bit 16 keeps the bitrate box locked, 32
        /// the bitrate control combo and 64 the GOP combo. It is zero when every camera found has
        /// the needed capability.
        /// </summary>
        uint disableVideoProperties; // refer to ProfileMode

        bool isApplyButton = false;
        /// <summary>
        /// Gate for the six SelectionChanged handlers, which return at once while it is false. It
        /// is held false while code clears, restores or fills a selection, so those changes are not
        /// reported as user edits.
        /// </summary>
        bool IsDrop = false;
        /// <summary>
        /// Text of the selection saved when any of the six drop-downs opens, shared by all of them,
        /// so DropDownClosed can put it back when nothing was chosen.
        /// </summary>
        string selectedItem = "";

        #endregion

        #region public methods

        /// <summary>
        /// Hooks the open and close handlers to all six combos so each list opens with a cleared
        /// selection. Each field gets a SelectionChanged handler for picks from the open list and a
        /// KeyUp handler for keyboard changes. The closing InitializeControl leaves every input
        /// empty and disabled until SetSelectCameraInfo fills it.
        /// </summary>
        public SelectCameraEx()
        {
            InitializeComponent();

            cb_Resolution.DropDownOpened += DropDownOpened;
            cb_Resolution.DropDownClosed += DropDownClosed;
            cb_Framerate.DropDownOpened += DropDownOpened;
            cb_Framerate.DropDownClosed += DropDownClosed;
            cb_Quality.DropDownOpened += DropDownOpened;
            cb_Quality.DropDownClosed += DropDownClosed;
            cb_Compression.DropDownOpened += DropDownOpened;
            cb_Compression.DropDownClosed += DropDownClosed;
            cb_BitControl.DropDownOpened += DropDownOpened;
            cb_BitControl.DropDownClosed += DropDownClosed;
            cb_GopSize.DropDownOpened += DropDownOpened;
            cb_GopSize.DropDownClosed += DropDownClosed;

            this.Loaded += new RoutedEventHandler(SelectCameraEx_Loaded);
            this.btn_Apply.Click += btn_Apply_Click;
            cb_Resolution.SelectionChanged += Resolution_SelectionChanged;
            cb_Resolution.KeyUp += Resolution_KeyUp;
            cb_Framerate.SelectionChanged += Framerate_SelectionChanged;
            cb_Framerate.KeyUp += Framerate_KeyUp;
            cb_Quality.SelectionChanged += Quality_SelectionChanged;
            cb_Quality.KeyUp += Quality_KeyUp;
            cb_Compression.SelectionChanged += CompRatio_SelectionChanged;
            cb_Compression.KeyUp += CompRatio_KeyUp;
            cb_BitControl.SelectionChanged += BitControl_SelectionChanged;
            cb_BitControl.KeyUp += BitControl_KeyUp;
            cb_GopSize.SelectionChanged += GopSize_SelectionChanged;
            cb_GopSize.KeyUp += GopSize_KeyUp;
            te_Bitrate.TextChanged += te_Bitrate_TextChanged;
            te_Bitrate.KeyUp += te_Bitrate_KeyUp;

            InitializeControl();
        }


        /// <summary>
        /// Closing without a choice leaves the -1 selection set in DropDownOpened, so the saved
        /// text is selected again. IsDrop is false around that assignment so the restore raises no
        /// edit event.
        /// </summary>
        private void DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            IsDrop = false;
            if (cb.SelectedItem == null)
            {
                cb.SelectedItem = selectedItem;
            }
            IsDrop = true;
        }


        /// <summary>
        /// Saves the current text, then clears the selection to index -1 with IsDrop off. WPF
        /// raises SelectionChanged only when the selection really changes, so clearing first means
        /// picking the same value again still reaches the field handler.
        /// </summary>
        private void DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            selectedItem = (string)cb.SelectedItem;
            IsDrop = false;
            cb.SelectedIndex = -1;
            IsDrop = true;
        }

        #region comboBox events
        /// <summary>
        /// Reports a resolution picked from the open list as code 1, then refreshes the bitrate box
        /// with the default and range for that resolution. Nothing is refreshed when the first row
        /// has no control mode and is not MJPEG, or when its BitrateListDictionary has no entry for
        /// the label.
        /// </summary>
        void Resolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDrop == false)
                return;
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            // IsDropDownOpen limits the event to picks made in the open list; keyboard changes
            // arrive through Resolution_KeyUp instead.
            if (SelectGridChangeData != null && cb.IsDropDownOpen == true)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 1;
                SelectGridChangeData(this, sg);
                // The first current row is read only after the event has run, so any change the
                // listener makes to it is seen by the lookup below.
                List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
                if (videoSources == null || videoSources.Count == 0)
                    return;

                VideoDataSource vd = videoSources[0];
                if (vd == null)
                    return;
                if (selecteditem != null && sg.ChangeCameraDataInfo != null)
                {
                    if (vd.BitrateControlListItem != null || vd.CodecType == "MJPEG")
                    {
                        if (vd.BitrateListDictionary.ContainsKey(sg.ChangeCameraDataInfo))
                        {
                            // A null control mode, reachable only for MJPEG through the test
                            // above, uses the VBR figures like "VBR". For example, min 512 and max
                            // 4096 display as "(512 ~ 4096Kbps)".
                            if (vd.BitrateControlListItem == null ||
                                vd.BitrateControlListItem.Equals("VBR"))
                            {
                                te_Bitrate.Text = vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nDefaultVBRBitrate.ToString();
                                tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMinVBRBitrate, vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMaxVBRBitrate);
                            }
                            else if (vd.BitrateControlListItem.Equals("CBR"))
                            {
                                te_Bitrate.Text = vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nDefaultCBRBitrate.ToString();
                                tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMinCBRBitrate, vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMaxCBRBitrate);
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Keyboard path of Resolution_SelectionChanged with the same code-1 event and bitrate
        /// refresh. It skips the IsDrop and open-list checks, so it runs on every key release even
        /// when the selection did not change.
        /// </summary>
        void Resolution_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 1;
                SelectGridChangeData(this, sg);
                List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
                if (videoSources == null || videoSources.Count == 0)
                    return;

                VideoDataSource vd = videoSources[0];
                if (vd == null)
                    return;
                if (selecteditem != null && sg.ChangeCameraDataInfo != null)
                {
                    if (vd.BitrateControlListItem != null || vd.CodecType == "MJPEG")
                    {
                        if (vd.BitrateListDictionary.ContainsKey(sg.ChangeCameraDataInfo))
                        {
                            if (vd.BitrateControlListItem == null ||
                                vd.BitrateControlListItem.Equals("VBR"))
                            {
                                te_Bitrate.Text = vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nDefaultVBRBitrate.ToString();
                                tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMinVBRBitrate, vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMaxVBRBitrate);
                            }
                            else if (vd.BitrateControlListItem.Equals("CBR"))
                            {
                                te_Bitrate.Text = vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nDefaultCBRBitrate.ToString();
                                tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMinCBRBitrate, vd.BitrateListDictionary[sg.ChangeCameraDataInfo].m_nMaxCBRBitrate);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Reports a frame rate picked from the open list as code 2, then lets SetGopComboBox bring
        /// the GOP box in line with the new rate.
        /// </summary>
        void Framerate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDrop == false)
                return;
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null && cb.IsDropDownOpen == true)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 2;
                SelectGridChangeData(this, sg);

                SetGopComboBox(selecteditem);
            }
        }

        /// <summary>
        /// Keyboard path for frame rate; unlike the mouse path it adjusts the GOP box before
        /// raising the code-2 event.
        /// </summary>
        void Framerate_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            SetGopComboBox(selecteditem);
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 2;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Keeps the GOP combo consistent with a frame rate label such as "25fps". The adjustments
        /// apply only to H.264 rows that have a GOP list and a camera id above zero, while MJPEG
        /// rows just lock the box. Returns with nothing changed when there are no current rows or
        /// the label is null.
        /// </summary>
        private void SetGopComboBox(string framerate)
        {
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            if (videoSources == null || videoSources.Count == 0)
                return;

            if (framerate == null)
                return;
            VideoDataSource vd = videoSources[0];
            if (vd != null && vd.CameraUid > 0)
            {
                if (vd.CodecType == "H.264" && vd.GopSizeList != null)
                {
                    // With bit 4 of Profile_Mode set, the GOP list shrinks to a single value: half
                    // the frame rate, rounded up.
                    if ((vd.Profile_Mode & 4) != 0)
                    {
                        // Drops the three-character "fps" suffix. "25fps" gives 25, then 12 + 1 =
                        // 13; "30fps" gives 15, and "1fps" gives 0 + 1 = 1.
                        int framesize = System.Convert.ToInt32(framerate.Substring(0, framerate.Length - 3));
                        int gopsize = (framesize / 2) + (framesize % 2);
                        List<string> tmpGopSizeList = new List<string>();
                        tmpGopSizeList.Add(gopsize.ToString());

                        cb_GopSize.ItemsSource = tmpGopSizeList;
                        cb_GopSize.SelectedIndex = FindSelectedIndex((List<string>)cb_GopSize.ItemsSource, gopsize.ToString());
                        cb_GopSize.SelectedItem = gopsize.ToString();

                        // At 1fps the single value is 1, so the box stays visible but locked.
                        if (framerate == "1fps")
                            cb_GopSize.IsEnabled = false;
                        else
                            cb_GopSize.IsEnabled = true;
                    }
                    else if (framerate == "1fps")
                    {
                        // Without that profile bit, 1fps forces GOP "1". The code-6 event is
                        // raised only when the box held another value, so the listener records the
                        // forced value once.
                        string selectedgopsize = cb_GopSize.SelectedItem as string;
                        if (selectedgopsize != "1")
                        {
                            cb_GopSize.SelectedItem = "1";
                            SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                            sg.ChangeCameraDataInfo = "1";
                            sg.ChnageCameraDataNumber = 6;
                            SelectGridChangeData(this, sg);
                        }
                        cb_GopSize.IsEnabled = false;
                    }
                    else
                        cb_GopSize.IsEnabled = true;
                }
                else if (vd.CodecType == "MJPEG")
                    cb_GopSize.IsEnabled = false;
            }

            // The capability mask overrides every enable decision made above for the GOP box.
            if ((disableVideoProperties & 64) == 64)
                cb_GopSize.IsEnabled = false;
        }

        /// <summary>
        /// Reports a quality picked from the open list as code 3; the text is a plain number such
        /// as "7".
        /// </summary>
        void Quality_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDrop == false)
                return;
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null && cb.IsDropDownOpen == true)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 3;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Keyboard path for quality. It raises code 3 on every key release, without the IsDrop or
        /// open-list checks.
        /// </summary>
        void Quality_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 3;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Reports a compression picked from the open list as code 4. The text may carry a suffix
        /// such as "1(Best)", which SetVideoData strips before use.
        /// </summary>
        void CompRatio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDrop == false)
                return;
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null && cb.IsDropDownOpen == true)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 4;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Keyboard path for compression, raising code 4 on every key release.
        /// </summary>
        void CompRatio_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 4;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Switches the bitrate display between the two control modes and reports the choice as
        /// code 5. The display uses the first row's current resolution label as the dictionary key.
        /// The display update runs on every accepted selection change, but the event fires only
        /// while the list is open.
        /// </summary>
        void BitControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDrop == false)
                return;
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            if (videoSources == null || videoSources.Count == 0)
                return;

            VideoDataSource vd = videoSources[0];
            if (vd == null)
                return;

            //BitControl type 에 따라 Compression 활성/비활성화 시킨다
            if (selecteditem != null && vd.BitrateControlListItem != null
                && vd.ResolutionListItem != null && vd.BitrateListDictionary.ContainsKey(vd.ResolutionListItem))
            {
                // "CBR" shows a target bitrate with the CBR range and locks compression. Any other
                // choice shows a maximum bitrate with the VBR range and unlocks compression, in
                // line with SetItemActivation clearing compression for CBR rows.
                if (selecteditem == "CBR")
                {
                    te_Bitrate.Text = vd.BitrateListDictionary[vd.ResolutionListItem].m_nDefaultCBRBitrate.ToString();
                    tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Target Bitrate");
                    tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[vd.ResolutionListItem].m_nMinCBRBitrate, vd.BitrateListDictionary[vd.ResolutionListItem].m_nMaxCBRBitrate);
                    cb_Compression.IsEnabled = false;
                }
                else
                {
                    te_Bitrate.Text = vd.BitrateListDictionary[vd.ResolutionListItem].m_nDefaultVBRBitrate.ToString();
                    tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Maximum Bitrate");
                    tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[vd.ResolutionListItem].m_nMinVBRBitrate, vd.BitrateListDictionary[vd.ResolutionListItem].m_nMaxVBRBitrate);
                    cb_Compression.IsEnabled = true;
                }
            }

            if (SelectGridChangeData != null && cb.IsDropDownOpen == true)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 5;
                SelectGridChangeData(this, sg);
            }

        }

        /// <summary>
        /// Keyboard path for the control mode: same display switch and code-5 event, without the
        /// IsDrop or open-list checks.
        /// </summary>
        void BitControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            if (videoSources == null || videoSources.Count == 0)
                return;

            VideoDataSource vd = videoSources[0];
            if (vd == null)
                return;

            //BitControl type 에 따라 Compression 활성/비활성화 시킨다
            if (selecteditem != null && vd.BitrateControlListItem != null
                && vd.ResolutionListItem != null && vd.BitrateListDictionary.ContainsKey(vd.ResolutionListItem))
            {
                if (selecteditem == "CBR")
                {
                    te_Bitrate.Text = vd.BitrateListDictionary[vd.ResolutionListItem].m_nDefaultCBRBitrate.ToString();
                    tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Target Bitrate");
                    tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[vd.ResolutionListItem].m_nMinCBRBitrate, vd.BitrateListDictionary[vd.ResolutionListItem].m_nMaxCBRBitrate);
                    cb_Compression.IsEnabled = false;
                }
                else
                {
                    te_Bitrate.Text = vd.BitrateListDictionary[vd.ResolutionListItem].m_nDefaultVBRBitrate.ToString();
                    tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Maximum Bitrate");
                    tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", vd.BitrateListDictionary[vd.ResolutionListItem].m_nMinVBRBitrate, vd.BitrateListDictionary[vd.ResolutionListItem].m_nMaxVBRBitrate);
                    cb_Compression.IsEnabled = true;
                }
            }

            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 5;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Reports a GOP size picked from the open list as code 6.
        /// </summary>
        void GopSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDrop == false)
                return;
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null && cb.IsDropDownOpen == true)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 6;
                SelectGridChangeData(this, sg);
            }
        }

        /// <summary>
        /// Keyboard path for GOP size, raising code 6 on every key release.
        /// </summary>
        void GopSize_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string selecteditem = (string)cb.SelectedItem;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
                sg.ChangeCameraDataInfo = selecteditem;
                sg.ChnageCameraDataNumber = 6;
                SelectGridChangeData(this, sg);
            }
        }
        #endregion

        /// <summary>
        /// Intentionally empty: bitrate edits are reported from te_Bitrate_KeyUp, so text written
        /// by code, such as defaults, raises no event.
        /// </summary>
        void te_Bitrate_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reports the whole bitrate text as code 7 after each key release, without range checks.
        /// The limits are applied on Apply by GetBitrate. Returns without an event when the row
        /// list is null or its first row is null.
        /// </summary>
        void te_Bitrate_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            if (videoSources == null)
                return;
            VideoDataSource vd = videoSources[0];
            if (vd == null)
                return;

            TextBox tb = (TextBox)sender;
            SelectGridChangeDataEventArg sg = new SelectGridChangeDataEventArg();
            sg.ChangeCameraDataInfo = te_Bitrate.Text;
            sg.ChnageCameraDataNumber = 7;
            SelectGridChangeData(this, sg);
        }

        /// <summary>
        /// Public reset that empties and locks every input through InitializeControl.
        /// </summary>
        public void SelectChangeClearItem()
        {
            InitializeControl();
        }

        /// <summary>
        /// Builds a one-row collection holding a placeholder row with index "*" and name "Selected
        /// Camera". The row carries the generic resolution list, quality "1" to "20", frame rate
        /// "1fps" to "30fps" and the compression list, all marked visible.
        /// </summary>
        private ObservableCollection<VideoDataSource> SetVideoSource()
        {
            ObservableCollection<VideoDataSource> DataSource = new ObservableCollection<VideoDataSource>();
            VideoDataSource vd = new VideoDataSource();

            vd.CameraIndex = "*";
            vd.CameraName = "Selected Camera";
            vd.ResolutionList = SetResolutionDisplay();
            vd.QualityList = SetQualityDisplay(20);
            vd.FramerateList = SetFramerateDisplay(30);
            vd.CompresstionRatioList = SetCompreDisplay();
            vd.ResolutionListVisibility = System.Windows.Visibility.Visible;
            vd.QualityListVisibility = Visibility.Visible;
            vd.FramerateListVisibility = Visibility.Visible;
            vd.CompresstionRatioListVisibility = Visibility.Visible;
            DataSource.Add(vd);

            return DataSource;
        }

        /// <summary>
        /// Fixed labels in the form NAME(W*H), ascending by width then height. GetResolution parses
        /// this form. With several cameras, FindSelectedIndex matches the row's label against these
        /// exact strings.
        /// </summary>
        private List<string> SetResolutionDisplay()
        {
            List<string> resolutiondata = new List<string>()
            {
                "QQVGA(160*120)",
                "QVGA(320*180)",
                "QVGA(320*240)",
                "CIF(352*240)",
                "CIF(352*288)",
                "VGA(640*360)",                
                "VGA(640*480)",                
                "4CIF(704*480)",
                "4CIF(704*576)",
                "D1(720*480)",
                "D1(720*576)",

                "SVGA(800*450)",
                "SVGA(800*600)",
                "XGA(1024*768)",                
                "D4(1280*720)",
                "SXGA(1280*960)",                
                "SXGA(1280*1024)",                
                "UXGA(1600*1200)",
                "D3(1920*1080)",
                "QXGA(2048*1536)",              
            };

            return resolutiondata;
        }

        /// <summary>
        /// Returns the strings "1" to max; a max of 0 gives an empty list.
        /// </summary>
        private List<string> SetQualityDisplay(uint max = 20)
        {
            List<string> qualitydata = new List<string>();
            for (int i = 1; i <= max; i++)
            {
                qualitydata.Add(i.ToString());
            }
            return qualitydata;
        }

        /// <summary>
        /// Returns "1fps" up to max followed by "fps". SetGopComboBox and SetVideoData strip that
        /// suffix to get back the number.
        /// </summary>
        private List<string> SetFramerateDisplay(uint max = 30)
        {
            List<string> frameratedata = new List<string>();
            for (int i = 1; i <= max; i++)
            {
                frameratedata.Add(i.ToString() + "fps");
            }
            return frameratedata;
        }

        /// <summary>
        /// Twenty labels: "1(Best)", then "2" to "19", then "20(Worst)". SetVideoData reads only
        /// the number before "(", so the suffixes do not change the value sent.
        /// </summary>
        private List<string> SetCompreDisplay()
        {
            List<string> comprationdata = new List<string>();
            string strdata = "";
            for (int i = 1; i <= 20; i++)
            {
                if (i <= 1)
                {
                    strdata = String.Format("{0}(Best)", i);
                }
                else if (i >= 20)
                {
                    strdata = String.Format("{0}(Worst)", i);
                }
                else
                {
                    strdata = i.ToString();
                }
                comprationdata.Add(strdata);         // 경신할 때마다 리스트 추가
            }
            return comprationdata;
        }

        /// <summary>
        /// The two control mode labels; SetVideoData maps "VBR" to 1 and "CBR" to 2 when building
        /// the setting.
        /// </summary>
        private List<string> SetBitControlDisplay()
        {
            List<string> bitcontroldata = new List<string>()
            {
                "VBR",
                "CBR"               
            };
            return bitcontroldata;
        }

        /// <summary>
        /// GOP labels "1" to "240", the same range SetVideoSource rebuilds when a stored index
        /// falls outside a camera's own list.
        /// </summary>
        private List<string> SetGOPDisplay()
        {
            List<string> gopdata = new List<string>();
            for (int i = 1; i <= 240; i++)
            {
                gopdata.Add(i.ToString());
            }
            return gopdata;
        }

        void SelectCameraEx_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Entry point for showing a selection. It stores the stream number that SetVideoData later
        /// uses, then fills the inputs for the given camera ids. A null or empty id array leaves
        /// the inputs as they were.
        /// </summary>
        public void SetSelectCameraInfo(int StreamingNumber, uint[] Camerauid)
        {
            currentVideoSource = StreamingNumber;
            SetVideoSource(StreamingNumber, Camerauid);
        }

        /// <summary>
        /// Maps a codec enum to the text the rest of the code compares against. The four MPEG
        /// variants all give "MPEG4", and any value not listed gives an empty string.
        /// </summary>
        private string GetCodecType(CodecType codecType)
        {
            string selectitem = "";
            switch (codecType)
            {
                case CodecType.MEDIA_CODEC_MJPEG:
                    selectitem = "MJPEG";
                    break;
                case CodecType.MEDIA_CODEC_MPEG:
                case CodecType.MEDIA_CODEC_MPEG_ASP:
                case CodecType.MEDIA_CODEC_MPEG_PENTA:
                case CodecType.MEDIA_CODEC_MPEG_SOLO:
                    selectitem = "MPEG4";
                    break;
                case CodecType.MEDIA_CODEC_H264:
                    selectitem = "H.264";
                    break;
            }
            return selectitem;
        }

        /// <summary>
        /// Linear search with ordinal string equality that returns the first matching index. It
        /// returns -1 for a null list or no match, and -1 as SelectedIndex leaves a WPF combo with
        /// nothing selected.
        /// </summary>
        private int FindSelectedIndex(List<String> itemList, String SelectedItem)
        {
            int retIndex = -1;
            if (itemList == null)
                return -1;

            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] == SelectedItem)
                {
                    retIndex = i;
                    break;
                }
            }

            return retIndex;
        }

        /// <summary>
        /// Returns the form to its blank state by clearing the name, codec and bitrate text,
        /// detaching every combo's items and locking all inputs. SetVideoSource calls it first so
        /// nothing from a previous selection survives.
        /// </summary>
        private void InitializeControl()
        {
            tb_CameraName.Text = "";
            tb_CodecType.Text = "";
            te_Bitrate.Text = "";

            // Source 제거
            cb_Resolution.ItemsSource = null;
            cb_Framerate.ItemsSource = null;
            cb_Quality.ItemsSource = null;
            cb_Compression.ItemsSource = null;
            cb_BitControl.ItemsSource = null;
            cb_GopSize.ItemsSource = null;

            // Enable 정보
            cb_Resolution.IsEnabled = false;
            cb_Framerate.IsEnabled = false;
            cb_Quality.IsEnabled = false;
            cb_Compression.IsEnabled = false;
            cb_BitControl.IsEnabled = false;
            cb_GopSize.IsEnabled = false;
            te_Bitrate.IsEnabled = false;
        }

        /// <summary>
        /// Fills every input for the selected cameras. SetItemActivation supplies enable flags, so
        /// a field is editable only if all valid rows support it. GetFirstVideoSource supplies the
        /// representative row whose values are shown. With several ids, generic lists are shown and
        /// the row's value is found by text; with one id, the camera's own lists and stored
        /// one-based indexes are used. IsDrop is held false throughout so the SelectionChanged
        /// handlers stay silent.
        /// </summary>
        private void SetVideoSource(int StreamingNumber, uint[] cameraUid)
        {
            if (cameraUid != null && cameraUid.Length > 0)
            {
                List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
                if (videoSources == null)
                {
                    return;
                }

                // Each flag starts true and is cleared by SetItemActivation when any valid row
                // lacks that option.
                bool bResolutionActivation = true;

                bool bFramerateActivation = true;
                bool bQualityActivation = true;
                bool bCompRatioActivation = true;
                bool bBitControlActivation = true;
                bool bGoPActivation = true;
                int CameraCount = 0;

                InitializeControl();
                // 일부 모델에서 일부 설정(Multi Streaming, Frame Rate, GOP size, Bitrate Control Mode)을 비활성화하여 보여준다.

                SetDisableVideoPropertiesFlag(cameraUid);

                // Also counts the valid rows into CameraCount, which only feeds the name label.
                SetItemActivation(ref bResolutionActivation, ref bFramerateActivation,
                    ref bQualityActivation, ref bCompRatioActivation, ref bBitControlActivation, ref bGoPActivation, ref CameraCount);

                VideoDataSource videoInfo = GetFirstVideoSource();
                IsDrop = false;
                if (videoInfo != null && videoInfo.CameraUid > 0)
                {
                    // cameracnt is the number of ids passed in and decides between generic lists
                    // and the camera's own lists. CameraCount, by contrast, counts valid rows.
                    int cameracnt = cameraUid.Length;

                    if (CameraCount >= 1)
                    {
                        // For example, three valid rows give the name followed by " (Total: 3
                        // items)", with both words passed through translation.
                        tb_CameraName.Text = videoInfo.CameraName + " (" + MultilingualOperation.GetTransText("Total:") + " " + CameraCount + " " + MultilingualOperation.GetTransText("items") + ")";
                    }
                    else
                    {
                        tb_CameraName.Text = videoInfo.CameraName;
                    }
                    tb_CodecType.Text = videoInfo.CodecType;

                    // All combo filling needs the camera record; without it the combos stay blank
                    // and locked from InitializeControl.
                    VNP_CAMERA cam_info = mainSystem.GetCamera(videoInfo.CameraUid);
                    if (cam_info != null)
                    {
                        if (videoInfo.ResolutionList != null)
                        {
                            if (cameracnt > 1)
                            {
                                // The row's label is looked up in the fixed list, giving -1 when
                                // it is not one of those strings.
                                cb_Resolution.ItemsSource = SetResolutionDisplay();
                                cb_Resolution.SelectedIndex = FindSelectedIndex((List<string>)cb_Resolution.ItemsSource, videoInfo.ResolutionListItem);
                            }
                            else
                            {
                                cb_Resolution.ItemsSource = videoInfo.ResolutionList;
                                // Stored indexes are one-based, hence the minus one. SelectedItem
                                // is then set again from the row's label.
                                cb_Resolution.SelectedIndex = videoInfo.ResolutionListSelectIndex - 1;
                            }

                            cb_Resolution.SelectedItem = videoInfo.ResolutionListItem;
                            cb_Resolution.IsEnabled = bResolutionActivation;
                        }
                        if (videoInfo.FramerateList != null)
                        {
                            if (cameracnt > 1)
                            {
                                // With several cameras the frame rate list runs up to 60fps, wider
                                // than the 30fps default of the placeholder row.
                                cb_Framerate.ItemsSource = SetFramerateDisplay(60);
                                cb_Framerate.SelectedIndex = FindSelectedIndex((List<string>)cb_Framerate.ItemsSource, videoInfo.FramerateListItem);
                            }
                            else
                            {
                                // With one camera, the list is sized to the maximum frame rate the
                                // current resolution allows. If the resolution has no entry, the
                                // list stays empty.
                                if (videoInfo.MaxFramerateListDictionary.ContainsKey(videoInfo.ResolutionListItem))
                                {
                                    uint maxFramerates = videoInfo.MaxFramerateListDictionary[videoInfo.ResolutionListItem];
                                    cb_Framerate.ItemsSource = SetFramerateDisplay(maxFramerates);

                                    // Clamps the stored index to the list: a maximum of 15 with
                                    // stored index 30 selects index 14, which is "15fps".
                                    if (maxFramerates < videoInfo.FramerateListSelectIndex)
                                    {
                                        cb_Framerate.SelectedIndex = ((int)maxFramerates - 1);
                                    }
                                    else
                                    {
                                        cb_Framerate.SelectedIndex = videoInfo.FramerateListSelectIndex - 1;
                                    }
                                }
                            }

                            cb_Framerate.SelectedItem = videoInfo.FramerateListItem;
                            cb_Framerate.IsEnabled = bFramerateActivation;
                        }
                        if (videoInfo.QualityList != null)
                        {
                            if (cameracnt > 1)
                            {
                                uint maxQuality = 0;
                                // Sizes the shared quality list to the longest quality list among
                                // current rows: counts 10 and 20 give "1" to "20".
                                foreach (VideoDataSource video in videoSources)
                                {
                                    if ((video.QualityList != null) &&
                                        video.QualityList.Count > maxQuality)
                                    {
                                        maxQuality = (uint)video.QualityList.Count;
                                    }
                                }
                                cb_Quality.ItemsSource = SetQualityDisplay(maxQuality);
                                cb_Quality.SelectedIndex = FindSelectedIndex((List<string>)cb_Quality.ItemsSource, videoInfo.QualityListItem);
                            }
                            else
                            {
                                cb_Quality.ItemsSource = videoInfo.QualityList;
                                cb_Quality.SelectedIndex = videoInfo.QualityListSelectIndex - 1;
                            }
                            cb_Quality.SelectedItem = videoInfo.QualityListItem;
                            cb_Quality.IsEnabled = bQualityActivation;
                        }
                        if (videoInfo.CompresstionRatioList != null)
                        {
                            if (cameracnt > 1)
                            {
                                cb_Compression.ItemsSource = SetCompreDisplay();
                                cb_Compression.SelectedIndex = FindSelectedIndex((List<string>)cb_Compression.ItemsSource, videoInfo.CompresstionRatioListItem);
                            }
                            else
                            {
                                cb_Compression.ItemsSource = videoInfo.CompresstionRatioList;
                                cb_Compression.SelectedIndex = videoInfo.CompresstionRatioListSelectIndex - 1;
                            }
                            cb_Compression.SelectedItem = videoInfo.CompresstionRatioListItem;
                            cb_Compression.IsEnabled = bCompRatioActivation;
                        }
                        // Bitrate control and GOP are filled only for H.264 rows; for other codecs
                        // both combos stay locked from InitializeControl.
                        if (videoInfo.CodecType == "H.264")
                        {
                            if (videoInfo.BitrateControlList != null)
                            {
                                if (cameracnt > 1)
                                {
                                    cb_BitControl.ItemsSource = SetBitControlDisplay();
                                    cb_BitControl.SelectedIndex = FindSelectedIndex((List<string>)cb_BitControl.ItemsSource, videoInfo.BitrateControlListItem);

                                }
                                else
                                {
                                    cb_BitControl.ItemsSource = videoInfo.BitrateControlList;
                                    cb_BitControl.SelectedIndex = videoInfo.BiterateControlListSelectIndex - 1;
                                }

                                cb_BitControl.SelectedItem = videoInfo.BitrateControlListItem;
                                // Enabled here regardless of bBitControlActivation. It is then
                                // locked by mask bit 32, or for a single camera whose Profile_Mode
                                // has bit 8.
                                cb_BitControl.IsEnabled = true;

                                if ((disableVideoProperties & 32) == 32)
                                    cb_BitControl.IsEnabled = false;

                                if ((videoInfo.Profile_Mode & 8) != 0 && cameracnt == 1)
                                    cb_BitControl.IsEnabled = false;
                            }
                            if (videoInfo.GopSizeList != null)
                            {
                                if (cameracnt > 1)
                                {
                                    cb_GopSize.ItemsSource = SetGOPDisplay();
                                    cb_GopSize.SelectedIndex = FindSelectedIndex((List<string>)cb_GopSize.ItemsSource, videoInfo.GopSizeListItem);
                                }
                                else
                                {
                                    // A stored index beyond the camera's list, such as index 60 on
                                    // a 30-entry list, replaces the row's list with "1" to "240"
                                    // so the index can be selected.
                                    if (videoInfo.GopSizeListSelectIndex > videoInfo.GopSizeList.Count)
                                    {
                                        videoInfo.GopSizeList = new List<string>();
                                        for (int i = 1; i <= 240; i++)
                                        {
                                            videoInfo.GopSizeList.Add(i.ToString());
                                        }

                                    }
                                    cb_GopSize.ItemsSource = videoInfo.GopSizeList;
                                    cb_GopSize.SelectedIndex = videoInfo.GopSizeListSelectIndex - 1;
                                }
                                cb_GopSize.SelectedItem = videoInfo.GopSizeListItem;
                                cb_GopSize.IsEnabled = true;

                                // Framerate 1fps인 경우 gop size는 1로 고정
                                if (cb_Framerate.SelectedItem != null)
                                {
                                    // A selected 1fps pins GOP to "1" and locks it, matching what
                                    // SetGopComboBox does on a later frame rate change.
                                    if (cb_Framerate.SelectedItem.ToString() == "1fps")
                                    {
                                        cb_GopSize.SelectedItem = "1";
                                        cb_GopSize.IsEnabled = false;
                                    }
                                    else if ((videoInfo.Profile_Mode & 4) != 0 && cameracnt == 1)
                                    {
                                        // For a single camera with bit 4 of Profile_Mode set, the
                                        // same rounded-up half rate as in SetGopComboBox is used,
                                        // taken from the row's stored frame rate: "30fps" gives
                                        // 15. The box is enabled only if bGoPActivation allows it.
                                        string framerate = videoInfo.FramerateListItem;
                                        int framesize = System.Convert.ToInt32(framerate.Substring(0, framerate.Length - 3));
                                        int gopsize = (framesize / 2) + (framesize % 2);
                                        List<string> tmpGopSizeList = new List<string>();
                                        tmpGopSizeList.Add(gopsize.ToString());

                                        cb_GopSize.ItemsSource = tmpGopSizeList;
                                        cb_GopSize.SelectedIndex = FindSelectedIndex((List<string>)cb_GopSize.ItemsSource, gopsize.ToString());
                                        cb_GopSize.SelectedItem = gopsize.ToString();
                                        cb_GopSize.IsEnabled = bGoPActivation; 
                                    }
                                }

                                // Mask bit 64 has the last word on the GOP box.
                                if ((disableVideoProperties & 64) == 64)
                                    cb_GopSize.IsEnabled = false;
                            }
                        }

                        //bitrate
                        if (videoInfo.Bitrate != null && videoInfo.Bitrate.Length > 0 &&
                            System.Convert.ToInt32(videoInfo.Bitrate) > 0)
                        {
                            // Runs only when the row's Bitrate text parses to a positive number.
                            // It sets the title and range text by control mode, then shows the
                            // stored bitrate.
                            string videoSource = videoInfo.ResolutionListItem;
                            if ((videoInfo.BitrateControlListItem != null && videoInfo.ResolutionListItem != null)
                                && videoInfo.BitrateListDictionary.ContainsKey(videoInfo.ResolutionListItem))
                            {
                                // CBR also locks compression here, the same rule the bitrate
                                // control handlers apply.
                                if (videoInfo.BitrateControlListItem == "CBR")
                                {
                                    tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Target Bitrate");
                                    tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", videoInfo.BitrateListDictionary[videoSource].m_nMinCBRBitrate, videoInfo.BitrateListDictionary[videoSource].m_nMaxCBRBitrate);
                                    cb_Compression.IsEnabled = false;
                                }
                                else
                                {
                                    tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Maximum Bitrate");
                                    tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", videoInfo.BitrateListDictionary[videoSource].m_nMinVBRBitrate, videoInfo.BitrateListDictionary[videoSource].m_nMaxVBRBitrate);
                                }
                            }
                            else if (videoInfo.CodecType == "MJPEG")
                            {
                                // An MJPEG row that failed the test above still shows the VBR
                                // range for its resolution.
                                tb_BitrateTitle.Text = MultilingualOperation.GetTransText("Maximum Bitrate");
                                tb_BitText.Text = String.Format("({0} ~ {1}Kbps)", videoInfo.BitrateListDictionary[videoSource].m_nMinVBRBitrate, videoInfo.BitrateListDictionary[videoSource].m_nMaxVBRBitrate);
                            }

                            te_Bitrate.Text = videoInfo.Bitrate;
                            te_Bitrate.IsEnabled = true;

                            // Mask bit 16 locks the bitrate box but leaves the stored value
                            // visible.
                            if ((disableVideoProperties & 16) == 16)
                                te_Bitrate.IsEnabled = false;
                        }
                        // Without bit 16384 of unit_cap, every input is locked after filling, so
                        // the values are shown read-only. SetVideoData also skips such cameras.
                        if ((cam_info.unit_cap & 16384) == 0)
                        {
                            cb_GopSize.IsEnabled = false;
                            cb_Compression.IsEnabled = false;
                            cb_Resolution.IsEnabled = false;
                            cb_Framerate.IsEnabled = false;
                            cb_Quality.IsEnabled = false;
                            cb_BitControl.IsEnabled = false;
                            cb_Compression.IsEnabled = false;
                            te_Bitrate.IsEnabled = false;
                        }
                    }
                }
                // Re-arms the SelectionChanged handlers once filling ends, including when no
                // representative row was found.
                IsDrop = true;
            }
        }

        /// <summary>
        /// Clears the mask, then sets bits 16, 32 and 64 together (112) as soon as one camera lacks
        /// bit 134217728 of unit_cap. Ids for which GetCamera returns null are ignored.
        /// </summary>
        private void SetDisableVideoPropertiesFlag(uint[] cameraUid)
        {
            disableVideoProperties = 0;

            foreach (uint cam_uid in cameraUid)
            {
                VNP_CAMERA camera = mainSystem.GetCamera(cam_uid);
                if (camera != null && ((camera.unit_cap & 134217728) == 0))
                {
                    disableVideoProperties = (uint)(16 |     // bitrate
                                                    32 |     // bitrate control mode
                                                    64       // GOP
                        );
                    break;
                }
            }
        }

        /// <summary>
        /// Picks the row whose values the inputs show. With several rows, it is the first with a
        /// camera id above zero, real values per IsCameraVideoInfo, and bit 16384 of unit_cap; it
        /// is null if none qualifies. A single row is returned without those checks, and an empty
        /// or null list gives null.
        /// </summary>
        private VideoDataSource GetFirstVideoSource()
        {
            VideoDataSource videoInfo = null;
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            if (videoSources == null)
            {
                return null;
            }
            else if (videoSources.Count > 1)
            {
                foreach (VideoDataSource source in videoSources)
                {
                    if (source.CameraUid > 0)
                    {
                        VNP_CAMERA camera = mainSystem.GetCamera(source.CameraUid);

                        if (IsCameraVideoInfo(source) && ((camera.unit_cap & 16384) != 0))
                        {
                            videoInfo = source;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (videoSources.Count == 1)
                {
                    videoInfo = videoSources[0];
                }
                else
                {
                    return null;
                }
            }

            return videoInfo;
        }

        /// <summary>
        /// A row counts only if it is not named "Deactivated" and at least one of its six select
        /// indexes is not -1. Rows that fail are skipped by GetFirstVideoSource and
        /// SetItemActivation.
        /// </summary>
        private bool IsCameraVideoInfo(VideoDataSource source)
        {
            if (source.CameraName == "Deactivated")
                return false;

            if (source.ResolutionListSelectIndex == -1 && source.QualityListSelectIndex == -1 &&
                source.FramerateListSelectIndex == -1 && source.CompresstionRatioListSelectIndex == -1 &&
                source.BiterateControlListSelectIndex == -1 && source.GopSizeListSelectIndex == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Intersects capabilities over all valid rows: a flag that comes in true stays true only
        /// if every valid row has that list and a positive select index. Compression is also
        /// cleared when any valid row is in CBR mode. CameraCnt grows by one per valid row, added
        /// to the caller's value. A null row list leaves all flags and the count untouched.
        /// </summary>
        private void SetItemActivation(ref bool bResolution, ref bool bFramerate,
            ref bool bQuality, ref bool bCompRatio, ref bool bBitControl, ref bool bGopSize, ref int CameraCnt)
        {
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            if (videoSources == null)
                return;

            foreach (VideoDataSource videoInfo in videoSources)
            {
                if (videoInfo != null)
                {
                    if (IsCameraVideoInfo(videoInfo))
                    {
                        if (bResolution == true)
                        {
                            if (videoInfo.ResolutionList == null ||
                                videoInfo.ResolutionListSelectIndex <= 0)
                            {
                                bResolution = false;
                            }
                        }

                        if (bFramerate == true)
                        {
                            if (videoInfo.FramerateList == null ||
                                videoInfo.FramerateListSelectIndex <= 0)
                            {
                                bFramerate = false;
                            }
                        }

                        if (bQuality == true)
                        {
                            if (videoInfo.QualityList == null ||
                                videoInfo.QualityListSelectIndex <= 0)
                            {
                                bQuality = false;
                            }
                        }

                        if (bCompRatio == true)
                        {
                            if (videoInfo.CompresstionRatioList == null ||
                                videoInfo.CompresstionRatioListSelectIndex <= 0 ||
                                (videoInfo.BitrateControlListItem != null &&
                                 videoInfo.BitrateControlListItem.Equals("CBR")))
                            {
                                bCompRatio = false;
                            }
                        }

                        if (bBitControl == true)
                        {
                            if (videoInfo.BitrateControlList == null ||
                                videoInfo.BiterateControlListSelectIndex <= 0)
                            {
                                bBitControl = false;
                            }
                        }

                        if (bGopSize == true)
                        {
                            if (videoInfo.GopSizeList == null ||
                            videoInfo.GopSizeListSelectIndex <= 0)
                            {
                                bGopSize = false;
                            }
                        }

                        CameraCnt += 1;
                    }
                }
            }
        }


        /// <summary>
        /// Resets the pending change flags of every current row to none.
        /// </summary>
        private void SetItemChangeTypesInitialize()
        {
            List<VideoDataSource> videoSources = VideoSourceTab.CurrentVideoDataSources;
            foreach (VideoDataSource data in videoSources)
            {
                data.ChangeTypes = 0;
            }
        }

        /// <summary>
        /// Apply sends the pending changes of all rows through SetVideoData.
        /// </summary>
        void btn_Apply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetVideoData();

        }

        /// <summary>
        /// Reads the camera's current resolution: resolution_info_value is a one-based index into
        /// resolutionList, so a value of 3 reads entry 2. The outputs are left as passed when the
        /// info or its codec info is null.
        /// </summary>
        private void SetResolution(VNP_VIDEO_INFO pVideoInfo, ref int width, ref int height)
        {
            if (pVideoInfo != null &&
                pVideoInfo.sCodecInfo != null)
            {
                int nIndex = pVideoInfo.sCodecInfo.resolution_info_value - 1;
                width = pVideoInfo.sCodecInfo.resolutionList[nIndex].width;
                height = pVideoInfo.sCodecInfo.resolutionList[nIndex].height;
            }
        }

        /// <summary>
        /// Turns a label such as "QVGA(320*180)" into a size the codec supports: the text between
        /// "(" and "*" gives 320, and between "*" and ")" gives 180. An exact match wins; otherwise
        /// the largest entry below the target in width-then-height order; if no entry is below, the
        /// smallest entry. An empty label leaves the outputs unchanged.
        /// </summary>
        private void GetResolution(VNP_VIDEO_INFO videoinfo, string resolution, ref int width, ref int height)
        {
            //QVGA(320 * 180)

            string tempWitdh = "";
            string tempHeight = "";
            if (resolution.Length > 0)
            {
                string[] tempstr = resolution.Split('(');
                string[] tempstr2 = tempstr[1].Split('*');
                tempWitdh = tempstr2[0];
                string[] tempstr3 = tempstr2[1].Split(')');
                tempHeight = tempstr3[0];

                VNP_CODEC_INFO sCodecInfo = (VNP_CODEC_INFO)videoinfo.sCodecInfo;
                UInt16 targetwidth = (UInt16)Convert.ToInt32(tempWitdh);
                UInt16 targetheight = (UInt16)Convert.ToInt32(tempHeight);

                // Starting at Int32.MaxValue makes the first entry always the smallest seen so
                // far.
                int ltwidth = Int32.MaxValue;
                int ltheight = Int32.MaxValue;
                int restwidth = 0;
                int resheight = 0;

                foreach (VNP_RESOLUTION_INFO resolutioninfo in sCodecInfo.resolutionList)
                {
                    if (resolutioninfo.height == targetheight && resolutioninfo.width == targetwidth)
                    {
                        resheight = resolutioninfo.height;
                        restwidth = resolutioninfo.width;
                        break;
                    }
                    else if (((targetwidth > resolutioninfo.width)) || ((targetwidth == resolutioninfo.width && targetheight > resolutioninfo.height)))
                    {
                        // Keeps the biggest of the smaller entries: target 800*600 with entries
                        // 640*480 and 1280*720 ends at 640*480.
                        if ((resolutioninfo.width > restwidth) || (resolutioninfo.width == restwidth && resolutioninfo.height > resheight))
                        {
                            resheight = resolutioninfo.height;
                            restwidth = resolutioninfo.width;
                        }
                    }

                    // Tracks the smallest entry for the fallback. Target 320*240 with entries
                    // 640*480 and 1280*720 has nothing below it, so the result is 640*480.
                    if ((ltwidth > resolutioninfo.width) || (ltwidth == resolutioninfo.width && ltheight > resolutioninfo.height))
                    {
                        ltheight = resolutioninfo.height;
                        ltwidth = resolutioninfo.width;
                    }
                }

                // Zero here means neither an exact nor a smaller entry was found.
                if (resheight > 0 && restwidth > 0)
                {
                    width = restwidth;
                    height = resheight;
                }
                else
                {
                    width = ltwidth;
                    height = ltheight;
                }
            }
        }

        /// <summary>
        /// Clamps a requested frame rate to framerate_max of the entry whose width and height
        /// match. When no entry matches, including width and height of zero, the request passes
        /// through unchanged. SetVideoData passes the rate multiplied by 1000.
        /// </summary>
        private void GetFrame(VNP_VIDEO_INFO videoinfo, UInt16 targetWidth, UInt16 targetHeight, int targetFramerate, ref UInt16 framerate)
        {
            VNP_CODEC_INFO videocodec = (VNP_CODEC_INFO)videoinfo.sCodecInfo;
            foreach (VNP_RESOLUTION_INFO resoultioninfo in videocodec.resolutionList)
            {
                if (resoultioninfo.width == targetWidth && resoultioninfo.height == targetHeight)
                {
                    // Worked case: a request of 30000 against a framerate_max of 15000 gives
                    // 15000, while 10000 passes as is.
                    if (targetFramerate >= resoultioninfo.framerate_max)
                    {
                        framerate = (ushort)resoultioninfo.framerate_max;
                    }
                    else
                    {
                        framerate = (ushort)targetFramerate;
                    }
                    return;
                }
            }

            framerate = (UInt16)targetFramerate;
        }

        /// <summary>
        /// Caps quality at quality_count, with no lower bound: a count of 10 and a target of 15
        /// give 10.
        /// </summary>
        private void GetQuality(VNP_VIDEO_INFO videoinfo, byte targetQuality, ref byte quality)
        {
            VNP_CODEC_INFO videocodec = (VNP_CODEC_INFO)videoinfo.sCodecInfo;
            if (videocodec.quality_count < targetQuality)
            {
                quality = videocodec.quality_count;
            }
            else
            {
                quality = targetQuality;
            }
        }


        /// <summary>
        /// Caps compression at compression_count the same way; the target arrives already narrowed
        /// to a byte by SetVideoData.
        /// </summary>
        private void GetCompression(VNP_VIDEO_INFO info, int targetCompression, ref byte compression)
        {
            VNP_CODEC_INFO videocodec = (VNP_CODEC_INFO)info.sCodecInfo;
            if (videocodec.compression_count < targetCompression)
            {
                compression = videocodec.compression_count;
            }
            else
            {
                compression = (byte)targetCompression;
            }
        }

        /// <summary>
        /// Clamps a bitrate to the range of the entry whose width and height match. Control 0 or 1
        /// uses the VBR range and 2 the CBR range; VBR 512 to 4096 with 5000 gives 4096. Any other
        /// control value on a matching entry returns with bitrate untouched, and no match passes
        /// the request through.
        /// </summary>
        private void GetBitrate(VNP_VIDEO_INFO videoinfo, ushort targetWidth, ushort targetHeight, byte bitcontrol, int changeBitrate, ref uint bitrate)
        {
            VNP_CODEC_INFO videocodec = (VNP_CODEC_INFO)videoinfo.sCodecInfo;
            foreach (VNP_RESOLUTION_INFO resolutioninfo in videocodec.resolutionList)
            {
                if (resolutioninfo.width == targetWidth && resolutioninfo.height == targetHeight)
                {
                    if (bitcontrol == 0 || bitcontrol == 1) // for VBR
                    {
                        if (changeBitrate > resolutioninfo.bitrate_VBR_max)
                        {
                            bitrate = (uint)resolutioninfo.bitrate_VBR_max;
                        }
                        else if (changeBitrate < resolutioninfo.bitrate_VBR_min)
                        {
                            bitrate = (uint)resolutioninfo.bitrate_VBR_min;
                        }
                        else
                        {
                            bitrate = (uint)changeBitrate;
                        }
                    }
                    else if (bitcontrol == 2) // for CBR
                    {
                        if (changeBitrate > resolutioninfo.bitrate_CBR_max)
                        {
                            bitrate = resolutioninfo.bitrate_CBR_max;
                        }
                        else if (changeBitrate < resolutioninfo.bitrate_CBR_min)
                        {
                            bitrate = resolutioninfo.bitrate_CBR_min;
                        }
                        else
                        {
                            bitrate = (uint)changeBitrate;
                        }
                    }
                    return;
                }
            }

            bitrate = (uint)changeBitrate;
        }

        /// <summary>
        /// Clamps the GOP size into gop_size_min to gop_size_max and narrows it to a byte.
        /// </summary>
        private void GetGopSize(VNP_VIDEO_INFO info, int targetGopSize, ref byte gop_size)
        {
            VNP_CODEC_INFO videocodec = (VNP_CODEC_INFO)info.sCodecInfo;
            if (videocodec.gop_size_max < targetGopSize)
            {
                gop_size = (byte)videocodec.gop_size_max;
            }
            else if (videocodec.gop_size_min > targetGopSize)
            {
                gop_size = (byte)videocodec.gop_size_min;
            }
            else
            {
                gop_size = (byte)targetGopSize;
            }
        }


        /// <summary>
        /// Applies the pending edits of every row in AllVideoDataSources whose camera has bit 16384
        /// of unit_cap. Each field flagged in ChangeTypes is parsed from the row text and compared
        /// with the camera's current codec value. A changed value is clamped by the matching Get
        /// helper and marked in changed_type; an equal one is copied through. A setting is sent
        /// only when some bit is set, after zero size, compression and frame rate fields are filled
        /// in.
        /// </summary>
        private void SetVideoData()
        {
            List<VideoDataSource> videoSources = VideoSourceTab.AllVideoDataSources;
            foreach (VideoDataSource item in videoSources)
            {
                VNP_CAMERA camera = mainSystem.GetCamera(item.CameraUid);
                if (camera != null && (camera.unit_cap & 16384) != 0)
                {
                    // Current values and limits for this camera on the stream chosen in
                    // SetSelectCameraInfo.
                    VNP_VIDEO_INFO itemInfo = mainSystem.GetVideoInfo(item.CameraUid, (VideoSource)currentVideoSource);
                    VNP_VIDEO_SETTING setInfo = new VNP_VIDEO_SETTING();

                    // Rows whose camera has no codec info are skipped before the ChangeTypes reset
                    // at the end, so their flags stay pending.
                    if (itemInfo.sCodecInfo == null)
                        continue;

                    setInfo.uid = item.CameraUid;
                    setInfo.codec_type = (byte)itemInfo.sCodecInfo.codec_type;

                    string tempstr = "";
                    // Resolution is handled first because the frame rate and bitrate clamps look
                    // up limits by the width and height set here. When this block does not run,
                    // both are still zero.
                    if ((item.ChangeTypes & ChangeType.CHANGE_RESOLUTION) != 0 && item.ResolutionListItem != "")
                    {
                        int orgwidth = 0, orgheight = 0, targetwidth = 0, targetheight = 0;

                        tempstr = item.ResolutionListItem;

                        SetResolution(itemInfo, ref orgwidth, ref orgheight);         // 원래 값 얻는 함수, targetWidth랑 targetHeight는 ref
                        GetResolution(itemInfo, tempstr, ref targetwidth, ref targetheight);

                        // Marked only when the label maps to a different supported size than the
                        // current one.
                        if (orgwidth != targetwidth || orgheight != targetheight)
                        {
                            setInfo.changed_type |= 8;                          // resolution
                            setInfo.resolution_width = (UInt16)targetwidth;     // clicked item if they are differnet.
                            setInfo.resolution_height = (UInt16)targetheight;
                        }
                        else
                        {
                            setInfo.resolution_width = (UInt16)orgwidth;        // original if no change.
                            setInfo.resolution_height = (UInt16)orgheight;
                        }
                    }

                    VNP_CODEC_INFO info = (VNP_CODEC_INFO)itemInfo.sCodecInfo;
                    if (info != null)
                    {
                        if ((item.ChangeTypes & ChangeType.CHANGE_FRAME_RATE) != 0 && item.FramerateListItem != "")
                        {
                            // Splitting at 'f' turns "15fps" into "15", and times 1000 gives
                            // 15000, the scale compared with frame_rate_value.
                            string[] tempstr1 = item.FramerateListItem.Split('f');

                            string tempstr2 = tempstr1[0];

                            int targetfrmrate = (Convert.ToInt32(tempstr2) * 1000);

                            if (info.frame_rate_value != targetfrmrate)
                            {
                                setInfo.changed_type |= 2;                      // frame rate
                                // GetFrame writes its result straight into setInfo.frame_rate
                                // through the ref argument.
                                GetFrame(itemInfo, setInfo.resolution_width, setInfo.resolution_height, targetfrmrate, ref setInfo.frame_rate);
                            }
                            else
                            {
                                setInfo.frame_rate = (UInt16)info.frame_rate_value;
                            }
                        }

                        if ((item.ChangeTypes & ChangeType.CHANGE_QUALITY) != 0 && item.QualityListItem != "")
                        {
                            // The quality text goes through ObjectByteArrayConverter.ToByte, e.g.
                            // "7" to 7, for both the comparison and the cap.
                            if (info.quality_value != ObjectByteArrayConverter.ToByte(item.QualityListItem))
                            {
                                setInfo.changed_type |= 4;                      // quality
                                GetQuality(itemInfo, ObjectByteArrayConverter.ToByte(item.QualityListItem), ref setInfo.quality);
                            }
                            else
                            {
                                setInfo.quality = info.quality_value;
                            }
                        }

                        if ((item.ChangeTypes & ChangeType.CHANGE_COMPRESSION) != 0 && item.CompresstionRatioListItem != "")
                        {
                            int targetCompresstion = 0;
                            // Strips any suffix: "1(Best)" gives 1, "20(Worst)" gives 20, and "7"
                            // stays 7.
                            int idx = item.CompresstionRatioListItem.IndexOf('(');
                            if (idx < 0)
                            {
                                targetCompresstion = (byte)Convert.ToInt32(item.CompresstionRatioListItem);
                            }
                            else
                            {
                                string temp = item.CompresstionRatioListItem.Substring(0, idx);
                                targetCompresstion = (byte)Convert.ToInt32(temp);
                            }
                            if (info.compression_value != targetCompresstion)
                            {
                                setInfo.changed_type |= 4;                      // compression
                                GetCompression(itemInfo, targetCompresstion, ref setInfo.compression);
                            }
                            else
                            {
                                setInfo.compression = info.compression_value;
                            }
                        }

                        // Stays 0 unless an H.264 row flagged a control mode change; GetBitrate
                        // treats 0 like VBR.
                        byte bitcontrol = 0;
                        if (item.CodecType == "H.264" && (item.ChangeTypes & ChangeType.CHANGE_BITRATECONTROL) != 0 && item.BitrateControlListItem != "")
                        {
                            if (item.BitrateControlListItem == "VBR")
                            {
                                bitcontrol = 1;
                            }
                            else if (item.BitrateControlListItem == "CBR")
                            {
                                bitcontrol = 2;
                            }
                            // Only a real change of mode is marked; the same mode just copies the
                            // current value.
                            if (info.bitrate_control_value != bitcontrol)
                            {
                                setInfo.changed_type |= 32;                     // bitrate control
                                setInfo.bitrate_control = bitcontrol;
                            }
                            else
                                setInfo.bitrate_control = info.bitrate_control_value;
                        }

                        // A flagged bitrate is compared as an integer, then clamped to the range
                        // for the control mode and resolution chosen above.
                        if ((item.ChangeTypes & ChangeType.CHANGE_BITRATE) != 0 && item.Bitrate != "")
                        {
                            if ((int)info.bitrate_value != System.Convert.ToInt32(item.Bitrate))
                            {
                                setInfo.changed_type |= 16;                     // bitrate

                                int targetbitrate = System.Convert.ToInt32(item.Bitrate);
                                GetBitrate(itemInfo, setInfo.resolution_width, setInfo.resolution_height, bitcontrol, targetbitrate, ref setInfo.bitrate);
                            }
                            else
                            {
                                setInfo.bitrate = info.bitrate_value;
                            }
                        }
                        else if (te_Bitrate.IsEnabled == true)
                        {
                            // If bitrate was not flagged but the box is editable, an empty box
                            // aborts Apply with an error. Rows already sent stay sent, while this
                            // row and later ones keep their ChangeTypes.
                            if (te_Bitrate.Text == "" || te_Bitrate.Text == null)
                            {
                                WindowManager.ShowErrWindow(new string[] { MultilingualOperation.GetTransText("An empty field exists.") });
                                te_Bitrate.Focus();
                                return;
                            }
                        }

                        if ((item.ChangeTypes & ChangeType.CHANGE_GOPSIZE) != 0 && item.GopSizeListItem != "")
                        {
                            // GOP text is a plain number such as "15", clamped by GetGopSize when
                            // it differs.
                            int targetGopSize = Convert.ToInt32(item.GopSizeListItem);
                            if (info.gop_size_value != targetGopSize)
                            {
                                setInfo.changed_type |= 64;                     // GOP size
                                GetGopSize(itemInfo, targetGopSize, ref setInfo.gop_size);
                            }
                            else
                            {
                                setInfo.gop_size = info.gop_size_value;
                            }
                        }
                    }

                    if (setInfo.changed_type > 0)
                    {
                        // A setting sent without a resolution change still needs a size, so the
                        // camera's current one is filled in.
                        if (setInfo.resolution_width == 0 && setInfo.resolution_height == 0)
                        {
                            int orgwidth = 0, orgheight = 0;
                            SetResolution(itemInfo, ref orgwidth, ref orgheight);         // work in exceptional case
                            setInfo.resolution_width = (UInt16)orgwidth;
                            setInfo.resolution_height = (UInt16)orgheight;
                        }

                        // Compression and frame rate not set above fall back to the row's own
                        // labels, parsed the same way as in the blocks above.
                        if (setInfo.compression == 0 && item.CompresstionRatioListItem != null)
                        {
                            int idx = item.CompresstionRatioListItem.IndexOf('(');
                            if (idx < 0)
                            {
                                setInfo.compression = (byte)Convert.ToInt32(item.CompresstionRatioListItem);
                            }
                            else
                            {
                                string temp = item.CompresstionRatioListItem.Substring(0, idx);
                                setInfo.compression = (byte)Convert.ToInt32(temp);
                            }

                        }

                        if (setInfo.frame_rate == 0 && item.FramerateListItem != null)
                        {
                            string[] tempstr1 = item.FramerateListItem.Split('f');
                            string tempstr2 = tempstr1[0];
                            setInfo.frame_rate = (UInt16)(Convert.ToInt32(tempstr2) * 1000);
                        }

                        videoSystem.SetVideoInfoData((VideoSource)currentVideoSource, setInfo);
                    }
                }
                // Clears the row's flags whether or not anything was sent, so a second Apply sends
                // nothing new for it.
                item.ChangeTypes = 0;
                
            }
        }

        /// <summary>
        /// Checks a bitrate against the row's range for its current resolution: 0 or 1 use the VBR
        /// bounds, 2 the CBR bounds. Out of range, it shows an OK dialog with the bounds, puts the
        /// row's stored Bitrate back into the box and returns false. In-range values and other
        /// control values return true.
        /// </summary>
        private bool CheckBitrateValue(VideoDataSource item, byte bitcontrol, int newValue)
        {
            string videoSource = item.ResolutionListItem;

            if (bitcontrol == 0 || bitcontrol == 1)
            {
                if (newValue < item.BitrateListDictionary[videoSource].m_nMinVBRBitrate ||
                newValue > item.BitrateListDictionary[videoSource].m_nMaxVBRBitrate)
                {
                    string Msg = "";
                    CommonWindow cw = new CommonWindow();

                    // Control 0 gets a message without a mode name, while 1 names VBR.
                    if (bitcontrol == 0)
                    {
                        Msg = MultilingualOperation.GetTransText(String.Format("The bitrate ranges from {0} to {1}.",
                                        item.BitrateListDictionary[videoSource].m_nMinVBRBitrate,
                                        item.BitrateListDictionary[videoSource].m_nMaxVBRBitrate));
                    }
                    else
                    {
                        Msg = MultilingualOperation.GetTransText(String.Format("The VBR bitrate ranges from {0} to {1}.",
                                        item.BitrateListDictionary[videoSource].m_nMinVBRBitrate,
                                        item.BitrateListDictionary[videoSource].m_nMaxVBRBitrate));
                    }
                    cw.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                    cw.WindowContents = Msg;
                    cw.WindowButtonType = ButtonType.OK;
                    cw.WindowType = WindowType.Q;
                    cw.Show();
                    te_Bitrate.Text = item.Bitrate;
                    return false;
                }
            }
            else if (bitcontrol == 2)
            {
                if (newValue < item.BitrateListDictionary[videoSource].m_nMinCBRBitrate ||
                newValue > item.BitrateListDictionary[videoSource].m_nMaxCBRBitrate)
                {
                    new CommonWindow()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = MultilingualOperation.GetTransText(String.Format("The CBR bitrate ranges from {0} to {1}.",
                                        item.BitrateListDictionary[videoSource].m_nMinCBRBitrate,
                                        item.BitrateListDictionary[videoSource].m_nMaxCBRBitrate)),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.Q
                    }.Show();
                    te_Bitrate.Text = item.Bitrate;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the label from the row's frame rate list that equals value, or else the highest
        /// label below it. It returns "0" when the list is null or nothing is lower. With "1fps" to
        /// "15fps", value "30fps" gives "15fps" and "7fps" gives "7fps".
        /// </summary>
        private string GetValidatFramerateitem(VideoDataSource data, string value)
        {
            string ret = "0";

            List<string> tmpList = data.FramerateList;
            if (tmpList != null)
            {
                foreach (string item in tmpList)
                {
                    if (item.CompareTo(value) == 0)
                    {
                        ret = item;
                        break;
                    }
                    String[] subString = item.Split('f');
                    Int16 nframerate = ObjectByteArrayConverter.ToInt16(subString[0]);

                    if (nframerate > ObjectByteArrayConverter.ToInt16(ret.Split('f')[0]))
                    {
                        Int16 nframerate2 = ObjectByteArrayConverter.ToInt16(value.Split('f')[0]);
                        if (nframerate2 > ObjectByteArrayConverter.ToInt16(item.Split('f')[0]))
                        {
                            ret = item;
                        }
                    }
                }
            }
            return ret;
        }
        #endregion
    }
}
