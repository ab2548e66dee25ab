namespace WEB_CLIENT_CC.SearchControls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Threading;
    using LangLib_SL;
    using DataMan.Diagnostics;
    using DataMan.Commons;
    using WEB_CLIENT_CC.Common;
    using WEB_CLIENT_CC.GTileContainer;
    using WEB_CLIENT_CC.LayoutControls;
    using DataMan.Structs;

    public partial class CustomOneTimeline : UserControl
    {
        #region EventHandlerDeclare

        // 미디어 컨트롤
        // 해당 동영상 타일에 미디어 제어 이벤트 발생
        public event SetMediaControlEventHandler SetSearchMediaControl;

        // 해당 동영상 타일에 미타임라인 제어 이벤트 발생
        public event SetTimelineEventHandler SetSearchTimeLineControl;

        // 미디어 일시정지 상태 변경
        public event MediaPauseStateEventHandler MediaPauseState;

        // 타임슬라이더 움직임 방지
        public event SetTimeCustomSliderEnableEventHandler SetTimeCustomSliderEnable;

        // 타임 슬라이더 변화
        public event SetTimelineValueChangedEventHandler SetTimelineValueChanged;

        /// <summary>
        /// Raised by cb_Track_SelectionChanged with the track value stored at the selected combo
        /// index, and only when a handler is attached.
        /// </summary>
        public event SetSearchTimeTrackIDChangedEventHandler SetSearchTimeTrackIDChanged;
        #endregion

        #region Declares

        /// <summary>
        /// Day used to turn slider seconds back into a full local DateTime; the click handlers read
        /// only its Year, Month and Day, and ConvertTimetoDateTime sets it from a time_t. It also
        /// feeds the slider's SelectTime and the DST end-day checks.
        /// </summary>
        public DateTime SearchDatetime;
        /// <summary>
        /// Start of the DST period, copied from OpenTileDateTimelineData; SetTimeLineNodataPoint
        /// treats the hour starting here on its date specially, and the left-click handler tests
        /// gap clicks against the span from here to DSTEndDate.
        /// </summary>
        public DateTime DSTStartDate;
        /// <summary>
        /// End of the DST period; the hour starting at its Hour on its date is where the click
        /// handlers may open the DST context menu and where SetDisplayRecordAreaDateTimeData may
        /// add a "DstArea" box.
        /// </summary>
        public DateTime DSTEndDate;
        /// <summary>
        /// UTC time_t of the last position asked for. SetTileVideoTime resets it to the frame time
        /// on every update, so FIRST, LAST, NEXT and PREV can tell whether the previous request has
        /// been answered yet.
        /// </summary>
        public uint LastRequestTime = 0;
        /// <summary>
        /// UTC time_t of the frame shown most recently, from SetTileVideoTime; speed, pause and
        /// step commands are sent relative to it.
        /// </summary>
        public uint GmtframeTime = 0;
        /// <summary>
        /// While true, Timeline_ValueChanged pins the slider to 0 and left clicks on the slider are
        /// ignored. TimeLineClear sets it.
        /// </summary>
        public bool IsTimelineValueReset = false;
        /// <summary>
        /// Set when new record data is loaded; TimeLineClear acts only while it is true and then
        /// clears it, so each load resets the slider once.
        /// </summary>
        public bool IsRecordSearchTimeBoxReset = false;
        /// <summary>
        /// Copy of the IsDsttime flag of the loaded timeline data; it selects the DST builder in
        /// SetDisplayRecordAreaDateTimeData and the DST checks in the click handlers.
        /// </summary>
        public bool IsDaylightSavingtime = false;
        /// <summary>
        /// True while a user click or drag owns the thumb position; SetTileVideoTime then stops
        /// moving the thumb with the video. The DST-end branches of the click handlers clear it in
        /// some cases and set it again before opening the context menu.
        /// </summary>
        public bool IsTimelineSliderDTime = false;
        /// <summary>
        /// When true, clicks inside recorded boxes and gap snapping in SetTimeLineNodataPoint issue
        /// no playback request.
        /// </summary>
        public bool IsTimelineSliderCTime = false;
        /// <summary>
        /// When true, Timeline_ValueChanged leaves the time text alone.
        /// </summary>
        public bool IsDispalyTimerCheck = false;
        /// <summary>
        /// Forward speed multiplier, doubled by each FF press; 0 while reverse play or pause is
        /// active.
        /// </summary>
        public int VideoPlaySpeed = 1;
        /// <summary>
        /// Reverse speed multiplier, negative and doubled by each FR press; 0 while forward play or
        /// pause is active.
        /// </summary>
        public int VideoREVPlaySpeed = -1;
        // 마지막으로 실행되고 있는 Tile ID
        private int current_tile_id;

        /// <summary>
        /// time_t of the first recorded media, set by OpenMediaFirstLastTime; FIRST seeks to it and
        /// PREV falls back to it near the start. FIRST converts it with UtcTime_tToLocalTime_t, so
        /// it is handled as UTC.
        /// </summary>
        private uint TempFirst = 0;
        /// <summary>
        /// time_t of the last recorded media, the target of LAST and of NEXT near the end.
        /// </summary>
        private uint TempLast = 0;
        /// <summary>
        /// Local frame time from SetTileVideoTime; it is only stored.
        /// </summary>
        private DateTime LocalframeTime;
        
        /// <summary>
        /// Flat list of recorded segment bounds as UTC time_t, holding the start and end of each
        /// segment in turn, so even positions are starts and odd positions are ends. Rebuilt by
        /// SetDisplayRecordAreaUtcTimeData.
        /// </summary>
        private ObservableCollection<uint> TimelineUtcTimeData = new ObservableCollection<uint>();
        /// <summary>
        /// Recorded boxes for the loaded day, with StartP and EndP in seconds since local midnight,
        /// plus an optional "DstArea" marker box. Left clicks test against these to choose between
        /// direct playback and snapping to the nearest recording.
        /// </summary>
        private ObservableCollection<EventBoxMetaData> RecordSearchTimeOriginalMetaData 
                                                    = new ObservableCollection<EventBoxMetaData>();

        /// <summary>
        /// Raw segments as object arrays holding a start DateTime at [0] and an end DateTime at
        /// [1]; context_selectdata tests the chosen UTC time against them.
        /// </summary>
        private List<object[]> UtcRecordTimeData = new List<object[]>();

        // Timeline의 LockState
        private bool IsTimelineLock = false;
        /// <summary>
        /// Last state pushed through IsMediaControlEnable. Its TileStateType decides in
        /// MediaStatePaly whether a click seeks or plays at a speed, and TileStateSpeed supplies
        /// that speed.
        /// </summary>
        private TileMediaState ControlStateData = new TileMediaState();
        /// <summary>
        /// Second of the local day currently playing, updated with each frame; zoom, pan and
        /// default-mode requests report it so the owner can keep it in view.
        /// </summary>
        private double SelectedVideoLocalTime;
        /// <summary>
        /// Slider range saved just before a RuningMode request; OpenTileTimelineStateData compares
        /// the answer with it to decide whether the ticks need redrawing.
        /// </summary>
        private double preTimelineMinValue;
        private double preTimelineMaxValue;

        /// <summary>
        /// One-shot timer: RunningTimelineCheck starts it and its tick handler stops it, so at most
        /// one follow-the-video check is pending at a time.
        /// </summary>
        private DispatcherTimer TileIdCheck_Timer = new DispatcherTimer();
        /// <summary>
        /// Time zone data for every local/UTC conversion in this class; replaced by
        /// GetDaylightSavingTimeData, which also hands it to the slider.
        /// </summary>
        private GTileContainer.WEB_RES_TIMEZONE_INFO _timezone_info = new GTileContainer.WEB_RES_TIMEZONE_INFO();
        /// <summary>
        /// Last time text shown by OverPickerTimeDisplay, restored when a DateTime with year 1
        /// arrives.
        /// </summary>
        private string Ptime = "";
        /// <summary>
        /// Overlap track data; m_nTrack gives the number of combo entries and m_nTrackValue maps a
        /// combo index to a track ID.
        /// </summary>
        public VNP_OVERLAP_TRACK _OverlapTrack = null;
        /// <summary>
        /// Track ID that SetOverlapTrackComboStatus looks for among the track values when choosing
        /// the combo selection.
        /// </summary>
        public int _OverlapTrackID = -1;
        #endregion


        #region Public Area!!

        /// <summary>
        /// Wires the buttons, slider and combo box to their handlers and puts the control in its
        /// idle state: controls covered by ControlEnableChangedBox, pan and zoom buttons off, and
        /// the timeline locked to follow playback.
        /// </summary>
        public CustomOneTimeline()
        {
            InitializeComponent();
            // The tooltip text is queued on the dispatcher, so it is applied after the constructor
            // returns.
            DefaultMediaControlButtonTooltip();
            // The box stays visible until Connect collapses it.
            ControlEnableChangedBox.Visibility = System.Windows.Visibility.Visible;

            // Event 연결
            BTN_TimeEextend.Click += new RoutedEventHandler(this.TimeSizeChanged);
            // Both zoom buttons share TimeSizeChanged and both pan buttons share TimelineTimeMove;
            // the handlers tell them apart by Name, so renaming a button in XAML changes behavior.
            BTN_TimeSizeReduction.Click += new RoutedEventHandler(this.TimeSizeChanged);
            BTN_TimelineMoveLeft.Click += new RoutedEventHandler(this.TimelineTimeMove);
            BTN_TimelineMoveRight.Click += new RoutedEventHandler(this.TimelineTimeMove);
            TimelineTimeDisplay.Loaded += new RoutedEventHandler(this.TimelineTimeDisplay_Loaded);

            // Button Disable 초기화
            TimeButtonIsEnabled(false);

            // Every media button goes to SEARCH_CONTROL, which switches on the button's Tag, so
            // each Tag must hold one of FF, FR, FIRST, LAST, PAUSE, PLAY, REV_PLAY, NEXT or PREV.
            BTN_FF.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_FIRST.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_FR.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_LAST.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_PAUSE.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_PLAY.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_REV_PLAY.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_NEXT.Click += new RoutedEventHandler(this.SEARCH_CONTROL);
            BTN_PREV.Click += new RoutedEventHandler(this.SEARCH_CONTROL);

            // The zoom buttons stay off until TimeSizebuttonEnablecnaged or
            // OpenTileTimelineStateData turns them on for the current range.
            BTN_TimeSizeReduction.IsEnabled = false;
            BTN_TimeEextend.IsEnabled = false;

            CustomTimeLineSlider.SetSearchTimeLineControl += new SetTimeEventHandler(this.CustomTimeLineSlider_SetSearchTimeLineControl);
            // Each thumb move updates the time text through Timeline_ValueChanged.
            CustomTimeLineSlider.ValueChanged += this.Timeline_ValueChanged;
            CustomTimeLineSlider.CustomTimelineValueChanged += new RoutedPropertyChangedEventHandler<double>(this.CustomTimeLineSlider_CustomTimelineValueChanged);
            // SliderLeftMouseDown carries the click position, from which SetLineClickSliderValue
            // derives the second of day.
            CustomTimeLineSlider.SliderLeftMouseDown += new SliderLeftMouseDownEventHandler(this.CustomTimeLineSlider_SliderLeftMouseDown);
            CustomTimeLineSlider.MouseRightButtonDown += new MouseButtonEventHandler(this.CustomTimeLineSlider_MouseRightButtonDown);
            CustomTimeLineSlider.MouseRightButtonUp += new MouseButtonEventHandler(this.CustomTimeLineSlider_MouseRightButtonUp);
            ToolTipService.SetToolTip(this.cb_LockToggle, MultilingualOperation.GetTransText("Lock/Unlock the timeline"));
            // IsChecked is set before the Checked handler is attached, so TimelineLockState does
            // not run here; the lock field is set directly and the toggle keeps its default color
            // until the first change.
            cb_LockToggle.IsChecked = true;
            this.IsTimelineLock = true;
            cb_LockToggle.Checked += new RoutedEventHandler(cb_LockToggle_Checked);
            cb_LockToggle.Unchecked += new RoutedEventHandler(cb_LockToggle_Unchecked);
            cb_Track.SelectionChanged += new SelectionChangedEventHandler(cb_Track_SelectionChanged);

        }

        
        #endregion

        #region Buttons Click Events


        /// <summary>
        /// Works out the speed byte for a command and updates the forward and reverse counters. FF
        /// during forward play doubles VideoPlaySpeed through 2, 4 up to 64; the next press gives
        /// 128, which the cast turns into -128, so it restarts at 2. FR runs -2, -4 up to -64, and
        /// the -128 step likewise restarts at -2. Switching direction zeroes the other counter, so
        /// the next press in that direction starts again from ±1 and yields ±2. PAUSE returns 0 and
        /// any unknown mode returns the forward counter.
        /// </summary>
        private sbyte PlaySpeedControl(string Mode)
        {
            sbyte VideoSpeed = 0;

            switch (Mode)
            {
                case "FF":
                    // A paused or reversing tile restarts forward doubling from 1, so the first FF
                    // press sends 2.
                    if (VideoPlaySpeed <= 0)
                        VideoPlaySpeed = 1;

                    VideoREVPlaySpeed = 0;

                    VideoPlaySpeed = VideoPlaySpeed * 2;
                    VideoSpeed = (sbyte)VideoPlaySpeed;

                    if (VideoSpeed == -128)
                    {
                        VideoSpeed = 2;
                        VideoPlaySpeed = 2;
                    }
                    break;

                case "FR":
                    // From pause or forward play, reverse doubling restarts at -1, so the first FR
                    // press sends -2.
                    if (VideoREVPlaySpeed >= 0)
                        VideoREVPlaySpeed = -1;

                    VideoPlaySpeed = 0;

                    VideoREVPlaySpeed = VideoREVPlaySpeed * 2;
                    VideoSpeed = (sbyte)VideoREVPlaySpeed;

                    // Here -128 fits in sbyte, but the same test caps reverse speed at -64 and
                    // wraps it to -2.
                    if (VideoSpeed == -128)
                    {
                        VideoSpeed = -2;
                        VideoREVPlaySpeed = -2;
                    }
                    break;

                case "PLAY":
                    // PLAY and REV_PLAY reset both counters to ±1, so a following FF or FR starts
                    // at ±2.
                    VideoPlaySpeed = 1;
                    VideoREVPlaySpeed = -1;
                    VideoSpeed = (sbyte)VideoPlaySpeed;
                    break;

                case "REV_PLAY":
                    VideoPlaySpeed = 1;
                    VideoREVPlaySpeed = -1;
                    VideoSpeed = (sbyte)VideoREVPlaySpeed;
                    break;

                case "PAUSE":
                    // The return value stays 0 for PAUSE; both counters are zeroed so the next FF
                    // or FR restarts its sequence.
                    VideoPlaySpeed = 0;
                    VideoREVPlaySpeed = 0;
                    break;

                default:
                    VideoSpeed = (sbyte)VideoPlaySpeed;
                    break;
            }

            return VideoSpeed;
        }

        /// <summary>
        /// Handles every media button. The button's Tag chooses the command; each branch sends it
        /// through SetSearchControl and then tells the owner, through SetTimeCustomSliderEnable,
        /// whether the slider tracks a speed or is under device control. sender must be a Button
        /// with a non-null Tag, or reading the Tag throws.
        /// </summary>
        private void SEARCH_CONTROL(object sender, RoutedEventArgs e)
        {
            Button tmp = sender as Button;
            sbyte PlaySpeed = 0;
        
            switch ((tmp.Tag).ToString())
            {
                case "FF":
                    // Speed commands start from the current frame time, so playback changes rate
                    // from where it is.
                    PlaySpeed = PlaySpeedControl("FF");
                    SetSearchControl(Protocol_Type.VideoSpeed, GmtframeTime,
                        PlaySpeed, 1, 0);
                    SetTimeCustomSliderEnable(Protocol_Type.VideoSpeed, PlaySpeed);
                    break;

                case "FR":
                    PlaySpeed = PlaySpeedControl("FR");
                    SetSearchControl(Protocol_Type.VideoSpeed, GmtframeTime,
                        PlaySpeed, 1, 0);
                    SetTimeCustomSliderEnable(Protocol_Type.VideoSpeed, PlaySpeed);
                    break;

                case "FIRST":
                    // Seeks only when the last requested position is more than one second past the
                    // first recording, so repeated clicks at the start send nothing. Both operands
                    // are uint, so a LastRequestTime below TempFirst wraps to a large difference
                    // and still seeks.
                    if (LastRequestTime - TempFirst > 1)
                    {
                        // The final 1 marks this seek as FIRST for the owner; LAST passes 2 and
                        // all other commands 0.
                        SetSearchControl(Protocol_Type.SeekTime, TempFirst, 0, 1, 1);
                        SetTimeCustomSliderEnable(Protocol_Type.DeviceControl, 0);

                        // In locked mode the view is moved to the first recording at once rather
                        // than waiting for the five-second follow timer.
                        if (IsTimelineLock)
                        {
                            // The slider returns an object array whose [0] is an int and [1] the
                            // box collection; the casts below rely on that layout.
                            object[] DaySavingTimeisCheckData = CustomTimeLineSlider.DateRecordSearchTimelineColorBox();

                            if (SetTimelineValueChanged != null)
                            {
                                int IsCheckDaylightSavingTime = (int)DaySavingTimeisCheckData[0];
                                // Range size in hours: a one-hour view from 3600 to 7200 gives 1,
                                // the full day 24.
                                double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;
                                ObservableCollection<EventBoxMetaData> Metadata = (ObservableCollection<EventBoxMetaData>)DaySavingTimeisCheckData[1];
                                // TempFirst is UTC; converting it to local time and keeping only
                                // the time of day gives the slider second, so 08:15:30 becomes
                                // 29730.
                                long timer = Converter.UtcTime_tToLocalTime_t(TempFirst, _timezone_info);
                                DateTime CurrentEndTime = Converter.Time_tToDateTime((uint)timer);
                                double Current_Time_T = new TimeSpan(CurrentEndTime.Hour, CurrentEndTime.Minute, CurrentEndTime.Second).TotalSeconds;
                                SetTimelineValueChanged(CustomLineMode.FirstTimeMoveMode, current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                                        timelinesize, Current_Time_T, Metadata, IsTimelineLock);

                                // Marks the request as one second past the target; the next frame
                                // update overwrites this through SetTileVideoTime. It is set only
                                // when a handler is attached.
                                LastRequestTime = TempFirst + 1;
                            }

                            // Ticks are cleared before being regenerated for the new range; every
                            // range change in this class repeats this pair in this order.
                            CustomTimeLineSlider.TimeListClear();
                            CustomTimeLineSlider.ChangedTicks();
                        }
                    }
                    break;

                case "LAST":
                    // Mirror of FIRST: seeks only when the last request is more than one second
                    // before the last recording.
                    if (TempLast - LastRequestTime > 1)
                    {
                        SetSearchControl(Protocol_Type.SeekTime, TempLast, 0, 1, 2);

                        SetTimeCustomSliderEnable(Protocol_Type.DeviceControl, 0);

                        if (IsTimelineLock)
                        {
                            object[] DaySavingTimeisCheckData = CustomTimeLineSlider.DateRecordSearchTimelineColorBox();

                            if (SetTimelineValueChanged != null)
                            {
                                int IsCheckDaylightSavingTime = (int)DaySavingTimeisCheckData[0];
                                double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;
                                ObservableCollection<EventBoxMetaData> Metadata = (ObservableCollection<EventBoxMetaData>)DaySavingTimeisCheckData[1];
                                // Same UTC-to-local time-of-day conversion as FIRST, applied to
                                // the last recording.
                                long timer = Converter.UtcTime_tToLocalTime_t(TempLast, _timezone_info);
                                DateTime CurrentEndTime = Converter.Time_tToDateTime((uint)timer);
                                double Current_Time_T = new TimeSpan(CurrentEndTime.Hour, CurrentEndTime.Minute, CurrentEndTime.Second).TotalSeconds;
                                SetTimelineValueChanged(CustomLineMode.LastTimeMoveMode, current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                                        timelinesize, Current_Time_T, Metadata, IsTimelineLock);

                                LastRequestTime = TempLast - 1;
                            }

                            CustomTimeLineSlider.TimeListClear();
                            CustomTimeLineSlider.ChangedTicks();
                        }
                    }
                    break;

                case "PAUSE":
                    PlaySpeed = PlaySpeedControl("PAUSE");

                    // Pause goes out as a DeviceControl message with speed 0 at the current frame
                    // time.
                    SetSearchControl(Protocol_Type.DeviceControl, GmtframeTime, PlaySpeed,
                        1, 0);
                    // MediaPauseState and SetTimeCustomSliderEnable are raised without a null
                    // check, so the owner must handle both before any button is pressed.
                    MediaPauseState(true);
                    SetTimeCustomSliderEnable(Protocol_Type.DeviceControl, 0);
                    break;

                case "PLAY":
                    PlaySpeed = PlaySpeedControl("PLAY");

                    SetSearchControl(Protocol_Type.VideoSpeed, GmtframeTime, PlaySpeed,
                        1, 0);
                    // The 1 here and the -1 for REV_PLAY tell the owner the direction of
                    // normal-speed play.
                    SetTimeCustomSliderEnable(Protocol_Type.VideoSpeed, 1);
                    break;

                case "REV_PLAY":
                    PlaySpeed = PlaySpeedControl("REV_PLAY");

                    SetSearchControl(Protocol_Type.VideoSpeed, GmtframeTime, PlaySpeed,
                        1, 0);
                    SetTimeCustomSliderEnable(Protocol_Type.VideoSpeed, -1);
                    break;

                case "NEXT":

                    // Steps one frame forward unless the current frame is within two seconds of
                    // the last recording, where it seeks to the last recording instead.
                    if (GmtframeTime < TempLast - 2)
                    {
                        // LastRequestTime equals the frame time only when no step is waiting for
                        // an answer, since SetTileVideoTime resets it on each frame. Then a step
                        // is sent from one second past the frame and LastRequestTime moves ahead.
                        // A click while a step is pending sends nothing and only resyncs
                        // LastRequestTime, so the click after that sends again.
                        if (GmtframeTime - LastRequestTime == 0)
                        {
                            LastRequestTime = GmtframeTime + 1;
                            SetSearchControl(Protocol_Type.StepForwardOfNextIndex, GmtframeTime + 1, 0, 1, 0);
                        }
                        else
                        {
                            LastRequestTime = GmtframeTime;
                        }
                    }
                    else
                    {
                        // Near the end the request is recorded one second before TempLast,
                        // matching the LAST handling.
                        LastRequestTime = TempLast - 1;
                        SetSearchControl(Protocol_Type.SeekTime, TempLast, 0, 1, 0);
                    }

                    
                    SetTimeCustomSliderEnable(Protocol_Type.DeviceControl, 0);
                    break;

                case "PREV":

                    // Mirror of NEXT near the start: within two seconds of the first recording it
                    // seeks to TempFirst instead of stepping.
                    if (GmtframeTime > TempFirst + 2)
                    {
                        if (LastRequestTime - GmtframeTime == 0)
                        {
                            LastRequestTime = GmtframeTime + 1;
                            // The backward step is also requested from one second past the current
                            // frame, and LastRequestTime moves the same way as for NEXT.
                            SetSearchControl(Protocol_Type.StepBackOfPreviousIndex, GmtframeTime + 1, 0, 1, 0);
                        }
                        else
                        {
                            LastRequestTime = GmtframeTime;
                        }
                    }
                    else
                    {
                        LastRequestTime = TempFirst + 1;
                        SetSearchControl(Protocol_Type.SeekTime, TempFirst, 0, 1, 0);
                    }

                    SetTimeCustomSliderEnable(Protocol_Type.DeviceControl, 0);
                    break;
            }
        }

        #endregion

        #region Time Line Operation Methods

        /// <summary>
        /// Maps a click's X pixel to a slider value by linear interpolation over the visible range,
        /// clamped at 0. For example, a range of 3600 to 7200, a width of 600 px and a click at x =
        /// 150 give 3600 × 150 / 600 + 3600 = 4500.
        /// </summary>
        private double SetLineClickSliderValue(PositionEventArgs e)
        {
            double timemax = this.CustomTimeLineSlider.Maximum - this.CustomTimeLineSlider.Minimum;
            double PlayValue = (timemax * e.Position.X) / this.CustomTimeLineSlider.ActualWidth + this.CustomTimeLineSlider.Minimum;

            if (PlayValue < 0)
                PlayValue = 0;

            return PlayValue;
        }

        /// <summary>
        /// Asks the owner to change the zoom. The control sends only the mode, the current range,
        /// its size in hours, the playing second and the box data; the owner computes the new range
        /// and answers through OpenTileTimelineStateData. Ticks are cleared and redrawn afterwards
        /// whether or not a handler is attached.
        /// </summary>
        private void TimelineSizeDisplayChanged(CustomLineMode Mode, double MaxValue)
        {
            double Max = this.CustomTimeLineSlider.Maximum;
            double Min = this.CustomTimeLineSlider.Minimum;
            object[] DaySavingTimeisCheckData = CustomTimeLineSlider.DateRecordSearchTimelineColorBox();

            if (SetTimelineValueChanged != null)
            {
                int IsCheckDaylightSavingTime = (int)DaySavingTimeisCheckData[0];
                double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;
                ObservableCollection<EventBoxMetaData> Metadata = (ObservableCollection<EventBoxMetaData>)DaySavingTimeisCheckData[1];
                SetTimelineValueChanged(Mode, current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                        timelinesize, SelectedVideoLocalTime, Metadata, IsTimelineLock);
            }

            CustomTimeLineSlider.TimeListClear();
            CustomTimeLineSlider.ChangedTicks();
        }

        /// <summary>
        /// Same request for panning left or right, built from the slider's own range and the
        /// playing second. Any exception is rethrown unchanged to the button handler.
        /// </summary>
        private void TimelineTimeMoveChanged(CustomLineMode Mode, double MaxValue, double MinVlaue)
        {
            try
            {
                object[] DaySavingTimeisCheckData = CustomTimeLineSlider.DateRecordSearchTimelineColorBox();

                if (SetTimelineValueChanged != null)
                {
                    int IsCheckDaylightSavingTime = (int)DaySavingTimeisCheckData[0];
                    ObservableCollection<EventBoxMetaData> Metadata = (ObservableCollection<EventBoxMetaData>)DaySavingTimeisCheckData[1];
                    double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;
                    SetTimelineValueChanged(Mode, current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                            timelinesize, SelectedVideoLocalTime, Metadata, IsTimelineLock);
                }

                CustomTimeLineSlider.TimeListClear();
                CustomTimeLineSlider.ChangedTicks();
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Zoom buttons. Nothing happens while the selected tile's status is COVERT. Zoom out is
        /// refused when the view already spans more than a day or is exactly 0 to 86400; zoom in is
        /// refused once the view is one hour wide, the smallest step. Otherwise the owner is asked
        /// for the new range, and exceptions are written to the debug log with the base stack
        /// trace.
        /// </summary>
        private void TimeSizeChanged(Object sender, RoutedEventArgs e)
        {
            TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();

            if (tileinfo._status == TILE_STATUS.COVERT)
            {
                return;
            }

            Button ControlButtonTag = (Button)sender;

            try
            {
                if ((ControlButtonTag.Name).ToString() == "BTN_TimeSizeReduction")
                {
                    if (CustomTimeLineSlider.Maximum > 86400)
                    {
                        return;
                    }
                    else if (CustomTimeLineSlider.Maximum == 86400 && CustomTimeLineSlider.Minimum == 0)
                    {
                        return;
                    }

                    TimelineSizeDisplayChanged(CustomLineMode.ReductionMode, 3600);
                }
                else if ((ControlButtonTag.Name).ToString() == "BTN_TimeEextend")
                {
                    if (CustomTimeLineSlider.Maximum == 3600 && CustomTimeLineSlider.Minimum == 0)
                    {
                        return;
                    }

                    double iTimeSize = this.CustomTimeLineSlider.Maximum - this.CustomTimeLineSlider.Minimum;

                    if (iTimeSize == 3600)
                    {
                        return;
                    }

                    TimelineSizeDisplayChanged(CustomLineMode.EextendMode, 3600);
                }
            }
            catch (Exception ex)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}",
                                    ex.GetBaseException().StackTrace, ex));
            }
        }

        /// <summary>
        /// Pan buttons. Right is requested only while the view ends before 86400, the end of the
        /// day; left is always requested here and is kept within the day by the button enabling in
        /// TimelineLockState and OpenTileTimelineStateData.
        /// </summary>
        private void TimelineTimeMove(Object sender, RoutedEventArgs e)
        {
            Button ControlButtonTag = (Button)sender;

            if ((ControlButtonTag.Name).ToString() == "BTN_TimelineMoveRight")
            {
                if (this.CustomTimeLineSlider.Maximum < 86400.0)
                {
                    TimelineTimeMoveChanged(CustomLineMode.RightMoveMode, 3600, 3600);
                }
            }
            else if ((ControlButtonTag.Name).ToString() == "BTN_TimelineMoveLeft")
            {
                TimelineTimeMoveChanged(CustomLineMode.LeftMoveMode, 3600, 3600);
            }
        }

        /// <summary>
        /// The pan buttons follow the argument only when unlocked; when locked the view follows
        /// playback, so both stay off.
        /// </summary>
        private void TimeButtonIsEnabled(bool IsEnabled)
        {
            if (this.IsTimelineLock == false)
            {
                this.BTN_TimelineMoveLeft.IsEnabled = IsEnabled;
                this.BTN_TimelineMoveRight.IsEnabled = IsEnabled;
            }
            else
            {
                this.BTN_TimelineMoveLeft.IsEnabled = false;
                this.BTN_TimelineMoveRight.IsEnabled = false;
            }
        }

        private void DisplayCurrentTime(TimeSpan Timevalue)
        {

            TimelineTimeDisplay.Text = Converter.TimeSpanToString(Timevalue);
        }

        /// <summary>
        /// Sets translated tooltips on the dispatcher queue. The FF and FR tooltips start at the 2x
        /// multiplier a first press gives; MediaControlButtonTooltip later changes them to show the
        /// next speed.
        /// </summary>
        private void DefaultMediaControlButtonTooltip()
        {
            this.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                {
                    this.BTN_FIRST.ButtonToolTipText = MultilingualOperation.GetTransText("Go to First ");
                    this.BTN_LAST.ButtonToolTipText = MultilingualOperation.GetTransText("Go to Last ");
                    this.BTN_NEXT.ButtonToolTipText = MultilingualOperation.GetTransText("Step Forward ");
                    this.BTN_PAUSE.ButtonToolTipText = MultilingualOperation.GetTransText("Pause ");
                    this.BTN_PLAY.ButtonToolTipText = MultilingualOperation.GetTransText("Play ");
                    this.BTN_PREV.ButtonToolTipText = MultilingualOperation.GetTransText("Step Backward ");
                    this.BTN_REV_PLAY.ButtonToolTipText = MultilingualOperation.GetTransText("Rev Play ");
                    this.BTN_TimelineMoveLeft.ButtonToolTipText = MultilingualOperation.GetTransText("Go to the Previous Timeline ");
                    this.BTN_TimelineMoveRight.ButtonToolTipText = MultilingualOperation.GetTransText("Go to the Next Timeline ");

                    this.BTN_TimeEextend.ButtonToolTipText = MultilingualOperation.GetTransText("Zoom in ");
                    this.BTN_TimeSizeReduction.ButtonToolTipText = MultilingualOperation.GetTransText("Zoom out ");

                    this.BTN_FF.ButtonToolTipText = "x2 " + MultilingualOperation.GetTransText("Speed");
                    this.BTN_FR.ButtonToolTipText = "x-2 " + MultilingualOperation.GetTransText("Speed");
                }));
        }

        /// <summary>
        /// Sends one command to the tile through SetSearchMediaControl, adding the slider's current
        /// event area index. The event is raised without a null check, so a handler must be
        /// attached before any button is pressed.
        /// </summary>
        private void SetSearchControl(byte seekType, uint seektime, sbyte playbackspeed, uint syncRequired, int First_or_Last)
        {
            byte msgType = seekType;
            sbyte speed = playbackspeed;
            uint sync = syncRequired;
            int Sliderindex = CustomTimeLineSlider.GetSearchCurrentEventAreaTimeLineIndex();
            this.SetSearchMediaControl(msgType, Sliderindex, seektime, speed, sync, First_or_Last);
        }

        #endregion

        #region Timelie Method

        /// <summary>
        /// The interval is in seconds; the Tick handler is attached by RunningTimelineCheck, not
        /// here.
        /// </summary>
        private void TileIdCheckTimer_Start(int interval = 5)
        {
            //Timer가 동작하는 Timer를 생성하고 시작함
            TileIdCheck_Timer.Interval = TimeSpan.FromSeconds(interval);
            TileIdCheck_Timer.Start();
        }

        private void TileIdCheckTimer_Stop()
        {
            TileIdCheck_Timer.Stop();
        }

        /// <summary>
        /// Sends a play request for a local time: the time is converted to UTC time_t with the
        /// current time zone, then TileStateType picks the message. State 2 replays at the tile's
        /// current speed, so fast play keeps its rate at the new point; states 1, 4, 5 and 6 only
        /// seek, with speed 0; any other state plays forward at 1x. Every case passes true and
        /// index 0, and SetSearchTimeLineControl is raised without a null check.
        /// </summary>
        private void MediaStatePaly(DateTime tempTime)
        {
            // 좌표에 해당하는 시간에 Play가 되도록 콜백함수 호출
            long GmtTime = Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(tempTime), _timezone_info);

            switch (ControlStateData.TileStateType)
            {
                case 1:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, GmtTime, 0, 0);
                    break;

                case 2:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.VideoSpeed, GmtTime, (sbyte)ControlStateData.TileStateSpeed, 0);
                    break;

                case 4:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, GmtTime, 0, 0);
                    break;

                case 5:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, GmtTime, 0, 0);
                    break;

                case 6:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, GmtTime, 0, 0);
                    break;

                default:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.VideoSpeed, GmtTime, 1, 0);
                    break;
            }
       }

        /// <summary>
        /// Same decision table for a time that is already UTC time_t, used by gap snapping and by
        /// the context menu choices.
        /// </summary>
        private void MediaStatePaly(long temp)
        {
            // 좌표에 해당하는 시간에 Play가 되도록 콜백함수 호출
            switch (ControlStateData.TileStateType)
            {
                case 1:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, temp, 0, 0);
                    break;

                case 2:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.VideoSpeed, temp, (sbyte)ControlStateData.TileStateSpeed, 0);
                    break;

                case 4:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, temp, 0, 0);
                    break;

                case 5:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, temp, 0, 0);
                    break;

                case 6:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.SeekTime, temp, 0, 0);
                    break;

                default:
                    SetSearchTimeLineControl(true, 0, Protocol_Type.VideoSpeed, temp, 1, 0);
                    break;
            }
        }

        /// <summary>
        /// Called on every frame update. Starts the one-shot follow timer if it is idle, and hides
        /// the thumb when the playing second lies outside the visible range, as 7300 does for a
        /// 3600 to 7200 view.
        /// </summary>
        private void RunningTimelineCheck(double currentTimevalue)
        {
            //Timer가 동작하지 않다면
            if (!TileIdCheck_Timer.IsEnabled)
            {
                //Timer 시작
                TileIdCheckTimer_Start(5);

                //Timer가 Tick 했을 때
                EventHandler onTick = null;
                // onTick is declared before the lambda so the lambda can refer to itself. The
                // handler removes itself and stops the timer before running, so later checks
                // attach a fresh handler and none runs twice. It reads SelectedVideoLocalTime at
                // tick time, five seconds after the start, not the value passed in.
                onTick = (s1, r3) =>
                {
                    //Timer 종료
                    TileIdCheck_Timer.Tick -= onTick;
                    TileIdCheckTimer_Stop();
                    RunningTimelineChange(SelectedVideoLocalTime);

                };
                TileIdCheck_Timer.Tick += onTick;
            }

            if (currentTimevalue > this.CustomTimeLineSlider.Maximum || this.CustomTimeLineSlider.Minimum > currentTimevalue)
            {
                this.CustomTimeLineSlider.HorizontalthumbOp(0);
            }
        }

        /// <summary>
        /// Follows the video in locked mode: when the playing second has left the visible range, it
        /// saves that range and asks the owner, in RuningMode, for a range around it. When unlocked
        /// it does nothing, so the user's chosen view stays put.
        /// </summary>
        private void RunningTimelineChange(double currentTimevalue)
        {
            if (this.IsTimelineLock == false)
                return;

            if (this.IsTimelineLock == true)
            {
                //범위값(Maximum,Minimum)이 현재 값보다 크거나 작다면
                if (currentTimevalue > this.CustomTimeLineSlider.Maximum || this.CustomTimeLineSlider.Minimum > currentTimevalue)
                {
                    // Saved so OpenTileTimelineStateData can skip the redraw when the owner
                    // returns the same range.
                    this.preTimelineMinValue = CustomTimeLineSlider.Minimum;
                    this.preTimelineMaxValue = CustomTimeLineSlider.Maximum;

                    object[] DaySavingTimeisCheckData = CustomTimeLineSlider.DateRecordSearchTimelineColorBox();

                    int IsCheckDaylightSavingTime = (int)DaySavingTimeisCheckData[0];
                    ObservableCollection<EventBoxMetaData> Metadata = (ObservableCollection<EventBoxMetaData>)DaySavingTimeisCheckData[1];
                    double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;

                    if (SetTimelineValueChanged != null)
                    {
                        SetTimelineValueChanged(CustomLineMode.RuningMode, current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                                timelinesize, currentTimevalue, Metadata, IsTimelineLock);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a gap in the recordings by jumping to the nearest recording edge.
        /// Dsttime 1 with IsDstTimeArea true moves the UTC click time back one hour for the
        /// repeated hour after DST ends; other values leave it unchanged. With no boxes, or a click
        /// before the first or after the last box edge, nothing happens, so only gaps between
        /// recordings snap. Unless IsTimelineSliderCTime is set, playback starts at the chosen edge
        /// and the owner gets NoDataTimeClickMode with that edge's local second.
        /// </summary>
        private void SetTimeLineNodataPoint(PositionEventArgs e, int Dsttime, bool IsDstTimeArea)
        {
            double Difference = double.MaxValue;
            double findVideo = SetLineClickSliderValue(e);
            // The click second is truncated to whole seconds and placed on the SearchDatetime day.
            TimeSpan PlayTimevalue = new TimeSpan(0, 0, (int)findVideo);
            DateTime tempVal1 = new DateTime(SearchDatetime.Year, SearchDatetime.Month, SearchDatetime.Day, PlayTimevalue.Hours, PlayTimevalue.Minutes, PlayTimevalue.Seconds);
            uint Temp1 = (uint)Converter.DateTimeToTime_t(tempVal1);
            uint GmtDateTime = (uint)Converter.LocalTime_tToUtcTime_t(Temp1, _timezone_info);
            double DoubleVal = 0;

            if (IsDstTimeArea)
            {
                if (Dsttime == 1)
                {
                    GmtDateTime = GmtDateTime - 3600;
                }
            }
            
            // Both this value and each edge compared with it below pass through Time_tToDateTime
            // from UTC time_t, so the nearest-edge comparison is made in the same terms on both
            // sides.
            DateTime tempVal2 = Converter.Time_tToDateTime(GmtDateTime);

            double totalSec = new TimeSpan(tempVal2.Hour
                       , tempVal2.Minute, tempVal2.Second).TotalSeconds;
            double Temptotalsecond = 0;
            uint Current_UtcEndTime = 0;

            //시간 데이터 List(ListBoxStartTime)에서 가장 근접한 시간데이터를 Slider Value에 
            // 삽입하기 위해 계산 하는 부분(총TimeTick 시간(초) 대 선택 Tick의 해당 시간비율(초)


            List<double> RecordSearchData = new List<double>();

            // Every box's start and end go into one list, including a "DstArea" marker if present;
            // its minimum and maximum below bound the span that snapping covers.
            foreach (EventBoxMetaData item in RecordSearchTimeOriginalMetaData)
            {
                RecordSearchData.Add(item.StartP);
                RecordSearchData.Add(item.EndP);
            }

            //Start Time 시간대가 존재할 경우 
            if (tempVal1.Date == DSTStartDate.Date
                && tempVal1.Hour >= DSTStartDate.Hour && tempVal1.Hour < DSTStartDate.Hour + 1)
            {
                // Inside the hour starting at DSTStartDate on its date, the nearest edge is found
                // among the local box edges. A click at 9500 between a box ending at 7200 and one
                // starting at 10800 is 2300 and 1300 away, so 10800 wins; the strict comparison
                // keeps the first of equal distances.
                foreach (double radius in RecordSearchData)
                {
                    double tempVal = (double)radius;
                    TimeSpan tempSpan = new TimeSpan(0, 0, (int)tempVal);
                    double Differencecal = Math.Abs(tempVal - PlayTimevalue.TotalSeconds);

                    if (Differencecal < Difference)
                    {
                        Difference = Differencecal;
                        DateTime TicKNowDateTime = new DateTime(SearchDatetime.Year,
                                                                SearchDatetime.Month,
                                                                SearchDatetime.Day,
                                                                tempSpan.Hours,
                                                                tempSpan.Minutes,
                                                                tempSpan.Seconds);

                        DoubleVal = tempSpan.TotalSeconds;
                        // The chosen local edge is turned back into UTC time_t for the play
                        // request.
                        Current_UtcEndTime = (uint)Converter.LocalTime_tToUtcTime_t(
                                                  Converter.DateTimeToTime_t(TicKNowDateTime), _timezone_info);
                    }
                }
            }
            else //timeArea에서 시작시간(12시 시작 )
            {
                // Elsewhere the nearest edge comes from the UTC segment list; the edge itself
                // becomes the play target and its local time of day becomes the slider second
                // reported to the owner.
                foreach (uint singleData in TimelineUtcTimeData)
                {
                    DateTime tempVal = Converter.Time_tToDateTime(singleData);
                    double MoveTotalSec = new TimeSpan(tempVal.Hour
                                       , tempVal.Minute, tempVal.Second).TotalSeconds;
                    double Differencecal = Math.Abs(MoveTotalSec - totalSec);

                    if (Differencecal < Difference)
                    {
                        Difference = Differencecal;


                        DateTime TickNowDateTime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(singleData, _timezone_info));

                        DateTime TempTestTime = Converter.Time_tToDateTime(singleData);
                        Temptotalsecond = new TimeSpan(TickNowDateTime.Hour
                                       , TickNowDateTime.Minute, TickNowDateTime.Second).TotalSeconds;

                        DoubleVal = Temptotalsecond;

                        Current_UtcEndTime = singleData;
                    }
                }
            }

            // Checked after the search, so with no boxes nothing is sent even if the UTC list
            // produced a candidate.
            if (RecordSearchData.Count == 0)
            {
                return;
            }

            // The click is tested against the earliest and latest box edges: with boxes spanning
            // 3600 to 14400, a click at 2000 or 20000 returns without playing.
            double RecordSearchDataMinTotalSec = RecordSearchData.Min();
            double RecordSearchDataMaxTotalSec = RecordSearchData.Max();

            //초(Second) 대 초(Second Tick)
            if (findVideo < RecordSearchDataMinTotalSec || findVideo > RecordSearchDataMaxTotalSec)
            {
                return;
            }

            if (!IsTimelineSliderCTime)
            {
                // Playback is requested at the UTC edge before the owner is asked to redraw around
                // its local second.
                MediaStatePaly((long)Current_UtcEndTime);

                object[] DaySavingTimeisCheckData = CustomTimeLineSlider.DateRecordSearchTimelineColorBox();

                if (SetTimelineValueChanged != null)
                {
                    int IsCheckDaylightSavingTime = (int)DaySavingTimeisCheckData[0];
                    double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;
                    ObservableCollection<EventBoxMetaData> Metadata = (ObservableCollection<EventBoxMetaData>)DaySavingTimeisCheckData[1];
                    SetTimelineValueChanged(CustomLineMode.NoDataTimeClickMode, current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                            timelinesize, DoubleVal, Metadata, IsTimelineLock);
                }

                CustomTimeLineSlider.TimeListClear();
                CustomTimeLineSlider.ChangedTicks();
            }
        }

        /// <summary>
        /// Groups the UTC edge list into [start, end] pairs of UTC time-of-day seconds, relying on
        /// the list alternating start and end. A trailing value without a partner is dropped. Edges
        /// at 01:00:00 and 02:30:00 UTC give one pair {3600, 9000}.
        /// </summary>
        private List<double[]> DataUtcTime()
        {
            List<double[]> SearchingTimeSpanList = new List<double[]>();
            List<double> SearchingTimeSpan = new List<double>();

            foreach (uint data in TimelineUtcTimeData)
            {
                DateTime tempVal = Converter.Time_tToDateTime(data);
                double MoveTotalSec = new TimeSpan(tempVal.Hour
                                                    , tempVal.Minute, tempVal.Second).TotalSeconds;
                SearchingTimeSpan.Add(MoveTotalSec);

                if (SearchingTimeSpan.Count == 2)
                {
                    SearchingTimeSpanList.Add(SearchingTimeSpan.ToArray());
                    SearchingTimeSpan.Clear();
                }
            }

            return SearchingTimeSpanList;
        }


        #endregion

        #region Look Time Start/Stop
        /// <summary>
        /// Applies the lock toggle. Unlocked, the toggle turns red and the pan buttons are enabled
        /// by where the view sits: neither for the full day 0 to 86400, only right for a view
        /// starting at 0, only left for one ending at 86400, both otherwise. A 0 to 3600 view thus
        /// gives left off and right on. Locked, the toggle turns blue and both are off, since the
        /// view then follows playback.
        /// </summary>
        private void TimelineLockState(bool IsLineLock)
        {
            if (IsLineLock == false)
            {
                this.IsTimelineLock = false;
                SolidColorBrush brush = new SolidColorBrush(Colors.Red);
                cb_LockToggle.Foreground = brush;

                if (CustomTimeLineSlider.Maximum == 86400 && CustomTimeLineSlider.Minimum == 0)
                {
                    this.BTN_TimelineMoveLeft.IsEnabled = false;
                    this.BTN_TimelineMoveRight.IsEnabled = false;
                    return;
                }
                else if (CustomTimeLineSlider.Maximum < 86400 && CustomTimeLineSlider.Minimum == 0)
                {
                    this.BTN_TimelineMoveLeft.IsEnabled = false;
                    this.BTN_TimelineMoveRight.IsEnabled = true;
                    return;
                }
                else if (CustomTimeLineSlider.Maximum == 86400 && CustomTimeLineSlider.Minimum > 0)
                {
                    this.BTN_TimelineMoveLeft.IsEnabled = true;
                    this.BTN_TimelineMoveRight.IsEnabled = false;
                    return;
                }
                else
                {
                    this.BTN_TimelineMoveLeft.IsEnabled = true;
                    this.BTN_TimelineMoveRight.IsEnabled = true;
                    return;
                }

                
            }
            else if (IsLineLock == true)
            {
                
                this.IsTimelineLock = true;
                SolidColorBrush brush = new SolidColorBrush(Colors.Blue);
                cb_LockToggle.Foreground = brush;
                this.BTN_TimelineMoveLeft.IsEnabled = false;
                this.BTN_TimelineMoveRight.IsEnabled = false;
            }
        }

        #endregion

        #region DateTime

        #region ExternalCall

        /// <summary>
        /// 해당 타일의 DaylightSavingTimeEnabled Data를 넘겨받고 Timeline SLider에 설정 값 전달
        /// </summary>
        public void GetDaylightSavingTimeData(Object Data)
        {
            // The object is read with as, so anything that is not a WEB_RES_TIMEZONE_INFO stores
            // null both here and in the slider, and later conversions receive that null.
            GTileContainer.WEB_RES_TIMEZONE_INFO Temptimezone_info = Data as GTileContainer.WEB_RES_TIMEZONE_INFO;

            this._timezone_info = Temptimezone_info;

            // The slider keeps its own reference for the conversions it does itself.
            this.CustomTimeLineSlider._timezone_info = _timezone_info;
        }

        #endregion

        /// <summary>
        /// Control Button Tooltip 변경 함수
        /// </summary>
        /// <param name="PlayType"></param>
        public void MediaControlButtonTooltip(byte PlayType, int SpeedX)
        {
            // Updates the FF and FR tooltips on the dispatcher. PlayType 1 resets them to 2x and
            // -2x. PlayType 2 takes the current speed and shows what the next press in that
            // direction would give: at 4 the FF tooltip reads 8x, and at 64 it reads 2x, matching
            // the wrap in PlaySpeedControl; the opposite button shows its starting ±2x. Other
            // PlayType values and a speed of 0 change nothing, and speeds outside the doubling
            // sequence reset only the opposite button.
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    switch (PlayType)
                    {
                        case 1:
                            this.BTN_FR.ButtonToolTipText = "-2x " + MultilingualOperation.GetTransText("Speed");
                            this.BTN_FF.ButtonToolTipText = "2x " + MultilingualOperation.GetTransText("Speed");
                            break;

                        case 2:
                            if (SpeedX >= 1)
                            {
                                this.BTN_FR.ButtonToolTipText = "-2x " + MultilingualOperation.GetTransText("Speed");

                                if (SpeedX == 1)
                                {
                                    this.BTN_FF.ButtonToolTipText = "2x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == 2)
                                {
                                    this.BTN_FF.ButtonToolTipText = "4x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == 4)
                                {
                                    this.BTN_FF.ButtonToolTipText = "8x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == 8)
                                {
                                    this.BTN_FF.ButtonToolTipText = "16x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == 16)
                                {
                                    this.BTN_FF.ButtonToolTipText = "32x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == 32)
                                {
                                    this.BTN_FF.ButtonToolTipText = "64x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == 64)
                                {
                                    this.BTN_FF.ButtonToolTipText = "2x " + MultilingualOperation.GetTransText("Speed");
                                }
                            }
                            else if (SpeedX <= -1)
                            {
                                this.BTN_FF.ButtonToolTipText = "2x " + MultilingualOperation.GetTransText("Speed");

                                if (SpeedX == -1)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-2x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == -2)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-4x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == -4)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-8x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == -8)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-16x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == -16)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-32x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == -32)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-64x " + MultilingualOperation.GetTransText("Speed");
                                }
                                else if (SpeedX == -64)
                                {
                                    this.BTN_FR.ButtonToolTipText = "-2x " + MultilingualOperation.GetTransText("Speed");
                                }
                            }
                            break;
                    }
                }));
        }

        /// <summary>
        /// Sets the zoom buttons from the slider range alone: at the full day 0 to 86400 only zoom
        /// in is possible, otherwise both are. The work is queued with BeginInvoke, so any thread
        /// may call this.
        /// </summary>
        public void TimeSizebuttonEnablecnaged(bool isenable)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (CustomTimeLineSlider.Maximum == 86400 && CustomTimeLineSlider.Minimum == 0)
                    {
                        this.BTN_TimeSizeReduction.IsEnabled = false;
                        this.BTN_TimeEextend.IsEnabled = true;
                    }
                    else
                    {
                        this.BTN_TimeSizeReduction.IsEnabled = true;
                        this.BTN_TimeEextend.IsEnabled = true;
                    }
                }));
        }

        /// <summary>
        /// Forwards the control type, speed and FL value to the play-state viewer unchanged.
        /// </summary>
        public void SetSearchPlayStateViewer(byte SearchControlType, int MediaSpeed, int FL)
        {
            this.SearchPlayStateViewer.MediaState(SearchControlType, MediaSpeed, FL);
        }

        /// <summary>
        /// GMT = UTC
        /// Tile Video Status Time에서 호출
        /// </summary>
        public void SetTileVideoTime(DateTime LocalTime, DateTime GMTime)
        {
            // Per-frame update from the tile. GmtframeTime and LastRequestTime are reset on every
            // call, which is what NEXT and PREV use to detect answered steps. The thumb follows
            // the video only while the slider is not being changed (IsTimeChanged,
            // IsMyControlTimeChanged) and no click owns it (IsTimelineSliderDTime); its position
            // is the local time of day, so 14:05:09 gives 50709. This runs synchronously, so it
            // must be called on the UI thread.
            GmtframeTime = Converter.DateTimeToTime_t(GMTime);
            LastRequestTime = GmtframeTime;
            this.LocalframeTime = LocalTime;

            if (!CustomTimeLineSlider.IsTimeChanged
                && !CustomTimeLineSlider.IsMyControlTimeChanged)
            {
                if (!IsTimelineSliderDTime)
                {
                    TimeSpan GmtPlayTime = new TimeSpan(GMTime.Hour, GMTime.Minute, GMTime.Second);
                    TimeSpan LocalPlayTime = new TimeSpan(LocalTime.Hour, LocalTime.Minute, LocalTime.Second);
                    this.CustomTimeLineSlider.Value = LocalPlayTime.TotalSeconds;

                    RunningTimelineCheck(LocalPlayTime.TotalSeconds);

                    SelectedVideoLocalTime = LocalPlayTime.TotalSeconds;
                }

            }
            else
            {
                bool TimeChangedCheck = CustomTimeLineSlider.IsTimeChanged;
            }
        }

        /// <summary>
        /// Like SetTileVideoTime, but it also writes the time text and ignores
        /// IsTimelineSliderDTime. A DateTime with year 1, the default DateTime value, is taken as
        /// no time and restores the previously shown text.
        /// </summary>
        public void OverPickerTimeDisplay(DateTime CurrentVideoTime)
        {
            if (CustomTimeLineSlider.IsMyControlTimeChanged == false)
            {
                if (CurrentVideoTime.Year != 1)
                {


                    TimeSpan timevalue = new TimeSpan(CurrentVideoTime.Hour, CurrentVideoTime.Minute, CurrentVideoTime.Second);
                    this.Ptime = Converter.TimeSpanToString(timevalue); //Timeline and snapShot Display
                    this.TimelineTimeDisplay.Text = Converter.TimeSpanToString(timevalue);

                    TimeSpan SelectVideoSpan = new TimeSpan(CurrentVideoTime.Hour, CurrentVideoTime.Minute, CurrentVideoTime.Second);
                    //타임라인 커서의 위치를 정하는 부분
                    this.CustomTimeLineSlider.Value = SelectVideoSpan.TotalSeconds;

                    RunningTimelineCheck(SelectVideoSpan.TotalSeconds);

                    SelectedVideoLocalTime = SelectVideoSpan.TotalSeconds;
                }

                if (CurrentVideoTime.Year == 1)
                {
                    this.TimelineTimeDisplay.Text = this.Ptime;
                }
            }
        }

        /// <summary>
        /// Video Status , Date를 0초로 호출할 경우 시작
        /// </summary>
        /// <param name="SearchTime">00:00:00 기준의 Local Time</param>
        public void ConvertTimetoDateTime(int SearchTime)
        {
            // Stores the time_t as the search day; later code uses only its date parts.
            DateTime Temptime = Converter.Time_tToDateTime((uint)SearchTime);

            this.SearchDatetime = Temptime;
        }

        /// <summary>
        /// 해당 타일의 Search Control 상태에 따른 UI 처리
        /// </summary>
        /// <param name="ControlState"></param>
        public void IsMediaControlEnable(TileMediaState ControlState)
        {
            // The state is stored at once, so MediaStatePaly uses the new TileStateType
            // immediately, while the button and slider changes wait for the dispatcher.
            ControlStateData = ControlState;

            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.BTN_FF.IsEnabled = ControlState.IsEnable_FFControl;
                    this.BTN_FIRST.IsEnabled = ControlState.IsEnable_FIRSTControl;
                    this.BTN_FR.IsEnabled = ControlState.IsEnable_FRControl;
                    this.BTN_LAST.IsEnabled = ControlState.IsEnable_LASTControl;
                    this.BTN_NEXT.IsEnabled = ControlState.IsEnable_NEXTControl;
                    this.BTN_PAUSE.IsEnabled = ControlState.IsEnable_PAUSEControl;
                    this.BTN_PLAY.IsEnabled = ControlState.IsEnable_PLAYControl;
                    this.BTN_PREV.IsEnabled = ControlState.IsEnable_PREVControl;
                    this.BTN_REV_PLAY.IsEnabled = ControlState.IsEnable_REVPLAYControl;

                    this.CustomTimeLineSlider.IsHitTestVisible = ControlState.IsHitTestVisibleTimeline;
                }));
        }

        /// <summary>
        /// Syncs the speed counters with the speed the tile reports, so the next FF or FR press
        /// doubles from the real speed. A reported 4 sets forward 4 and reverse 0, so FF then sends
        /// 8 and FR starts over at -2.
        /// </summary>
        public void MediaPalySpeedState(TileMediaState ControlState)
        {
            if (ControlState.TileStateSpeed < 0)
            {
                VideoREVPlaySpeed = ControlState.TileStateSpeed;
                this.VideoPlaySpeed = 0;
            }
            else if (ControlState.TileStateSpeed > 0)
            {
                VideoPlaySpeed = ControlState.TileStateSpeed;
                VideoREVPlaySpeed = 0;
            }
            else
            {
                VideoPlaySpeed = 0;
                VideoREVPlaySpeed = 0;
            }
        }

        //Search Tile Delegate OR Thread
        public void SetCustomTimelineSliderValue(double Minimum, double Maximum)
        {
            // Queued on the dispatcher. With both bounds zero only the ticks are redrawn;
            // otherwise the slider is reset to its defaults, ticks are laid out for the given
            // range and then regenerated. TimeListClear precedes each tick pass, the same pairing
            // used throughout this class.
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (Minimum == 0 && Maximum == 0)
                    {
                        CustomTimeLineSlider.TimeListClear();
                        CustomTimeLineSlider.ChangedTicks();
                    }
                    else
                    {
                        CustomTimeLineSlider.SetDefaultSliderValue();
                        CustomTimeLineSlider.TimeListClear();
                        CustomTimeLineSlider.DisplayTicks(Minimum, Maximum);
                        CustomTimeLineSlider.TimeListClear();
                        CustomTimeLineSlider.ChangedTicks();
                    }
                }));
        }


        /// <summary>
        /// Queued on the dispatcher and effective once per data load: only while
        /// IsRecordSearchTimeBoxReset is set does it tell the slider to reset its record boxes, pin
        /// the value to 0 through IsTimelineValueReset, clear ticks and force a layout pass. The
        /// flag is then cleared, so a second call does nothing until new data arrives.
        /// </summary>
        public void TimeLineClear()
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (IsRecordSearchTimeBoxReset)
                    {
                        CustomTimeLineSlider.IsRecordingTimeBoxCanvasReset = IsRecordSearchTimeBoxReset;
                        // From here on Timeline_ValueChanged holds the slider at 0 and left clicks
                        // are ignored.
                        IsTimelineValueReset = true;

                        CustomTimeLineSlider.TimeListClear();

                        this.CustomTimeLineSlider.UpdateLayout();

                        IsRecordSearchTimeBoxReset = false;
                    }
                }));
        }

        /// <summary>
        /// 전체 타임라인 이벤트 처리 및 그리기
        /// </summary>
        /// <param name="TileTimelineState"></param>
        public void OpenTileTimelineStateData(OpenTileTimelineState TileTimelineState)
        {
            // Applies a range the owner answered after a SetTimelineValueChanged request. Box
            // rectangles are taken from the state only when the slider has none yet.
            if (CustomTimeLineSlider.Rectangles == null || CustomTimeLineSlider.Rectangles.Count == 0)
            {
                CustomTimeLineSlider.Rectangles = TileTimelineState.LineMetaData;
                this.CustomTimeLineSlider.OnPropertyChanged(new string[] { "Rectangles" });
            }

            bool HorizontalthumbControlbool = TileTimelineState.IsHorizontalthumbControl;

            this.CustomTimeLineSlider.Maximum = TileTimelineState.TimeMaximum;
            this.CustomTimeLineSlider.Minimum = TileTimelineState.TimeMinimum;

            if (TileTimelineState.Mode == CustomLineMode.RuningMode)
            {
                // In RuningMode the ticks are redrawn only when the range differs from the one
                // saved in RunningTimelineChange; Thread.Sleep blocks the calling thread for a
                // second before that redraw.
                if (this.CustomTimeLineSlider.Maximum != this.preTimelineMaxValue 
                    || this.CustomTimeLineSlider.Minimum != this.preTimelineMinValue)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    this.CustomTimeLineSlider.TimeListClear();
                    this.CustomTimeLineSlider.ChangedTicks();
                }
            }

            // Thumb opacity, the boxes for the range and then the thumb position are applied in
            // that order.
            this.CustomTimeLineSlider.HorizontalthumbOp(TileTimelineState.HorizontalthumbOpacity);
            this.CustomTimeLineSlider.RecordDataDisplay(TileTimelineState.CurrentMetaData);

            //타임라인 커서의 위치를 정하는 부분
            this.CustomTimeLineSlider.Value = TileTimelineState.TimeValue;

            // A view at least an hour wide can be zoomed in; a view of exactly one hour turns zoom
            // in off again at the end of this method.
            double ChackingSliderValue = this.CustomTimeLineSlider.Maximum - this.CustomTimeLineSlider.Minimum;
            if (ChackingSliderValue >= 3600)
            {
                if (this.BTN_TimeEextend.IsEnabled == false)
                    this.BTN_TimeEextend.IsEnabled = true;
            }

            // The full day turns off zoom out and, through TimeButtonIsEnabled, panning; any
            // narrower view enables zoom out and lets TimeButtonIsEnabled enable panning when
            // unlocked.
            if (this.CustomTimeLineSlider.Maximum == 86400 && this.CustomTimeLineSlider.Minimum == 0)
            {
                TimeButtonIsEnabled(false);
                this.BTN_TimeSizeReduction.IsEnabled = false;
            }
            else
            {
                TimeButtonIsEnabled(true);
                this.BTN_TimeSizeReduction.IsEnabled = true;
            }

            //비활성화 상태에서
            if (this.cb_LockToggle.IsChecked == false)
            {
                //오른쪽에서 최대 값일 경우
                if (this.CustomTimeLineSlider.Maximum == 86400)
                {
                    // Unlocked, the right pan button is off only when the view ends at 86400, and
                    // the left one below only when it starts at 0, so 82800 to 86400 leaves left
                    // on and right off. Locked, both are off.
                    this.BTN_TimelineMoveRight.IsEnabled = false;
                }
                //오른쪽에서 시간이 남아있는 경우
                else
                {
                    this.BTN_TimelineMoveRight.IsEnabled = true;
                }
            }
            else
            {
                this.BTN_TimelineMoveLeft.IsEnabled = false;
                this.BTN_TimelineMoveRight.IsEnabled = false;

            }

            //비활성화 상태에서
            if (this.cb_LockToggle.IsChecked == false)
            {
                //왼쪽에서 최소값일 경우
                if (this.CustomTimeLineSlider.Minimum == 0)
                {
                    this.BTN_TimelineMoveLeft.IsEnabled = false;
                }
                //왼쪽에서 시간이 남아있는 경우
                else
                {
                    this.BTN_TimelineMoveLeft.IsEnabled = true;
                }
            }
            else
            {
                this.BTN_TimelineMoveLeft.IsEnabled = false;
                this.BTN_TimelineMoveRight.IsEnabled = false;
            }


            if (ChackingSliderValue == 3600)
            {
                this.BTN_TimeEextend.IsEnabled = false;
            }
        }

        /// <summary>
        /// Queued on the dispatcher; stores the tile ID sent with later SetTimelineValueChanged
        /// requests.
        /// </summary>
        public void Current_TileIDCheck(int tileid)
        {
            this.Dispatcher.BeginInvoke(new Action(
            () =>
            {
                if (tileid == current_tile_id)
                {
                    return;
                }

                current_tile_id = tileid;
            }));
        }

        /// <summary>
        /// Queued on the dispatcher. Shows or hides the covering box and switches hit testing for
        /// the slider, zoom, pan, lock and media panel together. The track combo box is enabled
        /// only when ComboVisible is true and it holds more than one track.
        /// </summary>
        public void SetControlEnableChanged(Visibility Isvisibility, bool IshitTestVisible, bool ComboVisible = true)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.ControlEnableChangedBox.Visibility = Isvisibility;
                    this.ControlEnableChangedBox.IsHitTestVisible = IshitTestVisible;
                    this.CustomTimeLineSlider.IsHitTestVisible = IshitTestVisible;
                    this.BTN_TimeEextend.IsHitTestVisible = IshitTestVisible;
                    this.BTN_TimeSizeReduction.IsHitTestVisible = IshitTestVisible;
                    this.BTN_TimelineMoveLeft.IsHitTestVisible = IshitTestVisible;
                    this.cb_LockToggle.IsHitTestVisible = IshitTestVisible;
                    this.BTN_TimelineMoveRight.IsHitTestVisible = IshitTestVisible;
                    this.wp_Mediacontrol.IsHitTestVisible = IshitTestVisible;

                    if (ComboVisible && this.cb_Track.Items.Count > 1)
                    {
                        this.cb_Track.IsEnabled = true;
                    }
                    else
                    {
                        this.cb_Track.IsEnabled = false;
                    }
                }));
        }

        /// <summary>
        /// Queued on the dispatcher; moves only the thumb and sends no play request.
        /// </summary>
        public void SetCustomSliderTimeValue(DateTime dateTime)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    TimeSpan timevalue = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);

                    //타임라인 커서의 위치를 정하는 부분
                    this.CustomTimeLineSlider.Value = timevalue.TotalSeconds;
                }));
        }

        /// <summary>
        /// Runs synchronously and ignores the date. Setting Value raises Timeline_ValueChanged, and
        /// the text is then written directly, which also covers the case where IsDispalyTimerCheck
        /// suppresses the handler's update.
        /// </summary>
        public void TimeValueIsZero(DateTime dateTime)
        {
            this.CustomTimeLineSlider.Value = 0;
            TimelineTimeDisplay.Text = "00:00:00";
        }

        /// <summary>
        /// 타일 연결됨
        /// </summary>
        public void Connect()
        {
            this.ControlEnableChangedBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 타일 연결안됨
        /// </summary>
        public void Disconnect()
        {
            this.ControlEnableChangedBox.Visibility = Visibility.Visible;
        }

        public void ResponeTimer(int time)
        {
            DispatcherTimer _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(time);
            _timer.Start();
        }

        /// <summary>
        /// The two DateTimes become time_t bounds for FIRST, LAST, NEXT and PREV, which handle them
        /// as UTC; the slider gets the same bounds as DateTimes.
        /// </summary>
        public void OpenMediaFirstLastTime(DateTime FirstTime, DateTime LastTime)
        {
            TempFirst = Converter.DateTimeToTime_t(FirstTime);
            TempLast = Converter.DateTimeToTime_t(LastTime);
            CustomTimeLineSlider.LineStartTime = FirstTime;
            CustomTimeLineSlider.LineEndTime = LastTime;
        }

        ///<summary>
        /// Search Play Time 데이터
        ///</summary>
        ///<remarks>
        /// Search 시간대의 초기 표시 Data
        ///</remarks>
        public void SetDisplayRecordAreaUtcTimeData(object Data)
        {
            // Rebuilds the UTC edge list synchronously. Data must be an OpenTileDateTimelineData,
            // or the cast throws, and each record entry must hold DateTimes at [0] and [1]. Two
            // segments give four entries: start1, end1, start2, end2.
            ObservableCollection<uint> TimeTickConvert = new ObservableCollection<uint>();
            TimeTickConvert.Clear();

            OpenTileDateTimelineData SearchTimelineData = (OpenTileDateTimelineData)Data;

            List<object[]> RecordData = SearchTimelineData.RecordMediaTimeData;
            this.UtcRecordTimeData = RecordData;

            foreach (object[] item in RecordData)
            {
                uint StartTime = Converter.DateTimeToTime_t((DateTime)item[0]);
                uint EndTime = Converter.DateTimeToTime_t((DateTime)item[1]);

                TimeTickConvert.Add(StartTime);
                TimeTickConvert.Add(EndTime);
            }

            // The old collection is emptied before the field is pointed at the new one.
            TimelineUtcTimeData.Clear();
            TimelineUtcTimeData = TimeTickConvert;
        }

        ///<summary>
        /// 하나의 DaySaving 타임 여부를 알고있는 정보
        ///</summary>
        ///<remarks>
        ///하나의 DaySaving 타임 True, 두개의 DaySaving 타임 False;
        ///</remarks>
        public void SetDisplayRecordAreaDateTimeData(object Data)
        {
            // Loads the day's record boxes, all queued on the dispatcher. It copies the DST flag
            // and bounds, sets the first and last times, marks the slider for reset by
            // TimeLineClear, builds boxes with the normal or the DST builder, stamps each with the
            // camera ID, copies them to the slider one by one and raises a DefaultMode request so
            // the owner draws them. SearchDatetime should already hold the search day, since the
            // slider's SelectTime and the DST end-day check read it.
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    ObservableCollection<EventBoxMetaData> ApplyContainer
                                                        = new ObservableCollection<EventBoxMetaData>();
                    ApplyContainer.Clear();
                    OpenTileDateTimelineData SearchTimelineData = (OpenTileDateTimelineData)Data;
                    bool CheckDaylightSavingTime = SearchTimelineData.IsDsttime;
                    this.IsDaylightSavingtime = CheckDaylightSavingTime;
                    List<Object[]> RecordData = SearchTimelineData.RecordMediaTimeData;
                    DSTStartDate = SearchTimelineData.DaylightSavaingTimeStartDateTime;
                    DSTEndDate = SearchTimelineData.DaylightSavaingTimeEndDateTime;

                    // The FIRST, LAST, NEXT and PREV bounds come from this data.
                    OpenMediaFirstLastTime(SearchTimelineData.RecordSearchMediaFirstTime, SearchTimelineData.RecordSearchMediaLastTime);

                    // 동영상 검색 Record Time List 리셋
                    IsRecordSearchTimeBoxReset = true;

                    // When the slider already shows boxes, the kept ones are dropped and the
                    // slider is told its Rectangles changed.
                    if (CustomTimeLineSlider.Rectangles != null)
                    {
                        if (RecordSearchTimeOriginalMetaData != null)
                        {
                            RecordSearchTimeOriginalMetaData.Clear();
                        }
                        this.CustomTimeLineSlider.OnPropertyChanged(new string[] { "Rectangles" });
                    }

                    // Setting Record Index
                    if (RecordData != null)
                    {
                        // With a null record list no boxes are rebuilt and no DefaultMode request
                        // is raised.
                        RecordSearchTimeOriginalMetaData.Clear();
                        TimelineData.NomalTimelineAreaData NomalTimelineData = new TimelineData.NomalTimelineAreaData();
                        TimelineData.DstTimelineData DstTimelineTimelineData = new TimelineData.DstTimelineData();

                        CustomTimeLineSlider.IsDstTime = CheckDaylightSavingTime;
                        CustomTimeLineSlider.DstStartTime = DSTStartDate;
                        CustomTimeLineSlider.DstEndTime = DSTEndDate;
                        CustomTimeLineSlider.SelectTime = SearchDatetime;

                        // Without DST the normal builder alone produces the boxes.
                        if (CheckDaylightSavingTime == false)
                        {
                            ObservableCollection<EventBoxMetaData> Metadata =
                                       new ObservableCollection<EventBoxMetaData>();
                            Metadata = NomalTimelineData.TimelineData(DSTStartDate, DSTEndDate, SearchTimelineData,
                                                                            RecordData, _timezone_info);

                            foreach (EventBoxMetaData item in Metadata)
                            {
                                item.CameraID = (int)SearchTimelineData.CameraID;
                                this.RecordSearchTimeOriginalMetaData.Add(item);
                                ApplyContainer.Add(item);
                            }
                        }
                        else
                        {
                            ObservableCollection<EventBoxMetaData> Metadata =
                                       new ObservableCollection<EventBoxMetaData>();
                            // With DST the DST builder produces the boxes kept here, while the
                            // slider also receives the normal layout in NomalData.
                            Metadata = DstTimelineTimelineData.DstTimelineAreaData(SearchTimelineData, RecordData,
                                                                    DSTStartDate, DSTEndDate, _timezone_info);

                            CustomTimeLineSlider.NomalData =
                                       NomalTimelineData.TimelineData(DSTStartDate, DSTEndDate, SearchTimelineData,
                                                                        RecordData, _timezone_info);

                            foreach (EventBoxMetaData item in Metadata)
                            {
                                item.CameraID = (int)SearchTimelineData.CameraID;
                                this.RecordSearchTimeOriginalMetaData.Add(item);
                                ApplyContainer.Add(item);
                            }
                        }

                        

                        // Tells whether the built boxes touch the DST period; it gates the marker
                        // box below.
                        bool IsDsttime
                            = DstTimelineTimelineData.IsAreaInData(ApplyContainer, DSTStartDate, DSTEndDate);

                        //건바이 건
                        CustomTimeLineSlider.oMeta.Clear();

                        //건바이 건
                        foreach (EventBoxMetaData item in ApplyContainer)
                        {
                            CustomTimeLineSlider.oMeta.Add(item);
                        }

                        // On the day DST ends, when boxes touch the DST period, a "DstArea" box
                        // covering the hour from DSTEndDate is added to the kept list but not to
                        // oMeta. An end at 02:00:00 gives StartP 7200 and EndP 10800. The click
                        // handlers skip this box by its Index when judging the repeated hour.
                        if (CheckDaylightSavingTime)
                        {
                            if (SearchDatetime.Date == DSTEndDate.Date)
                            {
                                if (IsDsttime)
                                {
                                    DateTime tempvalue = DSTEndDate;
                                    DateTime tempvalue2 = DSTEndDate.AddHours(1);
                                    double StartDST_Time = new TimeSpan(tempvalue.Hour, tempvalue.Minute, tempvalue.Second).TotalSeconds;
                                    double EndDST_Time = new TimeSpan(tempvalue2.Hour, tempvalue2.Minute, tempvalue2.Second).TotalSeconds;

                                    EventBoxMetaData Metadata = new EventBoxMetaData();
                                    Metadata.Index = "DstArea";
                                    Metadata.CameraID = (int)SearchTimelineData.CameraID;
                                    Metadata.DaySavingTimeType = 0;
                                    Metadata.StartP = StartDST_Time;
                                    Metadata.EndP = EndDST_Time;
                                    Metadata.RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_NONE;
                                    this.RecordSearchTimeOriginalMetaData.Add(Metadata);
                                }
                            }
                        }

                        // TimeSlider Rectangle Set
                        double timelinesize = (CustomTimeLineSlider.Maximum - CustomTimeLineSlider.Minimum) / 60 / 60;
                        // Raised without a null check, so the owner must handle
                        // SetTimelineValueChanged before data is loaded.
                        SetTimelineValueChanged(CustomLineMode.DefaultMode,
                                                current_tile_id, CustomTimeLineSlider.Maximum, CustomTimeLineSlider.Minimum,
                                                timelinesize, SelectedVideoLocalTime, this.RecordSearchTimeOriginalMetaData, IsTimelineLock);
                        
                        CustomTimeLineSlider.TimeListClear();
                        CustomTimeLineSlider.ChangedTicks();
                        this.CustomTimeLineSlider.OnPropertyChanged(new string[] { "Rectangles" });
                    }

                }));
                
        }
        #endregion

        #region Event Handler Methods

        private void cb_LockToggle_Checked(object sender, RoutedEventArgs e)
        {
            this.TimelineLockState(true);
        }

        private void cb_LockToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            this.TimelineLockState(false);
        }


        /// <summary>
        /// Left click on the slider. A click inside any kept box plays at the clicked local time,
        /// except in the hour after DST ends, where a context menu may ask which occurrence of that
        /// hour is meant. A click outside every box goes to SetTimeLineNodataPoint to snap to the
        /// nearest recording. IsTimelineSliderDTime is set first so frame updates stop moving the
        /// thumb meanwhile.
        /// </summary>
        private void CustomTimeLineSlider_SliderLeftMouseDown(object sender, PositionEventArgs e)
        {
            //Camera 숫자 변경 중
            if (IsTimelineValueReset)
            {
                return;
            }

            this.IsTimelineSliderDTime = true;

            if (RecordSearchTimeOriginalMetaData != null)
            {
                List<double> RecordSearchData = new List<double>();
                List<double> SliderAreaTotalSecondData = new List<double>();

                double findVideo = SetLineClickSliderValue(e);

                // Stays true when the click falls outside every box, the "DstArea" marker box
                // included.
                bool mouse_pressed = true;

                foreach (EventBoxMetaData item in RecordSearchTimeOriginalMetaData)
                {
                    if (item.StartP <= findVideo && item.EndP >= findVideo)
                    {
                        mouse_pressed = false;
                        break;
                    }
                }

                if (mouse_pressed)
                {
                    TimeSpan TempPlayTimevalue = new TimeSpan(0, 0, (int)SetLineClickSliderValue(e));

                    DateTime temptime = new DateTime(SearchDatetime.Year,
                                                     SearchDatetime.Month,
                                                     SearchDatetime.Day,
                                                     TempPlayTimevalue.Hours,
                                                     TempPlayTimevalue.Minutes,
                                                     TempPlayTimevalue.Seconds
                                                     );

                    // Inside the DST period the gap snap is told it is in the DST area, but with
                    // Dsttime 0 no hour shift is applied.
                    if (IsDaylightSavingtime)
                    {
                        if (temptime >= DSTStartDate && temptime <= DSTEndDate)
                        {
                            SetTimeLineNodataPoint(e, 0, true);
                        }
                        else
                        {
                            SetTimeLineNodataPoint(e, 0, false);
                        }
                    }
                    else
                    {
                        SetTimeLineNodataPoint(e, 0, false);
                    }
                }
                else
                {
                    // The thumb is shown again, at opacity 1, before playback is decided.
                    CustomTimeLineSlider.HorizontalthumbOp(1);
                    //선택된 archive 시간대(초)를 재생 하기 위한 부분

                    //선택 Tick의 시(Time)
                    TimeSpan PlayTimevalue = new TimeSpan(0, 0, (int)SetLineClickSliderValue(e));

                    if (!IsTimelineSliderCTime)
                    {
                        DateTime Currenttemptime = new DateTime(SearchDatetime.Year,
                                                                SearchDatetime.Month,
                                                                SearchDatetime.Day,
                                                                PlayTimevalue.Hours,
                                                                PlayTimevalue.Minutes,
                                                                PlayTimevalue.Seconds);

                        if (IsDaylightSavingtime)
                        {
                            // On the DST end date, clicks in the hour starting at DSTEndDate.Hour
                            // fall in the repeated hour, 02:00:00 to 02:59:59 for an end at 02:00.
                            // Other clicks inside the DST period, and clicks outside it, play at
                            // once.
                            if (Currenttemptime.Date >= DSTStartDate.Date && Currenttemptime.Date <= DSTEndDate.Date)
                            {
                                if (Currenttemptime.Date == DSTEndDate.Date)
                                {
                                    //DST 끝 시간에 -- 1 Hour Adding
                                    if (DSTEndDate.Hour <= Currenttemptime.Hour)
                                    {
                                        //DST 끝 시간 보다 1시간 늦은 상태
                                        if (DSTEndDate.AddHours(1).Hour > Currenttemptime.Hour)
                                        {
                                            // Left true, no recorded box covers the click and
                                            // nothing is played; set false, the context menu
                                            // opens.
                                            bool IsPossibleMediaStatePlay = true;

                                            double StartDST_Time = new TimeSpan(DSTEndDate.Hour,
                                                                                DSTEndDate.Minute,
                                                                                DSTEndDate.Second).TotalSeconds;

                                            double EndDST_Time = new TimeSpan(DSTEndDate.Hour + 1,
                                                                              DSTEndDate.Minute,
                                                                              DSTEndDate.Second).TotalSeconds;

                                            List<double> ClickJudgementtime = new List<double>();

                                            // Together the four cases accept a box wherever its
                                            // ends fall relative to the hour, so each non-marker
                                            // box is checked for containing the click and
                                            // otherwise has its ends collected. With boxes 3000 to
                                            // 5000 and 8000 to 9000 and a click at 7500, neither
                                            // contains it, but 7500 lies between the collected
                                            // 3000 and 9000, so the menu still opens.
                                            foreach (EventBoxMetaData item in RecordSearchTimeOriginalMetaData)
                                            {
                                                if (item.Index != "DstArea")
                                                {
                                                    //Case #1 ~ #4
                                                    if ((item.StartP >= StartDST_Time && item.EndP <= EndDST_Time)
                                                        || (item.StartP < StartDST_Time && item.EndP <= EndDST_Time)
                                                        || (item.StartP >= StartDST_Time && item.EndP > EndDST_Time)
                                                        || (item.StartP < StartDST_Time && item.EndP > EndDST_Time))
                                                    {
                                                        if (item.StartP <= findVideo && item.EndP >= findVideo)
                                                        {
                                                            IsPossibleMediaStatePlay = false;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            IsPossibleMediaStatePlay = true;
                                                            IsTimelineSliderDTime = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        IsPossibleMediaStatePlay = true;
                                                        IsTimelineSliderDTime = false;
                                                        break;
                                                    }

                                                    ClickJudgementtime.Add(item.StartP);
                                                    ClickJudgementtime.Add(item.EndP);
                                                }
                                            }

                                            //값이 존재 하지 않는 경우 (예외처리)
                                            if (ClickJudgementtime.Count != 0)
                                            {
                                                double Click_BeginningTotalsecond = ClickJudgementtime.Min();
                                                double Click_EndTotalsecond = ClickJudgementtime.Max();

                                                if (findVideo >= Click_BeginningTotalsecond
                                                    && findVideo <= Click_EndTotalsecond)
                                                {
                                                    IsPossibleMediaStatePlay = false;
                                                }
                                            }

                                            if (IsPossibleMediaStatePlay == false)
                                            {
                                                // The menu opens at the mouse event and its choice
                                                // arrives in context_selectdata.
                                                // IsTimelineSliderDTime is set again because the
                                                // loop may have cleared it.
                                                TimeLineMenuContext context_menu = new TimeLineMenuContext();
                                                context_menu.RightMouse((UIElement)CustomTimeLineSlider, e.MouseButtonEvent);
                                                context_menu.selectdata += this.context_selectdata;
                                                this.IsTimelineSliderDTime = true;
                                                return;
                                            }
                                            else if (IsPossibleMediaStatePlay == true)
                                            {
                                                return;
                                            }
                                        }
                                    }

                                    MediaStatePaly(Currenttemptime);
                                }
                                else
                                {
                                    MediaStatePaly(Currenttemptime);
                                }
                            }
                            else
                            {
                                MediaStatePaly(Currenttemptime);
                            }
                        }
                        else if (IsDaylightSavingtime == false)
                        {
                            MediaStatePaly(Currenttemptime);
                        }
                    }
                }
            }
        }

        void CustomTimeLineSlider_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        void CustomTimeLineSlider_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it bubbling further; in Silverlight this also keeps
            // the plug-in's built-in right-click menu from showing.
            e.Handled = true;
        }

        // 커스텀탭 직접 클릭
        private void CustomTimeLineSlider_SetSearchTimeLineControl(bool myControl, int index,
                                                                byte seekType, DateTime seekTime, sbyte playbackSpeed, uint syncRequired)
        {

            // Play request raised by the slider itself, such as after a drag. The seek time's time
            // of day is placed on the search day and played through MediaStatePaly, which picks
            // the command from ControlStateData rather than from the type and speed in this event.
            // The DST end hour gets the same treatment as a left click, but boxes are tested
            // against the thumb's current Value and the menu opens at the slider's stored mouse
            // event.
            double IsRendingTimelineThumbPostion = this.CustomTimeLineSlider.Value;
            this.IsTimelineSliderDTime = true;



            DateTime tempPlayTime = seekTime;

            TimeSpan PlayTimevalue = new TimeSpan(tempPlayTime.Hour, tempPlayTime.Minute, tempPlayTime.Second);

            DateTime CurerntClickTimeSpan = new DateTime(SearchDatetime.Year,
                                                         SearchDatetime.Month,
                                                         SearchDatetime.Day,
                                                         PlayTimevalue.Hours,
                                                         PlayTimevalue.Minutes,
                                                         PlayTimevalue.Seconds);

            uint CurrentFindTimer = (uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(CurerntClickTimeSpan), _timezone_info);


            if (IsDaylightSavingtime)
            {
                if (CurerntClickTimeSpan.Date >= DSTStartDate.Date && CurerntClickTimeSpan.Date <= DSTEndDate.Date)
                {
                    if (CurerntClickTimeSpan.Date == DSTEndDate.Date)
                    {
                        //DST 끝 시간에 -- 1 Hour Adding
                        if (DSTEndDate.Hour <= CurerntClickTimeSpan.Hour)
                        {
                            //DST 끝 시간 보다 1시간 늦은 상태
                            if (DSTEndDate.AddHours(1).Hour > CurerntClickTimeSpan.Hour)
                            {
                                bool IsPossibleMediaStatePlay = true;
                                double StartDST_Time = new TimeSpan(DSTEndDate.Hour,
                                                                    DSTEndDate.Minute,
                                                                    DSTEndDate.Second).TotalSeconds;

                                double EndDST_Time = new TimeSpan(DSTEndDate.Hour + 1,
                                                                  DSTEndDate.Minute,
                                                                  DSTEndDate.Second).TotalSeconds;

                                List<double> ClickJudgementtime = new List<double>();

                                // Same box test as the left-click handler, measured against the
                                // thumb position.
                                foreach (EventBoxMetaData item in RecordSearchTimeOriginalMetaData)
                                {
                                    if (item.Index != "DstArea")
                                    {
                                        //Case #1 ~ #4
                                        if ((item.StartP >= StartDST_Time && item.EndP <= EndDST_Time)
                                            || (item.StartP < StartDST_Time && item.EndP <= EndDST_Time)
                                            || (item.StartP >= StartDST_Time && item.EndP > EndDST_Time)
                                            || (item.StartP < StartDST_Time && item.EndP > EndDST_Time))
                                        {
                                            if (item.StartP <= IsRendingTimelineThumbPostion && item.EndP >= IsRendingTimelineThumbPostion)
                                            {
                                                IsPossibleMediaStatePlay = false;
                                                break;
                                            }
                                            else
                                            {
                                                IsPossibleMediaStatePlay = true;
                                                IsTimelineSliderDTime = false;
                                            }
                                        }
                                        else
                                        {
                                            IsPossibleMediaStatePlay = true;
                                            IsTimelineSliderDTime = false;
                                            break;
                                        }

                                        ClickJudgementtime.Add(item.StartP);
                                        ClickJudgementtime.Add(item.EndP);
                                    }
                                }

                                //값이 존재 하지 않는 경우 (예외처리)
                                if (ClickJudgementtime.Count != 0)
                                {
                                    double Click_BeginningTotalsecond = ClickJudgementtime.Min();
                                    double Click_EndTotalsecond = ClickJudgementtime.Max();

                                    if (IsRendingTimelineThumbPostion >= Click_BeginningTotalsecond
                                        && IsRendingTimelineThumbPostion <= Click_EndTotalsecond)
                                    {
                                        IsPossibleMediaStatePlay = false;
                                    }
                                }

                                if (IsPossibleMediaStatePlay == false)
                                {
                                    TimeLineMenuContext context_menu = new TimeLineMenuContext();
                                    context_menu.RightMouse((UIElement)CustomTimeLineSlider, CustomTimeLineSlider.SliderMbEvent);
                                    context_menu.selectdata += this.context_selectdata;
                                    this.IsTimelineSliderDTime = true;
                                    return;
                                }
                                else if (IsPossibleMediaStatePlay == true)
                                {
                                    return;
                                }
                            }
                        }

                        MediaStatePaly(CurerntClickTimeSpan);
                    }
                    else
                    {
                        MediaStatePaly(CurerntClickTimeSpan);
                    }
                }
                else
                {
                    MediaStatePaly(CurerntClickTimeSpan);
                }
            }
            else
            {
                MediaStatePaly(CurerntClickTimeSpan);
            }
        }


        private void CustomTimeLineSlider_CustomTimelineValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// Initial text comes from the slider value; Converter.DoubleToDateTime supplies the time
        /// of day shown.
        /// </summary>
        private void TimelineTimeDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            double CurrentValue = this.CustomTimeLineSlider.Value;

            DateTime TempDatetime = Converter.DoubleToDateTime(CurrentValue);

            TimeSpan PlaytimeSpan = new TimeSpan(TempDatetime.Hour, TempDatetime.Minute, TempDatetime.Second);

            TimelineTimeDisplay.Text = Converter.TimeSpanToString(PlaytimeSpan);
        }

        /// <summary>
        /// Keeps the time text in step with the thumb. In reset mode it shows 00:00:00 and forces
        /// the value to 0; that assignment raises this handler once more with 0, where assigning
        /// the same 0 changes nothing, so it stops there. Otherwise the value is rounded to whole
        /// seconds, so 45296.7 becomes 45297 and shows as 12:34:57.
        /// </summary>
        private void Timeline_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (IsTimelineValueReset)
            {
                int TempCurrentValue = Convert.ToInt32(this.CustomTimeLineSlider.Value);

                TimeSpan timevalue = new TimeSpan(0, 0, 0);

                this.CustomTimeLineSlider.GetSearchCurrentEventAreaTimeLineIndex();

                if (IsDispalyTimerCheck == false)
                {
                    DisplayCurrentTime(timevalue);
                }

                this.CustomTimeLineSlider.Value = 0;
            }
            else
            {
                int TempCurrentValue = Convert.ToInt32(this.CustomTimeLineSlider.Value);

                TimeSpan timevalue = new TimeSpan(0, 0, TempCurrentValue);

                this.CustomTimeLineSlider.GetSearchCurrentEventAreaTimeLineIndex();

                if (IsDispalyTimerCheck == false)
                {
                    DisplayCurrentTime(timevalue);
                }
            }
        }

        /// <summary>
        /// Handles the DST context menu choice. data[0] holds the choice and data[2] the click
        /// Point, from which the clicked second is rebuilt. Both branches convert the local click
        /// time to UTC time_t and test it against the raw segments: inside one, playback starts
        /// there; outside all, SetTimeLineNodataPoint snaps to the nearest edge. "DST ON" moves the
        /// UTC time back one hour first and asks the snap for the same shift with Dsttime 1; the
        /// other choice uses no shift, and Dsttime 2 keeps the snap unshifted as well.
        /// </summary>
        private void context_selectdata(object sender, object[] data)
        {
            if ((string)data[0] == "DST ON")
            {
                //대기 리스트에서 변경된 시간 정보 Value 값에 의해서 정렬된 Slider Pointer
                PositionEventArgs dateresult = new PositionEventArgs((Point)data[2]);

                //선택된 archive 시간대(초)를 재생 하기 위한 부분
                //선택 Tick의 시(Time)
                TimeSpan PlayTimevalue = new TimeSpan(0, 0, (int)SetLineClickSliderValue(dateresult));

                //Slider Value Double Value
                double valueDouble = new TimeSpan(PlayTimevalue.Hours,
                                                  PlayTimevalue.Minutes,
                                                  PlayTimevalue.Seconds).TotalSeconds;

                DateTime tempVal1 = SearchDatetime;

                //정확한 Searching 시간
                DateTime TempSearchingDateTime = new DateTime(tempVal1.Year,
                                                              tempVal1.Month,
                                                              tempVal1.Day,
                                                              PlayTimevalue.Hours,
                                                              PlayTimevalue.Minutes,
                                                              PlayTimevalue.Seconds);

                DateTime SearchStationTime = Converter.Time_tToDateTime((uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(TempSearchingDateTime), _timezone_info));




                // A local click whose UTC time_t is T is tested and played as T − 3600.
                uint ResultSetUtcTimeTick = (uint)Converter.DateTimeToTime_t(SearchStationTime.AddHours(-1));

                // Set to false when a segment covers the time, which is the case that plays.
                bool IsPossibleMediaStatePlay = true;

                foreach (object[] item in UtcRecordTimeData)
                {
                    uint StartTimeTick = Converter.DateTimeToTime_t((DateTime)item[0]);
                    uint EndTimeTick = Converter.DateTimeToTime_t((DateTime)item[1]);

                    if (StartTimeTick <= ResultSetUtcTimeTick && EndTimeTick >= ResultSetUtcTimeTick)
                    {
                        IsPossibleMediaStatePlay = false;
                        break;
                    }
                }

                if (IsPossibleMediaStatePlay == false)
                {
                    MediaStatePaly(ResultSetUtcTimeTick);
                }
                else
                {
                    SetTimeLineNodataPoint(dateresult, 1, true);
                } 

            }
            else
            {
                //대기 리스트에서 변경된 시간 정보 Value 값에 의해서 정렬된 Slider Pointer
                PositionEventArgs dateresult = new PositionEventArgs((Point)data[2]);

                //선택된 archive 시간대(초)를 재생 하기 위한 부분
                //선택 Tick의 시(Time)
                TimeSpan PlayTimevalue = new TimeSpan(0, 0, (int)SetLineClickSliderValue(dateresult));

                DateTime tempVal1 = SearchDatetime;

                //정확한 Searching 시간
                DateTime TempSearchingDateTime = new DateTime(tempVal1.Year,
                                                              tempVal1.Month,
                                                              tempVal1.Day,
                                                              PlayTimevalue.Hours,
                                                              PlayTimevalue.Minutes,
                                                              PlayTimevalue.Seconds);


                DateTime SearchStationTime = Converter.Time_tToDateTime((uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(TempSearchingDateTime), _timezone_info));

                uint ResultSetUtcTimeTick = (uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(TempSearchingDateTime), _timezone_info);

                bool IsPossibleMediaStatePlay = true;

                foreach (object[] item in UtcRecordTimeData)
                {
                    uint StartTimeTick = Converter.DateTimeToTime_t((DateTime)item[0]);
                    uint EndTimeTick = Converter.DateTimeToTime_t((DateTime)item[1]);

                    if (StartTimeTick <= ResultSetUtcTimeTick && EndTimeTick >= ResultSetUtcTimeTick)
                    {
                        IsPossibleMediaStatePlay = false;
                        break;
                    }
                }

                if (IsPossibleMediaStatePlay == false)
                {
                    // Same value as ResultSetUtcTimeTick, converted again before playing.
                    long temptimervalue = Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(TempSearchingDateTime), _timezone_info);
                    MediaStatePaly(temptimervalue );
                }
                else
                {
                    SetTimeLineNodataPoint(dateresult, 2, false);
                }
            }
        }

        private void cb_Track_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null after the items are cleared, as in SetOverlapTrackNum and
            // SetOverlapTrackComboStatus; nothing is raised then.
            if (cb_Track.SelectedItem == null)
            {
                return;
            }

            // The items are the int indexes added by SetOverlapTrackNum, so the selected item
            // indexes m_nTrackValue directly.
            int index = (int)cb_Track.SelectedItem;
            int tmId = (int)_OverlapTrack.m_nTrackValue[index];

            if (SetSearchTimeTrackIDChanged != null)
            {
                SetSearchTimeTrackIDChanged(tmId);
            }

        }
        #endregion

        #region OverlapTrack UI
        /// <summary>
        /// Fills the combo box with indexes 0 to m_nTrack − 1, enables it only for more than one
        /// track and selects index 0, which raises SelectionChanged and reports the first track's
        /// ID. With a count of zero or less the combo stays empty and nothing is reported.
        /// </summary>
        public void SetOverlapTrackNum(VNP_OVERLAP_TRACK stTrack)
        {
            _OverlapTrack = stTrack;
            // Clearing first drops the previous track list; SelectionChanged then sees a null item
            // and returns.
            cb_Track.Items.Clear();

            if (_OverlapTrack.m_nTrack > 0)
            {
                for (int i = 0; i < _OverlapTrack.m_nTrack; i++)
                {
                    cb_Track.Items.Add(i);
                }

                if (_OverlapTrack.m_nTrack > 1 && cb_Track.Items.Count > 1)
                {
                    cb_Track.IsEnabled = true;
                }
                else
                {
                    cb_Track.IsEnabled = false;
                }

                cb_Track.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 중첩 트랙 관련 컨트롤 상태 변경.
        /// </summary>
        /// <param name="bInit">true인 경우 초기화(단순히 home으로 돌아간 상태.).</param>
        public void SetOverlapTrackComboStatus(bool bInit = false)
        {
            // With bInit the combo box is emptied and disabled and the kept track data loses its
            // values and time bounds, while the track object itself is kept. Otherwise the combo
            // selection is matched to _OverlapTrackID.
            if (bInit)
            {
                cb_Track.Items.Clear();
                if (_OverlapTrack != null)
                {
                    _OverlapTrack.m_nTrackValue = null;
                    _OverlapTrack.m_tStart = 0;
                    _OverlapTrack.m_tEnd = 0;
                }
                cb_Track.IsEnabled = false;
            }
            else
            {
                int idx = 0;

                if (cb_Track.Items.Count > 0)
                {
                    // Selects the entry whose track ID equals _OverlapTrackID. If none matches,
                    // the selection is left as it is.
                    for (idx = 0; idx < cb_Track.Items.Count; idx++)
                    {
                        if (_OverlapTrackID == _OverlapTrack.m_nTrackValue[idx])
                        {
                            break;
                        }
                    }


                    // A changed index raises SelectionChanged, which reports that track ID through
                    // SetSearchTimeTrackIDChanged.
                    if (idx < cb_Track.Items.Count)
                        cb_Track.SelectedIndex = idx;
                }
            }
        }

        

        #endregion
    }

}
