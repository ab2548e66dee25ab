/*
 * Shows and edits the details of one registered camera on the hardware setup screen: its name and
 * description, PTZ and audio support, live resolution and codec, and which codec profile feeds the
 * web viewer, the two live streams and recording. SetCameraDataInfo fills the fields, record
 * buttons and source choosers from the camera object and the register data. SelectCameraUid is set
 * separately, and GetCameraInfo, the video requests and the recording buttons all read it. Opening
 * a stream takes two steps: VideoRequestOpen asks the register system for profile 1 or 2, and the
 * picture starts only when the main system raises MEDIAOPEN_OK, which Media_UIEvent turns into
 * StartLive. The IsMediaOpen flag pairs opens with closes, and main-system events are handled only
 * between Loaded and Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SETUP_UI.HardwareSetup.Register;
using SETUP_UI.HardwareSetup.Video;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using DataMan.Structs;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using LangLib_SL;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public partial class CameraInfomation : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region DependencyPropery and Data binding
        // WebSource
        public int WebSource
        {
            get { return (int)GetValue(WebSourceProperty); }
            // The guard applies only to assignments made through this CLR property, because WPF
            // bindings and direct SetValue calls write the value without it. A value is stored
            // only when it is below the combo box's item count. With 2 items, 0, 1 and any
            // negative number such as -1 are stored, while 2 is silently dropped.
            set { if (cb_WebVideoSource.Items.Count > value) SetValue(WebSourceProperty, value); }
        }
        /// <summary>
        /// Defaults to -1, the same value a ComboBox reports as SelectedIndex when nothing is
        /// selected; the live and record source properties below use the same default.
        /// </summary>
        public static readonly DependencyProperty WebSourceProperty =
            DependencyProperty.Register("WebSource", typeof(int), typeof(CameraInfomation), new PropertyMetadata(-1));

        // Live1
        public int LiveSource1
        {
            get { return (int)GetValue(LiveSource1Property); }
            set { SetValue(LiveSource1Property, value); }
        }
        public static readonly DependencyProperty LiveSource1Property =
            DependencyProperty.Register("LiveSource1", typeof(int), typeof(CameraInfomation), new PropertyMetadata(-1));

        // Live2
        public int LiveSource2
        {
            get { return (int)GetValue(LiveSource2Property); }
            set { SetValue(LiveSource2Property, value); }
        }
        public static readonly DependencyProperty LiveSource2Property =
            DependencyProperty.Register("LiveSource2", typeof(int), typeof(CameraInfomation), new PropertyMetadata(-1));

        //Recording
        public int RecordSource
        {
            get { return (int)GetValue(RecordSourceProperty); }
            set { SetValue(RecordSourceProperty, value); }
        }
        public static readonly DependencyProperty RecordSourceProperty =
            DependencyProperty.Register("RecordSource", typeof(int), typeof(CameraInfomation), new PropertyMetadata(-1));

        /// <summary>
        /// 選択されたカメラのUid
        /// </summary>
        public uint SelectCameraUid
        {
            // Registered with null metadata, so it holds 0 until a caller sets it. No method in
            // this class assigns it, yet GetCameraInfo, both video requests, both record buttons
            // and the camera-change filter read it.
            get { return (uint)GetValue(SelectCameraUidProperty); }
            set { SetValue(SelectCameraUidProperty, value); }
        }
        public static readonly DependencyProperty SelectCameraUidProperty =
            DependencyProperty.Register("SelectCameraUid", typeof(uint), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラの名称
        /// </summary>
        public string CameraName
        {
            get { return (string)GetValue(CameraNameProperty); }
            set { SetValue(CameraNameProperty, value); }
        }
        /// <summary>
        /// Filled from the register system's CameraInfo in SetCameraDataInfo; whatever value it
        /// holds when GetCameraInfo runs is copied into the returned record, as is the description
        /// below.
        /// </summary>
        public static readonly DependencyProperty CameraNameProperty =
            DependencyProperty.Register("CameraName", typeof(string), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラの説明
        /// </summary>
        public string CameraDescription
        {
            get { return (string)GetValue(CameraDescriptionProperty); }
            set { SetValue(CameraDescriptionProperty, value); }
        }
        public static readonly DependencyProperty CameraDescriptionProperty =
            DependencyProperty.Register("CameraDescription", typeof(string), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラの解像度
        /// </summary>
        public string CameraResolution
        {
            // Holds display text, not numbers: the player's ImageResolution, a string from the
            // ImageResolutionChanged event, or the translated 'Not Available' text set by
            // SetLanguage and by the disabled branch of SetEnableControls. The video format text
            // below follows the same rules with the codec values.
            get { return (string)GetValue(CameraResolutionProperty); }
            set { SetValue(CameraResolutionProperty, value); }
        }
        public static readonly DependencyProperty CameraResolutionProperty =
            DependencyProperty.Register("CameraResolution", typeof(string), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラのビデオフォーマット
        /// </summary>
        public string CameraVideoFormat
        {
            get { return (string)GetValue(CameraVideoFormatProperty); }
            set { SetValue(CameraVideoFormatProperty, value); }
        }
        public static readonly DependencyProperty CameraVideoFormatProperty =
            DependencyProperty.Register("CameraVideoFormat", typeof(string), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラのPTZ対応有無
        /// </summary>
        public string CameraPTZ
        {
            // Translated 'Supported' or 'Not Supported', chosen in SetCameraDataInfo from bit
            // value 32 of the camera's unit_cap.
            get { return (string)GetValue(CameraPTZProperty); }
            set { SetValue(CameraPTZProperty, value); }
        }
        public static readonly DependencyProperty CameraPTZProperty =
            DependencyProperty.Register("CameraPTZ", typeof(string), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラのオーディオ有無
        /// </summary>
        public string CameraAudio
        {
            // Translated 'Supported' or 'Not Supported', chosen in SetCameraDataInfo from bit
            // value 8 of the camera's unit_cap.
            get { return (string)GetValue(CameraAudioProperty); }
            set { SetValue(CameraAudioProperty, value); }
        }
        public static readonly DependencyProperty CameraAudioProperty =
            DependencyProperty.Register("CameraAudio", typeof(string), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラのストリーム
        /// </summary>
        public ObservableCollection<string> CameraLiveStream1
        {
            // No method in this class assigns the three stream collections; the source combo boxes
            // get their items directly through ItemsSource in SetCameraDataInfo.
            get { return (ObservableCollection<string>)GetValue(CameraLiveStream1Property); }
            set { SetValue(CameraLiveStream1Property, value); }
        }
        public static readonly DependencyProperty CameraLiveStream1Property =
            DependencyProperty.Register("CameraLiveStream1", typeof(ObservableCollection<string>), typeof(CameraInfomation), null);

        public ObservableCollection<string> CameraLiveStream2
        {
            get { return (ObservableCollection<string>)GetValue(CameraLiveStream2Property); }
            set { SetValue(CameraLiveStream2Property, value); }
        }
        public static readonly DependencyProperty CameraLiveStream2Property =
            DependencyProperty.Register("CameraLiveStream2", typeof(ObservableCollection<string>), typeof(CameraInfomation), null);

        public ObservableCollection<string> CameraRecordingStream
        {
            get { return (ObservableCollection<string>)GetValue(CameraRecordingStreamProperty); }
            set { SetValue(CameraRecordingStreamProperty, value); }
        }
        public static readonly DependencyProperty CameraRecordingStreamProperty =
            DependencyProperty.Register("CameraRecordingStream", typeof(ObservableCollection<string>), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラ使用プロファイル１
        /// </summary>
        public bool CameraSelectProfile1
        {
            // The radio and web-chooser handlers always set this pair to opposite values, so after
            // any of them runs exactly one profile flag is true. Both flags start as false.
            get { return (bool)GetValue(CameraSelectProfile1Property); }
            set { SetValue(CameraSelectProfile1Property, value); }
        }
        public static readonly DependencyProperty CameraSelectProfile1Property
            = DependencyProperty.Register("CameraSelectProfile1", typeof(bool), typeof(CameraInfomation), null);

        /// <summary>
        /// カメラ使用プロファイル2
        /// </summary>
        public bool CameraSelectProfile2
        {
            get { return (bool)GetValue(CameraSelectProfile2Property); }
            set { SetValue(CameraSelectProfile2Property, value); }
        }
        public static readonly DependencyProperty CameraSelectProfile2Property
            = DependencyProperty.Register("CameraSelectProfile2", typeof(bool), typeof(CameraInfomation), null);
        #endregion

        #region Brush Properties
        /// <summary>
        /// Each button keeps a dim, a normal and a hover image, loaded from relative image paths
        /// once per control instance. The start button shows dim while disabled, normal while
        /// enabled and hover under the mouse.
        /// </summary>
        private ImageBrush brushStartDim = new ImageBrush
                                                {
                                                    ImageSource = new BitmapImage(new Uri("../../../Images/Body/rec_btn_Dim.png", UriKind.Relative))
                                                };

        private ImageBrush brushStartNormal = new ImageBrush
                                                    {
                                                        ImageSource = new BitmapImage(new Uri("../../../Images/Body/rec_btn_Normal.png", UriKind.Relative))
                                                    };

        private ImageBrush brushStartOver = new ImageBrush
                                                {
                                                    ImageSource = new BitmapImage(new Uri("../../../Images/Body/rec_btn_over.png", UriKind.Relative))
                                                };

        private ImageBrush brushStartPress = new ImageBrush
                                                 {
                                                     ImageSource = new BitmapImage(new Uri("../../../Images/Body/rec_Press_Press.png", UriKind.Relative))
                                                 };

        /// <summary>
        /// Stop-button images follow the same dim, normal and hover pattern as the start-button
        /// images above.
        /// </summary>
        private ImageBrush brushEndDim = new ImageBrush
                                                {
                                                    ImageSource = new BitmapImage(new Uri("../../../Images/Body/Stop_btn_Dim.png", UriKind.Relative))
                                                };
        private ImageBrush brushEndNormal = new ImageBrush
                                                {
                                                    ImageSource = new BitmapImage(new Uri("../../../Images/Body/Stop_btn_Normal.png", UriKind.Relative))
                                                };
        private ImageBrush brushEndOver = new ImageBrush
                                                {
                                                    ImageSource = new BitmapImage(new Uri("../../../Images/Body/Stop_btn_Over.png", UriKind.Relative))
                                                };
        private ImageBrush brushEndPress = new ImageBrush
                                                {
                                                    ImageSource = new BitmapImage(new Uri("../../../Images/Body/Stop_btn_Press.png", UriKind.Relative))
                                                };
        #endregion

        /// <summary>
        /// Set to 1 wherever the start button is disabled and the stop button enabled, and to 0 for
        /// the reverse. The disabled branch of SetEnableControls leaves it unchanged.
        /// </summary>
        private int CameraRecording;

        /// <summary>
        /// Shared singletons. The register system supplies CameraInfo and takes video requests and
        /// recording commands. The main system resolves uids to camera objects and raises the media
        /// and UI events. The codec data supplies the profile lists for the choosers.
        /// </summary>
        private RegisterSystem registerSystem = RegisterSystem.Instance();
        private VideoSystem videoSystem = VideoSystem.Instance();
        private CameraCodecData cameraCodecData = CameraCodecData.Instance();
        private SETUP_UI.Common.Main.MainSystem mainSystem = SETUP_UI.Common.Main.MainSystem.Instance();

        private VideoInfoData videoInfoData = VideoInfoData.Instance();

        public string Source1 = string.Empty;
        public string Source2 = string.Empty;
        public string Source3 = string.Empty;

        public CameraInfomation()
        {
            // InitializeComponent must run first, because SetLanguage writes to named elements
            // that the XAML creates.
            InitializeComponent();
            SetLanguage();
            // Main-system events are subscribed in Loaded and removed in Unloaded, not here. A
            // control that leaves the visual tree stops receiving them, and loading it again does
            // not add a second subscription.
            Loaded += CameraInfomation_Loaded;
            Unloaded += CameraInfomation_Unloaded;

            btn_RecordStart.Click += new RoutedEventHandler(btn_RecordStart_Click);
            btn_RecordStop.Click += new RoutedEventHandler(btn_RecordStop_Click);

            // Only Checked is handled, so unchecking a radio button sends nothing; checking the
            // other button does all the switching.
            this.rb_VideoSource1.Checked += new RoutedEventHandler(rb_VideoSource1_Checked);
            this.rb_VideoSource2.Checked += new RoutedEventHandler(rb_VideoSource2_Checked);

            // Both handlers hand their work to the Dispatcher before they touch dependency
            // properties.
            mediaPlayerCtl1.ImageCodecChanged += new MediaPlayer.MediaPlayerCtrl.ImageInfoChangedEventHandler(mediaPlayerCtl1_ImageCodecChanged);
            mediaPlayerCtl1.ImageResolutionChanged += new MediaPlayer.MediaPlayerCtrl.ImageInfoChangedEventHandler(mediaPlayerCtl1_ImageResolutionChanged);

            // Mouse Policy
            btn_RecordStart.MouseEnter += (b, c) => { if (btn_RecordStart.IsEnabled) btn_RecordStart.Background = brushStartOver; };
            // Leaving a button restores the resting image that matches its current enabled state,
            // so a button disabled while hovered goes back to its dim image instead of keeping the
            // hover image. Entering a disabled button changes nothing.
            btn_RecordStart.MouseLeave += (b, c) => { btn_RecordStart.Background = (btn_RecordStart.IsEnabled) ? brushStartNormal : brushStartDim; };
            btn_RecordStop.MouseEnter += (b, c) => { if (btn_RecordStop.IsEnabled) btn_RecordStop.Background = brushEndOver; };
            btn_RecordStop.MouseLeave += (b, c) => { btn_RecordStop.Background = (btn_RecordStop.IsEnabled) ? brushEndNormal : brushEndDim; };
        }


        /// <summary>
        /// Queues the start on the UI thread and returns at once. tileID is accepted, but the
        /// player receives only the camera id, the codec type and the frame size.
        /// </summary>
        public void StartLive(int tileID, int cameraID, int codectype, int width, int height)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                mediaPlayerCtl1.StartLiveVideo(cameraID, codectype, width, height);
            }));

        }

        /// <summary>
        /// Queues a stop on the UI thread. The optional tileID lets callers omit it, and it is not
        /// passed to the player.
        /// </summary>
        public void StopLive(int tileID = 0)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                mediaPlayerCtl1.StopLive();
            }));
        }

        /// <summary>
        /// Sets up the whole panel for an available or an unavailable camera. With bEnable true,
        /// IsRecord decides which record button is active, and the resolution and codec texts are
        /// copied from the player. With bEnable false, both buttons dim, both texts reset to the
        /// translated 'Not Available', and all four source choosers are disabled whatever IsRecord
        /// says.
        /// </summary>
        public void SetEnableControls(bool bEnable, bool IsRecord)
        {
            if (bEnable)
            {
                if (IsRecord == false)
                {
                    CameraRecording = 0;
                    this.btn_RecordStart.IsEnabled = true;
                    this.btn_RecordStop.IsEnabled = false;
                    this.btn_RecordStart.Background = brushStartNormal;
                    this.btn_RecordStop.Background = brushEndDim;
                }
                else
                {
                    CameraRecording = 1;
                    this.btn_RecordStart.IsEnabled = false;
                    this.btn_RecordStop.IsEnabled = true;
                    this.btn_RecordStart.Background = brushStartDim;
                    this.btn_RecordStop.Background = brushEndNormal;
                }

                this.cb_WebVideoSource.IsEnabled = true;
                this.cb_VideoSource1.IsEnabled = true;
                this.cb_VideoSource2.IsEnabled = true;
                this.cb_RecordingSource.IsEnabled = true;
                // Reads the player's current values directly, so the texts are right even when no
                // new change event arrives after the panel is enabled.
                CameraResolution = this.mediaPlayerCtl1.ImageResolution;
                CameraVideoFormat = this.mediaPlayerCtl1.ImageCodecType;
            }
            else
            {
                this.btn_RecordStart.IsEnabled = false;
                this.btn_RecordStop.IsEnabled = false;
                this.btn_RecordStart.Background = brushStartDim;
                this.btn_RecordStop.Background = brushEndDim;

                CameraResolution = MultilingualOperation.GetTransText("Not Available");
                CameraVideoFormat = MultilingualOperation.GetTransText("Not Available");
                this.cb_WebVideoSource.IsEnabled = false;
                this.cb_VideoSource1.IsEnabled = false;
                this.cb_VideoSource2.IsEnabled = false;
                this.cb_RecordingSource.IsEnabled = false;
            }
        }

        /// <summary>
        /// Takes the recording flag from bit value 2 of the camera status. A status of 3 gives 3
        /// &amp; 2 = 2, so the stop button is the active one; a status of 1 gives 0. The uid must
        /// resolve to a VNP_CAMERA, because otherwise the as-cast yields null and reading status
        /// throws.
        /// </summary>
        public void SetEnableControls(bool bEnable, uint caemraUid)
        {
            VNP_CAMERA camera = mainSystem.GetObject(caemraUid) as VNP_CAMERA;

            SetEnableControls(bEnable, (camera.status & 2) == 0 ? false : true);
        }

        /// <summary>
        /// Fills in the name, description, record buttons, PTZ and audio texts and the source
        /// choosers for one camera. It changes neither SelectCameraUid, nor the enabled state of
        /// the choosers, nor the resolution and format texts; those come from SelectCameraUid
        /// assignments and from SetEnableControls.
        /// </summary>
        public void SetCameraDataInfo(uint camerauid)
        {
            VNP_CAMERA camera = mainSystem.GetObject(camerauid) as VNP_CAMERA;
            CameraInfo camInfo = registerSystem.GetCameraInfo(camerauid);
            CameraName = camInfo.name;
            CameraDescription = camInfo.description;
     
            // Uses the same recording test as the uid overload of SetEnableControls: with bit
            // value 2 of status set, the stop button is active and the start button is dim.
            if ((camera.status & 2) == 0)
            {
                CameraRecording = 0;
                this.btn_RecordStart.IsEnabled = true;
                this.btn_RecordStop.IsEnabled = false;
                this.btn_RecordStart.Background = brushStartNormal;
                this.btn_RecordStop.Background = brushEndDim;
            }
            else
            {
                CameraRecording = 1;
                this.btn_RecordStart.IsEnabled = false;
                this.btn_RecordStop.IsEnabled = true;
                this.btn_RecordStart.Background = brushStartDim;
                this.btn_RecordStop.Background = brushEndNormal;
            }

            // unit_cap is a capability bit mask in which bit value 32 selects PTZ and bit value 8
            // selects audio. A unit_cap of 40 (32 + 8) reports both as supported; a unit_cap of 8
            // reports audio only.
            if ((camInfo.unit_cap & 32) == 32)
            {
                CameraPTZ = MultilingualOperation.GetTransText("Supported");
            }
            else
            {
                CameraPTZ = MultilingualOperation.GetTransText("Not Supported");
            }

            if ((camInfo.unit_cap & 8) == 8)
            {
                CameraAudio = MultilingualOperation.GetTransText("Supported");
            }
            else
            {
                CameraAudio = MultilingualOperation.GetTransText("Not Supported");
            }

            // This call must come before the count test and the ItemsSource assignments below,
            // which read whatever CodecCollection and WebCollection hold after it runs for this
            // uid.
            cameraCodecData.CodecList(camerauid);

            // The source choosers appear only when more than one codec profile exists. With one
            // profile or none they are collapsed, and their ItemsSource stays as it was set for
            // the previous camera.
            if (cameraCodecData.CodecCollection.Count > 1)
            {
                this.tb_WebVideoSource.Visibility = System.Windows.Visibility.Visible;
                this.rb_VideoSource1.Visibility = System.Windows.Visibility.Visible;
                this.rb_VideoSource2.Visibility = System.Windows.Visibility.Visible;
                this.tbRecordSource.Visibility = System.Windows.Visibility.Visible;
                this.cb_WebVideoSource.Visibility = System.Windows.Visibility.Visible;
                this.cb_VideoSource1.Visibility = System.Windows.Visibility.Visible;
                this.cb_VideoSource2.Visibility = System.Windows.Visibility.Visible;
                this.cb_RecordingSource.Visibility = System.Windows.Visibility.Visible;

                this.cb_WebVideoSource.ItemsSource = cameraCodecData.WebCollection;
                this.cb_WebVideoSource.DisplayMemberPath = "CodecName";

                // The two live choosers and the recording chooser share one CodecCollection
                // instance as ItemsSource, while the web chooser uses WebCollection; all four
                // display the CodecName member.
                this.cb_VideoSource1.ItemsSource = cameraCodecData.CodecCollection;
                this.cb_VideoSource1.DisplayMemberPath = "CodecName";

                this.cb_VideoSource2.ItemsSource = cameraCodecData.CodecCollection;
                this.cb_VideoSource2.DisplayMemberPath = "CodecName";

                this.cb_RecordingSource.ItemsSource = cameraCodecData.CodecCollection;
                this.cb_RecordingSource.DisplayMemberPath = "CodecName";
            }
            else
            {
                this.tb_WebVideoSource.Visibility = System.Windows.Visibility.Collapsed;
                this.rb_VideoSource1.Visibility = System.Windows.Visibility.Collapsed;
                this.rb_VideoSource2.Visibility = System.Windows.Visibility.Collapsed;
                this.tbRecordSource.Visibility = System.Windows.Visibility.Collapsed;
                this.cb_WebVideoSource.Visibility = System.Windows.Visibility.Collapsed;
                this.cb_VideoSource1.Visibility = System.Windows.Visibility.Collapsed;
                this.cb_VideoSource2.Visibility = System.Windows.Visibility.Collapsed;
                this.cb_RecordingSource.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Builds a new CameraInfo that holds only the fields this panel edits; every other field
        /// keeps its default, and rec_type is always 0. Source numbers are one-based: SelectedIndex
        /// 0 becomes 1, and a chooser with no selection (-1) becomes 0.
        /// </summary>
        public CameraInfo GetCameraInfo()
        {
            CameraInfo camInfo = new CameraInfo();
            camInfo.uid = SelectCameraUid;
            camInfo.name = CameraName;
            camInfo.description = CameraDescription;
            camInfo.rec_type = 0;
            camInfo.live_video_source = (byte)(this.cb_VideoSource1.SelectedIndex + 1);
            camInfo.live_video_source2 = (byte)(this.cb_VideoSource2.SelectedIndex + 1);
            camInfo.record_video_source = (byte)(this.cb_RecordingSource.SelectedIndex + 1);
            return camInfo;
        }

        #region Public Function
        /// <summary>
        /// True from a VideoRequestOpen until the next VideoRequestClose. Both methods check it, so
        /// a repeated open or a repeated close does nothing.
        /// </summary>
        private bool IsMediaOpen = false;

        /// <summary>
        /// Asks the register system for profile 1 or 2 of the selected camera, depending on which
        /// live radio button is checked. The picture does not start here; it starts when
        /// Media_UIEvent receives MEDIAOPEN_OK. The flag is set even when neither button is checked
        /// and no request went out, so a further open does nothing until VideoRequestClose runs.
        /// </summary>
        public void VideoRequestOpen()
        {
            if (!IsMediaOpen)
            {

                if (this.rb_VideoSource1.IsChecked == true && this.rb_VideoSource1.IsChecked.HasValue)
                {
                    registerSystem.RequestVideo(SelectCameraUid, 1);
                }
                else if (this.rb_VideoSource2.IsChecked == true && this.rb_VideoSource2.IsChecked.HasValue)
                {
                    registerSystem.RequestVideo(SelectCameraUid, 2);
                }
                IsMediaOpen = true;
            }
        }

        /// <summary>
        /// Stops and clears the player directly, passes 1 to the main system's RequestMediaClose,
        /// then clears the flag so the next VideoRequestOpen sends a request again.
        /// </summary>
        public void VideoRequestClose()
        {
            if (IsMediaOpen)
            {
                mediaPlayerCtl1.StopLive();
                mediaPlayerCtl1.MediaClear();
                mainSystem.RequestMediaClose(1);
                IsMediaOpen = false;
            }
        }
        #endregion

        /// <summary>
        /// Clears the player and removes both main-system handlers. Removing a new delegate
        /// instance works because delegates built from the same instance and method compare equal.
        /// </summary>
        private void CameraInfomation_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            mediaPlayerCtl1.Clear();

            if (mainSystem != null)
            {
                mainSystem.Mediaresponse -= new SETUP_UI.Common.Main.MainSystem.MediaResponse(Media_UIEvent);

                mainSystem.UIEvent -= new SETUP_UI.Common.Main.MainSystem.UIEventSink(mainSystem_UIEvent);
            }

        }

        /// <summary>
        /// Subscribes on every Loaded; the matching removal in Unloaded keeps a control that is
        /// loaded again from receiving each event twice.
        /// </summary>
        private void CameraInfomation_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            mainSystem.Mediaresponse += new SETUP_UI.Common.Main.MainSystem.MediaResponse(Media_UIEvent);

            mainSystem.UIEvent += new SETUP_UI.Common.Main.MainSystem.UIEventSink(mainSystem_UIEvent);
        }

        /// <summary>
        /// A CameraChange_Event acts only when e.Data carries the uid of the selected camera. If
        /// status bit value 1 is clear, the stream is closed. If it is set, the stream opens only
        /// when video_on is 1, covert_on is 0 and is_activated is 1; otherwise the current state is
        /// kept. A VideoInfoChange_OK is not filtered by camera, and it closes and reopens the
        /// stream of the selected camera.
        /// </summary>
        void mainSystem_UIEvent(object sender, SETUP_UI.Common.UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.CameraChange_Event:
                    VNP_CAMERA camera = mainSystem.GetObject((uint)e.Data) as VNP_CAMERA;

                    if (camera != null && SelectCameraUid == camera.uid)
                    {
                        if ((camera.status & 1) == 0)
                        {
                            VideoRequestClose();
                        }
                        else
                        {
                            if ((camera.video_on == 1) && (camera.covert_on == 0) && (camera.is_activated == 1))
                            {
                                VideoRequestOpen();
                            }
                        }
                    }
                    break;

                case UI_RESPONSE.VideoInfoChange_OK:
                    VideoRequestClose();
                    VideoRequestOpen();
                    break;
            }
        }

        /// <summary>
        /// A dependency property may be set only on the control's own thread, so the new text is
        /// queued through the Dispatcher; the codec handler below does the same.
        /// </summary>
        private void mediaPlayerCtl1_ImageResolutionChanged(string message)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CameraResolution = message;
            }));
        }

        private void mediaPlayerCtl1_ImageCodecChanged(string message)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CameraVideoFormat = message;
            }));
        }

        /// <summary>
        /// For MEDIAOPEN_OK, e.Data must be an int array of at least five entries, in the order
        /// tile id, camera id, codec type, width, height; the array allocated first is simply
        /// replaced by the cast. Every other description is ignored.
        /// </summary>
        private void Media_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.MEDIAOPEN_OK:
                    int[] info = new int[5];
                    info = (int[])e.Data;
                    int tileid = (int)info[0];
                    int cameraId = (int)info[1];
                    int codecType = (int)info[2];
                    int width = (int)info[3];
                    int height = (int)info[4];
                    StartLive(tileid, cameraId, codecType, width, height);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Index 0 selects profile 1 and index 1 selects profile 2. Any other index, including -1
        /// when nothing is selected, leaves the stream as it is. The close comes first because
        /// VideoRequestOpen does nothing while IsMediaOpen is true.
        /// </summary>
        private void rb_WebVideoSource_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (cb_WebVideoSource.SelectedIndex == 0)
            {
                VideoRequestClose();
                CameraSelectProfile1 = true;
                CameraSelectProfile2 = false;
                VideoRequestOpen();
            }
            else if (cb_WebVideoSource.SelectedIndex == 1)
            {
                VideoRequestClose();
                CameraSelectProfile1 = false;
                CameraSelectProfile2 = true;
                VideoRequestOpen();
            }
        }

        /// <summary>
        /// The close must come before the open so that the IsMediaOpen guard lets the new request
        /// through; the profile flags change between the two calls.
        /// </summary>
        private void rb_VideoSource1_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            {
                VideoRequestClose();
                CameraSelectProfile1 = true;
                CameraSelectProfile2 = false;
                VideoRequestOpen();
            }
        }

        /// <summary>
        /// Mirrors the source 1 handler with the profile flags reversed, keeping the same
        /// close-then-open order.
        /// </summary>
        private void rb_VideoSource2_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            {
                VideoRequestClose();
                CameraSelectProfile1 = false;
                CameraSelectProfile2 = true;
                VideoRequestOpen();
            }
        }

        /// <summary>
        /// The selected uid must resolve to a VNP_CAMERA. If the camera has no disk assigned (disk
        /// 0), a translated two-line warning is shown and nothing is sent. Otherwise the buttons
        /// switch to the recording state before the Start command goes out, without waiting for any
        /// reply.
        /// </summary>
        private void btn_RecordStart_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            VNP_CAMERA camera = mainSystem.GetObject(SelectCameraUid) as VNP_CAMERA;


            if (camera.disk == 0)
            {
                string autoStartMessage = string.Format("{0}\r\n{1}",
                                                        MultilingualOperation.GetTransText("Failed to start recording."),
                                                        MultilingualOperation.GetTransText("No disk is assigned."));

                WindowManager.ShowWindow(ButtonType.OK, WindowType.Warning, new string[] { autoStartMessage });
                return;
            }

            this.btn_RecordStart.Background = brushStartDim;
            this.btn_RecordStart.IsEnabled = false;
            this.btn_RecordStop.Background = brushEndNormal;
            this.btn_RecordStop.IsEnabled = true;
            registerSystem.CameraRecordingControl(SelectCameraUid, "Start");
            CameraRecording = 1;
        }

        /// <summary>
        /// Sends only the Stop command; the buttons keep their recording state until
        /// SetEnableControls or SetCameraDataInfo runs again.
        /// </summary>
        private void btn_RecordStop_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            registerSystem.CameraRecordingControl(SelectCameraUid, "Stop");
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property only when a handler is attached. The
        /// dependency properties above notify their bindings through WPF and never call this
        /// method.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region MultilingualHandler
        /// <summary>
        /// Called from the constructor. Each call also resets the resolution and format texts to
        /// the translated 'Not Available', discarding any values the player has reported.
        /// </summary>
        public void SetLanguage()
        {
            CameraResolution = MultilingualOperation.GetTransText("Not Available");
            CameraVideoFormat = MultilingualOperation.GetTransText("Not Available");

            tbName.Text = MultilingualOperation.GetTransText("Name");
            tbDescription.Text = MultilingualOperation.GetTransText("Description");
            tbResolution.Text = MultilingualOperation.GetTransText("Resolution");
            tbVideoFormat.Text = MultilingualOperation.GetTransText("Video Format");
            tbPtz.Text = MultilingualOperation.GetTransText("PTZ");
            tbAudio.Text = MultilingualOperation.GetTransText("Audio");
            tb_WebVideoSource.Text = MultilingualOperation.GetTransText("Web Viewer Video Source");
            rb_VideoSource1.Content = MultilingualOperation.GetTransText("Live Streaming Video Source 1");
            rb_VideoSource2.Content = MultilingualOperation.GetTransText("Live Streaming Video Source 2");
            tbRecordSource.Text = MultilingualOperation.GetTransText("Recording Video Source");
        }
        #endregion
    }
}
