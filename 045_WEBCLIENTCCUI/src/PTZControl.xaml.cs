/*
 * A PTZ camera control panel: it turns mouse presses and button clicks into PTZ, auto-mode and
 * OSD-menu events for subscribers to carry out, and enables or grays buttons according to a
 * capability bit mask. Direction, zoom, iris and focus buttons send a command on left press and a
 * stop command on release. The scan, pattern, autopan and tour buttons toggle per-button flags,
 * and the menu button alternates on/off. Public setters change enablement, visibility or hit
 * testing, and post most UI work through the Dispatcher so they can be called from other threads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Structs;
using LangLib_SL;

namespace WEB_CLIENT_CC_UI
{
    public  partial  class PTZControl : UserControl
    {
        /// <summary>
        /// Raised with a single PTZ_CMD for press-and-hold controls. Each press sends a move
        /// command and each release sends a stop command, so a subscriber sees them in pairs.
        /// </summary>
        public event PTZCommand PTZExecute;
        /// <summary>
        /// Raised by the four auto-mode buttons with the action and that button's flag as it was
        /// before the click, so the bool tells the subscriber which state is being left.
        /// </summary>
        public event PTZAutoCommand PTZAutoExecute;
        /// <summary>
        /// Raised for the menu toggle and the six OSD navigation buttons. Unlike the other events,
        /// it passes the clicked button as sender rather than this control.
        /// </summary>
        public event MenuCommand MenuExcute;
        /// <summary>
        /// Raised with no arguments when the preset button is clicked.
        /// </summary>
        public event ShowPresetControl ShowPreset;
       

        /// <summary>
        /// Running flags for the auto modes, all starting false. Each one flips only when its click
        /// reaches a PTZAutoExecute subscriber. isScan is also cleared by every manual press
        /// handler further down.
        /// </summary>
        private bool isAutopan;
        private bool isScan;
        private bool isTour;
        private bool isPattern;
        /// <summary>
        /// Tracks whether the last menu click sent MENU_ON. It flips on every click even when
        /// MenuExcute has no subscriber, so it can drift from the device if clicks happen before
        /// anyone subscribes.
        /// </summary>
        private bool menuTogle;

        /// <summary>
        /// Gray brush applied to the function buttons when SetCap disables them.
        /// </summary>
        private System.Windows.Media.Brush _enable;
        /// <summary>
        /// Foreground copied from BTN_MENU at construction; SetCap uses it to restore the normal
        /// look of a re-enabled function button.
        /// </summary>
        private System.Windows.Media.Brush _able;

        /// <summary>
        /// Last mode passed to SetMode. It is written synchronously, ahead of the visibility
        /// change.
        /// </summary>
        public UI_MODE _mode;

        public PTZControl()
        {
            // Must run first: the named buttons used below only exist after the XAML is loaded,
            // and BTN_MENU's brush must be read from the loaded markup.
            this.InitializeComponent();
            // Captured before any SetCap call can recolor BTN_MENU, so it keeps the markup's
            // original foreground.
            _able = this.BTN_MENU.Foreground;
            _enable = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            // Only the six function buttons and six OSD buttons are wired for Click here. The
            // press-and-hold handlers below react to MouseLeftButtonDown/Up instead, so they fire
            // on press and release rather than on a completed click.
            this.BTN_AUTOPAN.Click += new RoutedEventHandler(BTN_AUTOPAN_Click);
            this.BTN_PATTERN.Click += new RoutedEventHandler(BTN_PATTERN_Click);
            this.BTN_PRESET.Click += new RoutedEventHandler(BTN_PRESET_Click);
            this.BTN_SCAN.Click += new RoutedEventHandler(BTN_SCAN_Click);
            this.BTN_TOUR.Click += new RoutedEventHandler(BTN_TOUR_Click);
            this.BTN_MENU.Click += new RoutedEventHandler(BTN_MENU_Click);
            this.btnOSDDown.Click += new RoutedEventHandler(btnOSDDown_Click);
            this.btnOSDUp.Click += new RoutedEventHandler(btnOSDUp_Click);
            this.btnOSDLeft.Click += new RoutedEventHandler(btnOSDLeft_Click);
            this.btnOSDRight.Click += new RoutedEventHandler(btnOSDRight_Click);
            this.btnOSDSet.Click += new RoutedEventHandler(btnOSDSet_Click);
            this.btnOSDEsc.Click += new RoutedEventHandler(btnOSDEsc_Click);

            // These custom buttons take their tooltip through ButtonToolTipText. The key strings,
            // trailing spaces included, are passed to GetTransText exactly as written.
            this.BTN_AUTOPAN.ButtonToolTipText = MultilingualOperation.GetTransText("SWING/AUTOPAN ");
            this.BTN_PATTERN.ButtonToolTipText = MultilingualOperation.GetTransText("TRACE/PATTERN ");
            this.BTN_PRESET.ButtonToolTipText = MultilingualOperation.GetTransText("PRESET ");
            this.BTN_SCAN.ButtonToolTipText = MultilingualOperation.GetTransText("GROUP/SCAN ");
            this.BTN_TOUR.ButtonToolTipText = MultilingualOperation.GetTransText("TOUR ");
            this.BTN_MENU.ButtonToolTipText = MultilingualOperation.GetTransText("MENU ");
            this.btnOSDDown.ButtonToolTipText = MultilingualOperation.GetTransText("DOWN ");
            this.btnOSDUp.ButtonToolTipText = MultilingualOperation.GetTransText("UP ");
            this.btnOSDLeft.ButtonToolTipText = MultilingualOperation.GetTransText("LEFT ");
            this.btnOSDRight.ButtonToolTipText = MultilingualOperation.GetTransText("RIGHT ");
            this.btnOSDSet.ButtonToolTipText = MultilingualOperation.GetTransText("SET ");
            this.btnOSDEsc.ButtonToolTipText = MultilingualOperation.GetTransText("ESC ");

            // The press-and-hold buttons get their tooltips through the standard ToolTipService
            // attached property instead. Some keys here, such as "UP " and "LEFT ", are the same
            // strings used for the OSD buttons above.
            ToolTipService.SetToolTip(BTN_UPLEFT, MultilingualOperation.GetTransText("Left up"));
            ToolTipService.SetToolTip(BTN_UP, MultilingualOperation.GetTransText("UP "));
            ToolTipService.SetToolTip(BTN_UPRIGHT, MultilingualOperation.GetTransText("Right Up"));
            ToolTipService.SetToolTip(BTN_LEFT, MultilingualOperation.GetTransText("LEFT "));
            ToolTipService.SetToolTip(BTN_RIGHT, MultilingualOperation.GetTransText("RIGHT "));
            ToolTipService.SetToolTip(BTN_DOWNLEFT, MultilingualOperation.GetTransText("Left Down"));
            ToolTipService.SetToolTip(BTN_DOWN, MultilingualOperation.GetTransText("DOWN "));
            ToolTipService.SetToolTip(BTN_DOWNRIGHT, MultilingualOperation.GetTransText("Right Down"));
            ToolTipService.SetToolTip(BTN_ZOOMIN, MultilingualOperation.GetTransText("ZOOM IN"));
            ToolTipService.SetToolTip(BTN_ZOOMOUT, MultilingualOperation.GetTransText("ZOOM OUT"));
            ToolTipService.SetToolTip(BTN_IRISOPEN, MultilingualOperation.GetTransText("IRIS IN"));
            ToolTipService.SetToolTip(BTN_IRISCLOSE, MultilingualOperation.GetTransText("IRIS OUT"));
            ToolTipService.SetToolTip(BTN_FOCUSNEAR, MultilingualOperation.GetTransText("FOCUS NEAR"));
            ToolTipService.SetToolTip(BTN_FOCUSFAR, MultilingualOperation.GetTransText("FOCUS FAR"));
            ToolTipService.SetToolTip(BTN_IRIS, MultilingualOperation.GetTransText("IRIS"));
            ToolTipService.SetToolTip(BTN_FOCUS, MultilingualOperation.GetTransText("FOCUS"));
            ToolTipService.SetToolTip(BTN_ZOOM, MultilingualOperation.GetTransText("ZOOM"));            
        }

        /// <summary>
        /// Disables the whole panel while area zoom is active and re-enables it afterwards. Because
        /// IsEnabled on the control applies to its child buttons, this overrides the per-button
        /// state from SetCap until it is called with false.
        /// </summary>
        public void SetAreaZoom(bool areaZoomAction)
        {
            if (areaZoomAction)
            {
                this.IsEnabled = false;
            }
            else
            {
                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the panel in live mode and collapses it for both playback modes. A mode not listed
        /// in the switch leaves the visibility as it was.
        /// </summary>
        public void SetMode(WEB_CLIENT_CC.Structs.UI_MODE mode)
        {
            this._mode = mode;
            // The visibility change is posted rather than run inline, so it may happen after this
            // method returns. A caller reading Visibility right away can still see the old value
            // even though _mode is already updated.
            this.Dispatcher.BeginInvoke(delegate()
            {
                switch (mode)
                {
                    case UI_MODE.MODE_LIVE:
                        this.Visibility = Visibility.Visible;
                        break;
                    case UI_MODE.MODE_PLAYBACK:
                        this.Visibility = Visibility.Collapsed;
                        break;
                    case UI_MODE.MODE_REALTIME_PLAYBACK:
                        this.Visibility = Visibility.Collapsed;
                        break;
                }
            });
        }

        /// <summary>
        /// Maps each capability bit to enablement of its buttons, in one posted batch so it can be
        /// called off the UI thread. Example: a cap with PTZCTL_PTZ and PTZCTL_ZOOM but no
        /// PTZCTL_DIR disables all eight direction buttons and enables zoom in/out.
        /// </summary>
        public void SetCap(PTZ_CAP2 cap)
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                // Direction buttons need both the PTZ bit and the DIR bit; either one alone leaves
                // all eight disabled.
                if ((cap & PTZ_CAP2.PTZCTL_PTZ) != 0 && (cap & PTZ_CAP2.PTZCTL_DIR) != 0)
                {
                    BTN_UPLEFT.IsEnabled = true;
                    BTN_UP.IsEnabled = true;
                    BTN_UPRIGHT.IsEnabled = true;
                    BTN_LEFT.IsEnabled = true;
                    BTN_RIGHT.IsEnabled = true;
                    BTN_DOWNLEFT.IsEnabled = true;
                    BTN_DOWN.IsEnabled = true;
                    BTN_DOWNRIGHT.IsEnabled = true;
                }
                else
                {
                    BTN_UPLEFT.IsEnabled = false;
                    BTN_UP.IsEnabled = false;
                    BTN_UPRIGHT.IsEnabled = false;
                    BTN_LEFT.IsEnabled = false;
                    BTN_RIGHT.IsEnabled = false;
                    BTN_DOWNLEFT.IsEnabled = false;
                    BTN_DOWN.IsEnabled = false;
                    BTN_DOWNRIGHT.IsEnabled = false;
                }
                // Zoom, focus and iris pairs only switch IsEnabled and keep their foreground. The
                // function buttons from the trace branch onward also swap between the _able and
                // _enable brushes.
                if ((cap & PTZ_CAP2.PTZCTL_ZOOM) != 0)
                {
                    BTN_ZOOMIN.IsEnabled = true;
                    BTN_ZOOMOUT.IsEnabled = true;
                }
                else
                {
                    BTN_ZOOMIN.IsEnabled = false;
                    BTN_ZOOMOUT.IsEnabled = false;
                }
                if ((cap & PTZ_CAP2.PTZCTL_FOCUS) != 0)
                {
                    BTN_FOCUSNEAR.IsEnabled = true;
                    BTN_FOCUSFAR.IsEnabled = true;
                }
                else
                {
                    BTN_FOCUSNEAR.IsEnabled = false;
                    BTN_FOCUSFAR.IsEnabled = false;
                }
                if ((cap & PTZ_CAP2.PTZCTL_IRIS) != 0)
                {
                    BTN_IRISCLOSE.IsEnabled = true;
                    BTN_IRISOPEN.IsEnabled = true;
                }
                else
                {
                    BTN_IRISCLOSE.IsEnabled = false;
                    BTN_IRISOPEN.IsEnabled = false;
                }
                if ((cap & PTZ_CAP2.PTZCTL_TRACE) != 0)
                {
                    BTN_PATTERN.IsEnabled = true;
                    BTN_PATTERN.Foreground = _able;
                }
                else
                {
                    BTN_PATTERN.IsEnabled = false;
                    BTN_PATTERN.Foreground = _enable;
                }
                if ((cap & PTZ_CAP2.PTZCTL_PRESET) != 0)
                {
                    BTN_PRESET.IsEnabled = true;
                    BTN_PRESET.Foreground = _able;
                }
                else
                {
                    BTN_PRESET.IsEnabled = false;
                    BTN_PRESET.Foreground = _enable;
                }
                if ((cap & PTZ_CAP2.PTZCTL_SCAN) != 0)
                {
                    BTN_SCAN.IsEnabled = true;
                    BTN_SCAN.Foreground = _able;
                }
                else
                {
                    BTN_SCAN.IsEnabled = false;
                    BTN_SCAN.Foreground = _enable;
                }
                // Autopan has no bit of its own here: either the AUTOPAN or the SWING bit is
                // enough to enable the button.
                if (((cap & PTZ_CAP2.PTZCTL_AUTOPAN) != 0) || ((cap & PTZ_CAP2.PTZCTL_SWING) != 0))
                {
                    BTN_AUTOPAN.IsEnabled = true;
                    BTN_AUTOPAN.Foreground = _able;
                }
                else
                {
                    BTN_AUTOPAN.IsEnabled = false;
                    BTN_AUTOPAN.Foreground = _enable;
                }
                if ((cap & PTZ_CAP2.PTZCTL_TOUR) != 0)
                {
                    BTN_TOUR.IsEnabled = true;
                    BTN_TOUR.Foreground = _able;
                }
                else
                {
                    BTN_TOUR.IsEnabled = false;
                    BTN_TOUR.Foreground = _enable;
                }
                // The OSD bit covers both the menu toggle and the six OSD navigation buttons. It
                // does not reset menuTogle, so the next menu click continues the old on/off
                // alternation.
                if ((cap & PTZ_CAP2.PTZCTL_OSD) != 0)
                {
                    BTN_MENU.IsEnabled = true;
                    BTN_MENU.Foreground = _able;

                    btnOSDUp.IsEnabled = true;
                    btnOSDDown.IsEnabled = true;
                    btnOSDRight.IsEnabled = true;
                    btnOSDLeft.IsEnabled = true;
                    btnOSDSet.IsEnabled = true;
                    btnOSDEsc.IsEnabled = true;

                    // Only Esc and Set get an explicit foreground; the four arrow buttons rely on
                    // IsEnabled alone. A new brush is created on every call.
                    btnOSDEsc.Foreground = new SolidColorBrush(Colors.Black);
                    btnOSDSet.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    BTN_MENU.IsEnabled = false;
                    BTN_MENU.Foreground = _enable;

                    btnOSDUp.IsEnabled = false;
                    btnOSDDown.IsEnabled = false;
                    btnOSDRight.IsEnabled = false;
                    btnOSDLeft.IsEnabled = false;
                    btnOSDSet.IsEnabled = false;
                    btnOSDEsc.IsEnabled = false;

                    btnOSDEsc.Foreground = new SolidColorBrush(Colors.Gray);
                    btnOSDSet.Foreground = new SolidColorBrush(Colors.Gray);
                }
            });
        }

        /// <summary>
        /// When a tile is selected, disables and grays the six OSD navigation buttons but leaves
        /// BTN_MENU as SetCap set it. With no selected tile, nothing changes. A later SetCap call
        /// with the OSD bit enables the OSD buttons again.
        /// </summary>
        public void SetClickedTile()
        {
            WEB_CLIENT_CC.GTileContainer.TileInfo pCurSelectTile;
            // The selected tile is looked up on the calling thread, and only the button changes
            // are posted to the Dispatcher.
            pCurSelectTile = WEB_CLIENT_CC.GTileContainer.TileInfos.Instance.GetSelectedTileInfo();
            
            if (pCurSelectTile != null )
            {
                this.Dispatcher.BeginInvoke(delegate()
                {
                    btnOSDUp.IsEnabled = false;
                    btnOSDDown.IsEnabled = false;
                    btnOSDRight.IsEnabled = false;
                    btnOSDLeft.IsEnabled = false;
                    btnOSDSet.IsEnabled = false;
                    btnOSDEsc.IsEnabled = false;

                    btnOSDEsc.Foreground = new SolidColorBrush(Colors.Gray);
                    btnOSDSet.Foreground = new SolidColorBrush(Colors.Gray);
                });
            }
        }

        #region EVENT
        /// <summary>
        /// Alternates between MENU_ON and MENU_OFF. The first click after construction sends
        /// MENU_ON, the second MENU_OFF, and so on.
        /// </summary>
        void BTN_MENU_Click(object sender, RoutedEventArgs e)
        {
            if (!menuTogle)
            {
                menuTogle = true;
                if (MenuExcute != null)
                {
                    this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON);
                }
            }
            else
            {
                menuTogle = false;
                if (MenuExcute != null)
                {
                    this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_OFF);
                }
            }
        }
        /// <summary>
        /// Unlike the other handlers, this one is not wrapped in a subscriber check.
        /// </summary>
        void BTN_PRESET_Click(object sender, RoutedEventArgs e)
        {
            this.ShowPreset();
        }
        /// <summary>
        /// Toggles scan. First click: isScan is false, so ACT_SCAN goes out with false and isScan
        /// becomes true. The next click sends ACT_SCAN with true and resets it to false. A manual
        /// press in between clears isScan, so the following scan click sends false again.
        /// </summary>
        void BTN_SCAN_Click(object sender, RoutedEventArgs e)
        {
            if (PTZAutoExecute != null)
            {
                // Both branches raise the same event with the current flag and then invert it. The
                // if/else only decides which value is stored afterwards.
                if(!isScan)
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_SCAN, isScan);
                    isScan = true;
                }
                else
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_SCAN, isScan);
                    isScan = false;
                }                
            }
        }
        /// <summary>
        /// Same toggle as scan, for ACT_PATTERN with isPattern. Manual presses do not reset this
        /// flag.
        /// </summary>
        void BTN_PATTERN_Click(object sender, RoutedEventArgs e)
        {
            if (PTZAutoExecute != null)
            {
                if (!isPattern)
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_PATTERN, isPattern);
                    isPattern = true;
                }
                else
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_PATTERN, isPattern);
                    isPattern = false;
                }
            }
        }
        /// <summary>
        /// Same toggle for ACT_AUTOPAN, the button SetCap enables for either the autopan or the
        /// swing bit.
        /// </summary>
        void BTN_AUTOPAN_Click(object sender, RoutedEventArgs e)
        {
            if (PTZAutoExecute != null)
            {
                if (!isAutopan)
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_AUTOPAN, isAutopan);
                    isAutopan = true;
                }
                else
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_AUTOPAN, isAutopan);
                    isAutopan = false;
                }
            }
        }
        /// <summary>
        /// Same toggle for ACT_TOUR with isTour. Like pattern and autopan, it is not reset by
        /// manual presses.
        /// </summary>
        void BTN_TOUR_Click(object sender, RoutedEventArgs e)
        {
            if (PTZAutoExecute != null)
            {
                if (!isTour)
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_TOUR, isTour);
                    isTour = true;
                }
                else
                {
                    this.PTZAutoExecute(this, WEB_CLIENT_CC.Structs.PTZ_ACTIONS.ACT_TOUR, isTour);
                    isTour = false;
                }
            }
        }
        /// <summary>
        /// Every press-and-hold handler first clears isScan, since manual movement is taken to end
        /// a scan. It then sends its move command. Only isScan is cleared; the other auto-mode
        /// flags keep their values.
        /// </summary>
        void BTN_UPLEFT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_LEFT_UP);
            }
        }
        /// <summary>
        /// Release sends CMD_STOP_DIR. Every direction button, and also zoom and iris, use this
        /// same stop on release.
        /// </summary>
        void BTN_UPLEFT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_UP_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_UP);
            }
        }
        void BTN_UP_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_UPRIGHT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_RIGHT_UP);
            }
        }
        void BTN_UPRIGHT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_LEFT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_LEFT);
            }
        }
        void BTN_LEFT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_RIGHT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_RIGHT);
            }
        }
        void BTN_RIGHT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_DOWNLEFT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_LEFT_DOWN);
            }
        }
        void BTN_DOWNLEFT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_DOWN_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_DOWN);
            }
        }
        void BTN_DOWN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_DOWNRIGHT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_RIGHT_DOWN);
            }
        }
        void BTN_DOWNRIGHT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        /// <summary>
        /// Zoom in: the press sends CMD_ZOOM_IN after clearing isScan, and the release below stops
        /// with CMD_STOP_DIR.
        /// </summary>
        void BTN_ZOOMIN_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_ZOOM_IN);
            }
        }
        void BTN_ZOOMIN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_ZOOMOUT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_ZOOM_OUT);
            }
        }
        void BTN_ZOOMOUT_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        /// <summary>
        /// Iris open and close follow the same press/release pattern as zoom, each with its own
        /// move command.
        /// </summary>
        void BTN_IRISOPEN_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_IRIS_OPEN);
            }
        }
        void BTN_IRISOPEN_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        void BTN_IRISCLOSE_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_IRIS_CLOSE);
            }
        }
        void BTN_IRISCLOSE_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_STOP_DIR);
            }
        }
        /// <summary>
        /// Focus near/far follow the same press pattern, but their releases send CMD_FOCUS_STOP
        /// instead of CMD_STOP_DIR.
        /// </summary>
        void BTN_FOCUSNEAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_FOCUS_NEAR);
            }
        }
        /// <summary>
        /// Focus releases use the focus-specific stop, not the direction stop used by every other
        /// release handler.
        /// </summary>
        void BTN_FOCUSNEAR_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_FOCUS_STOP);
            }
        }
        void BTN_FOCUSFAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isScan)
            {
                this.isScan = false;
            }
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_FOCUS_FAR);
            }
        }
        void BTN_FOCUSFAR_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PTZExecute != null)
            {
                this.PTZExecute(this, WEB_CLIENT_CC.Structs.PTZ_CMD.CMD_FOCUS_STOP);
            }
        }
        /// <summary>
        /// The six OSD handlers each send one MENU_DIRECTION value per click, with no state kept
        /// here. SetCap and SetClickedTile decide whether they can be clicked at all.
        /// </summary>
        void btnOSDEsc_Click(object sender, RoutedEventArgs e)
        {
            if (MenuExcute != null)
            {
                this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON_ESC);
            }
        }
        void btnOSDSet_Click(object sender, RoutedEventArgs e)
        {
            if (MenuExcute != null)
            {
                this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON_SET);
            }
        }
        void btnOSDRight_Click(object sender, RoutedEventArgs e)
        {
            if (MenuExcute != null)
            {
                this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON_RIGHT);
            }
        }
        void btnOSDLeft_Click(object sender, RoutedEventArgs e)
        {
            if (MenuExcute != null)
            {
                this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON_LEFT);
            }
        }
        void btnOSDUp_Click(object sender, RoutedEventArgs e)
        {
            if (MenuExcute != null)
            {
                this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON_UP);
            }
        }
        void btnOSDDown_Click(object sender, RoutedEventArgs e)
        {
            if (MenuExcute != null)
            {
                this.MenuExcute(sender, WEB_CLIENT_CC.Structs.MENU_DIRECTION.MENU_ON_DOWN);
            }
        }
        #endregion

        /// <summary>
        /// Blocks mouse input for the whole panel during a sequence by turning off hit testing.
        /// Unlike SetAreaZoom, it leaves IsEnabled and every button's look unchanged, so the panel
        /// does not appear disabled.
        /// </summary>
        public void SequenceStart()
        {
            this.IsHitTestVisible = false;
        }

        /// <summary>
        /// Restores hit testing. Button enablement from SetCap or SetAreaZoom is untouched, because
        /// only IsHitTestVisible was changed.
        /// </summary>
        public void SequenceStop()
        {
            this.IsHitTestVisible = true;
        }

    }
}
