/*
 * Shows one camera as a row with a status icon, an optional tile label and a search checkbox, and
 * turns mouse input into Select, LiveDoubleClick, Drag and Drop notifications for its owner. The
 * owner calls SetMode first, since the mouse handlers and the layout code branch on the stored
 * UI_MODE; NONE and ABOUT leave the row as it was. SetCameraInfo, SetTIleActivate and the event
 * methods change fields and then call myUpdateLayout, which repaints colours and reports the new
 * row width through TextWidthChange on the UI thread. In LIVE mode a first click starts a 300 ms
 * one-shot timer that raises Select unless a second nearby click turns it into a double-click or a
 * mouse move turns it into a drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using WebViewer.Utility;
using System.Windows.Threading;
using System.Threading;
using WEB_CLIENT_CC.Structs;

namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// Signatures of the notifications this control raises; each passes the control itself as
    /// sender, and Drop is also raised from the finalizer with null event args.
    /// </summary>
    public delegate void Dragging(Object sender, MouseEventArgs e);
    public delegate void Droped(Object sender, MouseButtonEventArgs e);
    public delegate void SearchChecked(Object sender);
    public delegate void SearchUnchecked(Object sender);
    public delegate void Selected(Object sender);
    public delegate void LiveDoubleClicked(Object sender);
    public delegate void TextWidthChanged(Object sender, double e);

    public partial class TileIconItem : UserControl
    {
        /// <summary>
        /// Stored only by SetMode; the mouse handlers and both width calculations read it, so
        /// behaviour switches as soon as it changes.
        /// </summary>
        private UI_MODE _mode;
        private TreeStatus _status;
        /// <summary>
        /// Number of the tile showing this camera; 0 means not on any tile, which hides the tile
        /// label and, in SEARCH mode, leaves the checkbox editable.
        /// </summary>
        private int _tileID;
        private int _cameraID;
        private int _treeIndex;
        private string _cameraName;
        /// <summary>
        /// When true in LIVE mode the row gets the blue highlight background and, if tiled, white
        /// text; SEARCH and SETUP ignore it.
        /// </summary>
        private bool _IsClicked;

        /// <summary>
        /// Set by EventHappen in LIVE mode and cleared by EventConfirm once no motion, alarm, IV or
        /// audio flag remains; while true the LIVE text is orange whatever the click state.
        /// </summary>
        private bool _IsEvent;
        public bool IsEvent
        {
            set { _IsEvent = value; }
            get { return _IsEvent; }
        }

        public event Dragging Drag;
        public event Droped Drop;
        public event SearchChecked SearchCheck;
        public event SearchUnchecked SearchUncheck;
        public event Selected Select;
        public event LiveDoubleClicked LiveDoubleClick;
        public event TextWidthChanged TextWidthChange;
        
        /// <summary>
        /// The setter writes straight to the TextBlock, so it has to be called on the UI thread.
        /// </summary>
        public string CameraName
        {
            set
            {
                _cameraName = value;
                TB_CAMERANAME.Text = value;
            }
            get { return _cameraName; }
        }

        public int CameraID
        {
            set { _cameraID = value; }
            get { return _cameraID; }
        }

        public int TreeIndex
        {
            set { _treeIndex = value; }
            get { return _treeIndex; }
        }

        /// <summary>
        /// Setting ShowTileID or IsClicked directly changes nothing on screen until myUpdateLayout
        /// runs; SetTIleActivate stores both and repaints.
        /// </summary>
        public int ShowTileID
        {
            set { _tileID = value; }
            get { return _tileID; }
        }

        public bool IsClicked
        {
            set { _IsClicked = value; }
            get { return _IsClicked; }
        }

        /// <summary>
        /// Assigning goes through StateChanged, so it also swaps the status icon.
        /// </summary>
        public TreeStatus CameraStatus
        {
            set { StateChanged(value); }
            get { return _status; }
        }

        public int Live1
        {
            get;
            set;
        }
        public int Live2
        {
            get;
            set;
        }

        /// <summary>
        /// Brushes reused on every repaint; clr_clickbg has the same colour SETUP mode builds
        /// inline for tiled rows.
        /// </summary>
        private System.Windows.Media.SolidColorBrush clr_clickbg = new SolidColorBrush(Color.FromArgb(255, 0, 74, 191));
        private System.Windows.Media.SolidColorBrush clr_event = new SolidColorBrush(Color.FromArgb(255, 255, 150, 0));
        private System.Windows.Media.SolidColorBrush clr_click = new SolidColorBrush(Colors.Blue);
        private System.Windows.Media.SolidColorBrush clr_normal = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// The mouse handlers wired here act only in the modes they test, so SEARCH ignores clicks
        /// and SETUP reacts only to button-down.
        /// </summary>
        public TileIconItem()
        {
            // Required to initialize variables
            InitializeComponent();

            this.cb_search.Checked += cb_search_Checked;
            this.cb_search.Unchecked += cb_search_Unchecked;

			this.MouseLeftButtonDown += TV_CHLIST_MouseLeftButtonDown;
			this.MouseMove += TV_CHLIST_MouseMove;
			this.MouseLeftButtonUp += TV_CHLIST_MouseLeftButtonUp;
            
		}

        /// <summary>
        /// Pending single-click timer; non-null only between a first LIVE click and its 300 ms
        /// expiry, a second click, or a drag.
        /// </summary>
        Timer _ClickTimer; //타이머
        /// <summary>
        /// Time of the first click of a possible pair; its initial value is never compared on its
        /// own because _firstClickDone starts false.
        /// </summary>
        private DateTime _lastClick = DateTime.Now;  //더블클릭 용

        /// <summary>
        /// Creates a one-shot timer due in 300 ms; a period of -1 means it never repeats. If one is
        /// already pending, nothing new is scheduled.
        /// </summary>
        private void ClickTimer_Start()
        {
            if (_ClickTimer == null)
            {
                _ClickTimer = new Timer(OnClick, null, 300, -1);
            }
        }

        /// <summary>
        /// Disposing cancels a callback that has not started yet, and clearing the field lets the
        /// next first click start a new timer. With no timer it does nothing.
        /// </summary>
        private void ClickTimer_Stop()
        {
            if (_ClickTimer != null)
            {
                _ClickTimer.Dispose();
                _ClickTimer = null;
            }
        }
        /// <summary>
        /// Recomputes the row width from the current child sizes when the name block is resized.
        /// Unlike myUpdateLayout it starts from 0 rather than the fixed margin of 4, so the two can
        /// report widths 4 apart for the same sizes; NONE and ABOUT report 0.
        /// </summary>
        private void TB_CAMERANAME_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock block = (TextBlock)sender;

            double width = 0;
            switch (_mode)
            {
                case WEB_CLIENT_CC.Structs.UI_MODE.LIVE:
                    width += TB_CAMERANAME.ActualWidth;
                    width += TB_TILENUM.ActualHeight;
                    width += StateImage.ActualWidth;
                    break;
                case WEB_CLIENT_CC.Structs.UI_MODE.SEARCH:
                    width += TB_CAMERANAME.ActualWidth;
                    width += TB_TILENUM.ActualHeight;
                    width += cb_search.ActualWidth;
                    width += StateImage.ActualWidth;
                    break;
                case WEB_CLIENT_CC.Structs.UI_MODE.SETUP:
                    width += TB_CAMERANAME.ActualWidth;
                    width += TB_TILENUM.ActualHeight;
                    width += StateImage.ActualWidth;
                    break;
                case WEB_CLIENT_CC.Structs.UI_MODE.NONE:break;
                case WEB_CLIENT_CC.Structs.UI_MODE.ABOUT: break;
            }

            // TotalWidth is refreshed only while someone listens to TextWidthChange, so with no
            // subscriber it keeps its old value.
            if (TextWidthChange != null)
            {
                TextWidthChange(this, width);
                TotalWidth = width;
            }
        }

        //custom destructor
        ~TileIconItem()
        {
            // Runs on the finalizer thread with null event args, so Drop handlers must accept a
            // null e.
            if (Drop != null)
            {
                Drop(this, null);
            }
        }

        /// <summary>
        /// Last width reported through TextWidthChange, including the margin of 4 when it came from
        /// myUpdateLayout.
        /// </summary>
        public double TotalWidth;

		/// <summary>
		/// True from a LIVE first click until the button is released; while true, moves become Drag
		/// and the release becomes Drop.
		/// </summary>
		bool isMouseCaptured = false;
        private Point _clickPosition;
        /// <summary>
        /// Whether _clickPosition and _lastClick hold a first click that a second press can pair
        /// with.
        /// </summary>
        private bool _firstClickDone = false;

        /// <summary>
        /// In SETUP a press selects at once. In LIVE a press is either the first of a possible pair
        /// or, if under 300 ms after the stored first click, a second click that counts as a
        /// double-click only within 4 px on both axes.
        /// </summary>
        private void TV_CHLIST_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
		{
			TileIconItem icon = sender as TileIconItem;

            if(_mode == UI_MODE.SETUP)
            {
                if (Select != null)
                {
                    Select(this);
                }
            }

		    if (_mode == UI_MODE.LIVE)
            {
                DateTime now = DateTime.Now;

                // Example: first click at t=0; a press at t=250 ms takes the else branch, while
                // one at t=320 ms starts a new pair, the timer having already raised Select at 300
                // ms.
                if( ((now - _lastClick).TotalMilliseconds > 300) || !_firstClickDone)
                {
                    // New pair of clicks -- save first click position and time
                    _clickPosition = e.GetPosition(this.LayoutRoot);
                    _firstClickDone = true;
                    _lastClick = DateTime.Now;

                    // Capturing keeps MouseMove and MouseLeftButtonUp coming to this control even
                    // if the pointer leaves it during a drag; Handled keeps the press from
                    // reaching further handlers.
                    isMouseCaptured = true;
                    icon.CaptureMouse();
                    e.Handled = true;

                    //클릭 타이머 생성
                    ClickTimer_Start();
                }
                else
                {
                    // Check if the second click is within the time/distance threshold
                    Point currentPosition = e.GetPosition(this.LayoutRoot);
                    // Example: first click at (10,10), second at (13,12) differs by 3 and 2, both
                    // under 4, so it is a double-click; at (14,10) the X gap of 4 fails, the pair
                    // is dropped, and the pending timer still raises Select for the first click.
                    if ((Math.Abs(_clickPosition.X - currentPosition.X) < 4) &&
                        (Math.Abs(_clickPosition.Y - currentPosition.Y) < 4))
                    {
                        //더블 클릭 이벤트
                        //클릭 타이머 정지
                        ClickTimer_Stop();

                        // Stopping the timer first means this pair yields LiveDoubleClick but no
                        // Select. The second press neither captures the mouse nor updates
                        // _lastClick, so a third press within 300 ms of the first click is judged
                        // against that same first click.
                        if (LiveDoubleClick != null)
                        {
                            LiveDoubleClick(this);
                        }
                    }
                    else
                    {
                        // invalid second click (too far away) -- discard it
                        _firstClickDone = false;
                    }
                }
            }
		}

		/// <summary>
		/// Any move while captured counts as a drag, with no distance threshold: it cancels a
		/// Select not yet raised and raises Drag on each move.
		/// </summary>
		private void TV_CHLIST_MouseMove(Object sender, MouseEventArgs e)
		{
            if (_mode == UI_MODE.LIVE)
            {
                if (isMouseCaptured)
                {
                    //클릭 타이머 정지
                    ClickTimer_Stop();
                    if (Drag != null)
                    {
                        Drag(this, e);
                    }
                }
            }
		}

		/// <summary>
		/// Releases the capture taken on the first press and raises Drop even if the mouse never
		/// moved, so a plain click yields Drop and then Select when the timer fires; the release
		/// after a double-click's second press raises nothing because capture was already released.
		/// </summary>
		private void TV_CHLIST_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
		{
            if (_mode == UI_MODE.LIVE )
            {
                TileIconItem icon = sender as TileIconItem;

                if (isMouseCaptured)
                {
                    isMouseCaptured = false;
                    icon.ReleaseMouseCapture();
                    if (Drop != null)
                    {
                        Drop(this, e);
                    }
                }
            }
		}

        /// <summary>
        /// This is the System.Threading.Timer callback, so it runs on a thread-pool thread rather
        /// than the UI thread; it hands the click to the UI thread, which stops the timer first so
        /// the same click raises Select at most once.
        /// </summary>
        private void OnClick(Object arg)
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                //클릭 타이머 정지
                ClickTimer_Stop();
                if (Select != null)
                {
                    Select(this);
                }
            });
        }

        /// <summary>
        /// Both handlers fire for user clicks and for programmatic IsChecked changes, so SetMode,
        /// SetSearchBox and the SEARCH-mode repaint can also raise SearchCheck or SearchUncheck.
        /// </summary>
        void cb_search_Unchecked(object sender, RoutedEventArgs e)
        {
           if( SearchUncheck != null )
            {
                SearchUncheck(this);
            }
        }

        void cb_search_Checked(object sender, RoutedEventArgs e)
        {
            if (SearchCheck != null)
            {
                SearchCheck(this);
            }
        }

        /// <summary>
        /// Only rows not on a tile take the value; in SEARCH mode tiled rows are held checked and
        /// disabled by myUpdateLayout.
        /// </summary>
        public void SetSearchBox(bool b)
        {
            if (_tileID == 0)
            {
                this.cb_search.IsChecked = b;
            }            
        }

        /// <summary>
        /// Stores the status and swaps the icon directly, so it must run on the UI thread; a status
        /// with no case keeps the camera-on icon.
        /// </summary>
        public void StateChanged(TreeStatus State)
        {
            _status = State;

            IMAGE index = IMAGE.ico_camera_on;

            switch (State)
            {
                case TreeStatus.CAMERA_CONNECT_ACTIVATED:
                    index = IMAGE.ico_camera_on;
                    break;
                case TreeStatus.CAMERA_CONNECT_DEACTIVATED:
                    index = IMAGE.ico_camera_off;
                    break;
                case TreeStatus.CAMERA_CONNECT_MANUAL_RECORD:
                    index = IMAGE.ico_camera_current_record;
                    break;
                case TreeStatus.CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD:
                    index = IMAGE.ico_camera_alltime_record;
                    break;
                case TreeStatus.CAMERA_CONNECT_SCHEDULE_RECORD:
                    index = IMAGE.ico_camera_plan_record;
                    break;
                case TreeStatus.CAMERA_DICONNECT_ACTIVATED:
                    index = IMAGE.ico_camera_on_cn_fail;
                    break;
                case TreeStatus.CAMERA_DICONNECT_DEACTIVATED:
                    index = IMAGE.ico_camera_off_cn_fail;
                    break;
                case TreeStatus.CAMERA_PTZ_CONNECT_ACTIVATED:
                    index = IMAGE.ico_camera_ptz_on;
                    break;
                case TreeStatus.CAMERA_PTZ_CONNECT_DEACTIVATED:
                    index = IMAGE.ico_camera_ptz_off;
                    break;
                case TreeStatus.CAMERA_PTZ_CONNECT_MANUAL_RECORD:
                    index = IMAGE.ico_camera_ptz_current_record;
                    break;
                case TreeStatus.CAMERA_PTZ_CONNECT_MANUAL_SCHEDULE_RECORD:
                    index = IMAGE.ico_camera_ptz_alltime_record;
                    break;
                case TreeStatus.CAMERA_PTZ_CONNECT_SCHEDULE_RECORD:
                    index = IMAGE.ico_camera_ptz_plan_record;
                    break;
                case TreeStatus.CAMERA_PTZ_DICONNECT_ACTIVATED:
                    index = IMAGE.ico_camera_ptz_on_cn_fail;
                    break;
                case TreeStatus.CAMERA_PTZ_DICONNECT_DEACTIVATED:
                    index = IMAGE.ico_camera_ptz_off_cn_fail;
                    break;
                default:
                    break;
            }
            StateImage.Source = Utility.GetImgae(index);
        }
		
        /// <summary>
        /// Casting the nullable IsChecked throws if the box is ever in its null state; the shown
        /// code only ever sets true or false.
        /// </summary>
        public bool GetSelected()
        {
            return (bool)this.cb_search.IsChecked;
        }

        /// <summary>
        /// Each listed mode resets the row to unchecked, no tile and not clicked, which schedules a
        /// repaint and may raise SearchUncheck; NONE and ABOUT only store the mode and leave the
        /// visuals unchanged.
        /// </summary>
        public void SetMode(UI_MODE mode)
        {
            _mode = mode;

            switch (mode)
            {
                case UI_MODE.LIVE:
                    
                    this.cb_search.Visibility = System.Windows.Visibility.Collapsed;
                    this.cb_search.IsChecked = false;
                    SetTIleActivate(0, false);
                    
                    return;
                case UI_MODE.SEARCH:
                    this.cb_search.Visibility = System.Windows.Visibility.Visible;
                    this.cb_search.IsChecked = false;
                    SetTIleActivate(0, false);
                    return;
                case UI_MODE.SETUP:
                    this.cb_search.Visibility = System.Windows.Visibility.Collapsed;
                    this.cb_search.IsChecked = false;
                    SetTIleActivate(0, false);
                    return;
                default: return;
            }
        }

        /// <summary>
        /// Stores tile and highlight together and queues a repaint; passing 0 marks the camera as
        /// not on any tile.
        /// </summary>
        public void SetTIleActivate(int showtileID, Boolean IsClicked)
        {
            _tileID = showtileID;
            _IsClicked = IsClicked;
            myUpdateLayout();
        }

        /// <summary>
        /// Flags change only in LIVE mode, but the repaint is queued in every mode. Type 1, or any
        /// type with no case, sets _IsEvent with no per-type flag, so the next EventConfirm of any
        /// type clears it unless a flag is set; after EventHappen(0) and EventHappen(1), confirming
        /// 1 keeps the text orange because _IsMotion is still set.
        /// </summary>
        public void EventHappen(int type)
        {
            if (_mode == UI_MODE.LIVE)
            {
                _IsEvent = true;
                switch (type)
                {
                    case 1:
                        break;
                    case 0:
                        _IsMotion = true;
                        break;
                    case 2:
                        _IsAlarm = true;
                        break;
                    case 15:
                        _IsIV = true;
                        break;
                    case 27:
                        _IsAudio = true;
                        break;
                }


            }
            myUpdateLayout();
        }

        /// <summary>
        /// Clears one flag in any mode; _IsEvent drops only when all four flags are clear. Example:
        /// after events 0 and 2, EventConfirm(0) leaves the text orange and EventConfirm(2)
        /// restores normal colours.
        /// </summary>
        public void EventConfirm(int type)
        {
            switch (type)
            {
                case 0:
                    _IsMotion = false;
                    break;
                case 2:
                    _IsAlarm = false;
                    break;
                case 15:
                    _IsIV = false;
                    break;
                case 27:
                    _IsAudio = false;
                    break;
                case 1:
                    break;
            }
            if (!_IsMotion && !_IsAlarm && !_IsIV && !_IsAudio)
            {
                _IsEvent = false;
            }
            myUpdateLayout();
        }

        /// <summary>
        /// Per-type pending flags behind _IsEvent; only EventHappen and EventConfirm change them,
        /// and SetMode does not reset them.
        /// </summary>
        bool _IsMotion, _IsAudio, _IsAlarm, _IsIV;

        /// <summary>
        /// Clears all four flags; each EventConfirm queues its own repaint, so four repaints are
        /// posted.
        /// </summary>
        public void AllEventConfirm()
        {
            EventConfirm(27);
			EventConfirm(0);
			EventConfirm(2);
            EventConfirm(15);
		}

		/// <summary>
		/// Posts the work to the Dispatcher so any thread can call it; the delegate reads the
		/// fields when it runs, so several quick calls all paint the latest state.
		/// </summary>
		public void myUpdateLayout()
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                double width = 0;
                switch (_mode)
                {
                    case UI_MODE.LIVE:
                        
                        // LIVE text colour is set by tile, then overridden by events: tiled and
                        // clicked is white, tiled only is blue, untiled is black, and an
                        // unconfirmed event makes both text blocks orange over any of these.
                        if (IsClicked)
                        {
                            this.LayoutRoot.Background = clr_clickbg;
                            this.Background = clr_clickbg;
                        }
                        else
                        {
                            this.LayoutRoot.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                        }

                        if (_tileID != 0)
                        {
                            TB_TILENUM.Text = string.Format("({0}) ", _tileID);
                            if (IsClicked)
                            {
                                TB_TILENUM.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                                TB_CAMERANAME.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                            }
                            else
                            {
                                TB_TILENUM.Foreground = clr_click;
                                TB_CAMERANAME.Foreground = clr_click;
                            }

                        }
                        else
                        {
                            TB_TILENUM.Text = "";
                            TB_TILENUM.Foreground = clr_normal;
                            TB_CAMERANAME.Foreground = clr_normal;
                        }

                        if (_IsEvent)
                        {
                            TB_TILENUM.Foreground = clr_event;
                            TB_CAMERANAME.Foreground = clr_event;
                        }

                        break;
                    case UI_MODE.SEARCH:
                        // A row on a tile is forced checked and locked, and the programmatic check
                        // raises SearchCheck; leaving a tile re-enables the box but keeps its
                        // checked state.
                        if (_tileID != 0)
                        {
                            this.cb_search.IsChecked = true;
                            this.cb_search.IsEnabled = false;
                        }
                        else
                        {
                            this.cb_search.IsEnabled = true;
                        }
                        this.LayoutRoot.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                        this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);

                        TB_TILENUM.Text = "";
                        TB_TILENUM.Foreground = clr_normal;
                        TB_CAMERANAME.Foreground = clr_normal;
                        break;
                    case UI_MODE.SETUP:
                        // SETUP shows tile membership only by colour, blue background with white
                        // text on a tile and white with black text otherwise; IsClicked is ignored
                        // here.
                        if (_tileID != 0)
                        {
                            LayoutRoot.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 0, 74, 191));
                            this.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 0, 74, 191));
                            TB_TILENUM.Text = "";
                            TB_TILENUM.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                            TB_CAMERANAME.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                        }
                        else
                        {
                            TB_TILENUM.Text = "";
                            this.LayoutRoot.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

                            TB_TILENUM.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                            TB_CAMERANAME.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        }
                        break;
                }

                //MARGIN 4는 고정
                width = 4;
                // ActualWidth values come from the last layout pass, not from text set earlier in
                // this same callback, so the width can be one layout behind until the name block's
                // SizeChanged handler reports again. Example in LIVE: name 80, tile label height
                // 16, icon 20 gives 4 + 80 + 16 + 20 = 120; SEARCH adds the checkbox width.
                switch (_mode)
                {
                    case UI_MODE.LIVE:
                        width += TB_CAMERANAME.ActualWidth;
                        width += TB_TILENUM.ActualHeight;
                        width += StateImage.ActualWidth;
                        break;
                    case UI_MODE.SEARCH:
                        width += TB_CAMERANAME.ActualWidth;
                        width += TB_TILENUM.ActualHeight;
                        width += cb_search.ActualWidth;
                        width += StateImage.ActualWidth;
                        break;
                    case UI_MODE.SETUP:
                        width += TB_CAMERANAME.ActualWidth;
                        width += TB_TILENUM.ActualHeight;
                        width += StateImage.ActualWidth;
                        break;
                    case UI_MODE.NONE:break;
                    case UI_MODE.ABOUT: break;
                }
                if (TextWidthChange != null)
                {
                    TextWidthChange(this, width);
                    TotalWidth = width;
                }
            });
        }

        /// <summary>
        /// Copies tile, click and status from cameraobject; the status and name setters touch
        /// controls directly, so call it on the UI thread, and the final myUpdateLayout applies the
        /// tile and click colours.
        /// </summary>
        public void SetCameraInfo(CCameraObject cameraobject)
        {
            _tileID = cameraobject.showtileID;
            _IsClicked = cameraobject.IsClick;
            CameraStatus = cameraobject.status;
            CameraName = cameraobject.cameraName;
            myUpdateLayout();
        }
    }
}
