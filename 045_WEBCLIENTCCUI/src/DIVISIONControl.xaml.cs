/*
 * Shows the screen-split buttons for single, 4-split, 9-split and full-screen views, and reports
 * each press through divisionChange as a DIVISION_MODE. The control never changes its own
 * division, so the owner must call SetDivision back to move the disabled button. SequenceStart,
 * RecordStart and Disconnect disable every button. SequenceStop, RecordStop, Connect, SetMode and
 * SetDivision rebuild the buttons from the current UI mode and division. Every button update is
 * queued on the Dispatcher, so the changes land later on the UI thread in the order the calls were
 * made.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC_UI
{
    public partial class DIVISIONControl : UserControl
    {
        /// <summary>
        /// Raised with the mode of the pressed button; with no subscriber a press does nothing.
        /// </summary>
        public event divisionChanged divisionChange;

        /// <summary>
        /// Chooses which button pattern myUpdateLayout applies; it is set through SetMode.
        /// </summary>
        public WEB_CLIENT_CC.Structs.UI_MODE _mode;
        /// <summary>
        /// Starts as SINGLE, so a layout made before any SetDivision call disables the single-view
        /// button.
        /// </summary>
        private WEB_CLIENT_CC.Structs.DIVISION_MODE _curdivision = WEB_CLIENT_CC.Structs.DIVISION_MODE.SINGLE;
        /// <summary>
        /// These three flags are set by the paired start/stop and connect calls, but myUpdateLayout
        /// reads only _mode and _curdivision.
        /// </summary>
        private bool _Sequencing = false;
        private bool _IsConnect = false;
        private bool _IsRecord = false;

        public DIVISIONControl()
        {
            InitializeComponent();
            this.BTN_CH1.Click += new RoutedEventHandler(BTN_CH1_Click);
            this.BTN_CH4.Click += new RoutedEventHandler(BTN_CH4_Click);
            this.BTN_CH9.Click += new RoutedEventHandler(BTN_CH9_Click);
            this.BTN_FULL.Click += new RoutedEventHandler(BTN_FULL_Click);
            // Buttons start disabled until a layout call such as SetMode or Connect enables them.
            this.AllDisable();
            // Tooltip texts are passed through GetTransText before being shown.
            BTN_CH1.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("SINGLE MODE");
            BTN_CH4.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("4-split MODE");
            BTN_CH9.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("9-split MODE");
            BTN_FULL.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("FULL SCREEN MODE");
        }

        public void SetMode(WEB_CLIENT_CC.Structs.UI_MODE mode)
        {
            _mode = mode;
            myUpdateLayout();
        }
        private void BTN_FULL_Click(object sender, RoutedEventArgs e)
        {
            if (divisionChange != null)
                divisionChange(this, WEB_CLIENT_CC.Structs.DIVISION_MODE.FULL);
        }
        private void BTN_CH9_Click(object sender, RoutedEventArgs e)
        {
            if (divisionChange != null)
                divisionChange(this, WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION9);
        }
        private void BTN_CH4_Click(object sender, RoutedEventArgs e)
        {
            if (divisionChange != null)
                divisionChange(this, WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION4);
        }
        private void BTN_CH1_Click(object sender, RoutedEventArgs e)
        {
            if (divisionChange != null)
                divisionChange(this, WEB_CLIENT_CC.Structs.DIVISION_MODE.SINGLE);
        }
        public void SequenceStart()
        {
            this._Sequencing = true;
            AllDisable();
        }
        public void SequenceStop()
        {
            this._Sequencing = false;
            myUpdateLayout();
        }
        public void SetDivision(WEB_CLIENT_CC.Structs.DIVISION_MODE mode)
        {
            _curdivision = mode;
            myUpdateLayout();
        }
        public void Disconnect()
        {
            _IsConnect = false;
            AllDisable();
        }
        public void Connect()
        {
            _IsConnect = true;
            myUpdateLayout();
        }
        private void AllDisable()
        {
            // Queued rather than applied at once, so a disable requested after a layout update
            // runs after it and wins; queuing also lets these calls come from a thread other than
            // the UI thread.
            this.Dispatcher.BeginInvoke(() =>
            {
                this.BTN_CH1.IsEnabled = false;
                this.BTN_CH4.IsEnabled = false;
                this.BTN_CH9.IsEnabled = false;
                this.BTN_FULL.IsEnabled = false;
            });
        }
        private void myUpdateLayout()
        {
            this.Dispatcher.BeginInvoke(() => {
                // The switch runs when the queued work executes, so it reads the latest _mode and
                // _curdivision rather than the values at the time of the call.
                switch (_mode)
                {
                    // Monitoring enables all four buttons and then disables the one for the
                    // current split; FULL has no inner case, so in FULL all four stay enabled.
                    // Example: DIVISION4 leaves CH1, CH9 and FULL enabled.
                    case WEB_CLIENT_CC.Structs.UI_MODE.MONITORING: //9분할
                        this.Visibility = System.Windows.Visibility.Visible;
                        this.BTN_CH1.IsEnabled = true;
                        this.BTN_CH4.IsEnabled = true;
                        this.BTN_CH9.IsEnabled = true;
                        this.BTN_FULL.IsEnabled = true;
                        switch (_curdivision)
                        {
                            case WEB_CLIENT_CC.Structs.DIVISION_MODE.SINGLE:
                                this.BTN_CH1.IsEnabled = false;
                                this.BTN_CH4.IsEnabled = true;
                                this.BTN_CH9.IsEnabled = true;
                                break;
                            case WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION4:
                                this.BTN_CH1.IsEnabled = true;
                                this.BTN_CH4.IsEnabled = false;
                                this.BTN_CH9.IsEnabled = true;
                                break;
                            case WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION9:
                                this.BTN_CH1.IsEnabled = true;
                                this.BTN_CH4.IsEnabled = true;
                                this.BTN_CH9.IsEnabled = false;
                                break;
                        }
                        break;
                    // Playback keeps 9-split and full screen disabled. Of the other two, the
                    // current split's button is disabled, and in DIVISION9 or FULL both CH1 and
                    // CH4 stay enabled.
                    case WEB_CLIENT_CC.Structs.UI_MODE.PLAYBACK:
                        this.Visibility = System.Windows.Visibility.Visible;
                        this.BTN_CH1.IsEnabled = true;
                        this.BTN_CH4.IsEnabled = true;
                        this.BTN_CH9.IsEnabled = false;
                        this.BTN_FULL.IsEnabled = false;
                        switch (this._curdivision)
                        {
                            case WEB_CLIENT_CC.Structs.DIVISION_MODE.SINGLE:
                                this.BTN_CH1.IsEnabled = false;
                                this.BTN_CH4.IsEnabled = true;
                                break;
                            case WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION4:
                                this.BTN_CH1.IsEnabled = true;
                                this.BTN_CH4.IsEnabled = false;
                                break;
                            case WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION9:
                                this.BTN_CH9.IsEnabled = false;
                                break;
                        }
                        break;
                    case WEB_CLIENT_CC.Structs.UI_MODE.SETTING:
                        // Setting mode hides the whole control and leaves the button states
                        // unchanged.
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case WEB_CLIENT_CC.Structs.UI_MODE.NONE:
                        // NONE leaves visibility unchanged and queues a second dispatcher pass
                        // that disables every button.
                        this.AllDisable();
                        break;

                }
                return;
            });
        }

        public void RecordStart()
        {
            this._IsRecord = true;
            AllDisable();
        }
        public void RecordStop()
        {
            this._IsRecord = false;
            myUpdateLayout();
        }
    }
}
