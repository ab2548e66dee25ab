/*
 * Shows the sequence start, next and previous buttons and turns them on or off from the UI mode,
 * the connection, the sequencing state, the screen division and the camera count. SetMode,
 * Connect, SetDivision, SetCameraCount, SequenceStart/Stop and RecordStop store their input in
 * fields and then call myUpdateLayout, which redraws all three buttons from those fields. Button
 * clicks do no work here; they only raise seqExecute with a SEQ_CMD for the owner to act on. Most
 * UI changes are queued with Dispatcher.BeginInvoke, so these methods can be called off the UI
 * thread, and the changes appear later in call order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Structs;
using LangLib_SL;

namespace WEB_CLIENT_CC_UI
{
    public partial class SEQControl : UserControl
    {
        /// <summary>
        /// Raised with SEQ_START, SEQ_NEXT or SEQ_PREV when a button is clicked; with no subscriber
        /// a click does nothing.
        /// </summary>
        public event seqExecuted seqExecute;

        private UI_MODE _mode;
        /// <summary>
        /// Enabled look, taken from BTN_SEQ's foreground as built from XAML and reused for all
        /// three buttons.
        /// </summary>
        private Brush _enable;
        private Brush _disable;
        private bool _IsConnect;
        private DIVISION_MODE _divisionmode;
        /// <summary>
        /// Number of cameras compared against the tile count of the current division in
        /// myUpdateLayout.
        /// </summary>
        private int _curcameraCount;
        private bool _IsSequening;

        public SEQControl()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the button only has its XAML brush
            // from then on.
            this._enable = this.BTN_SEQ.Foreground;
            this._disable = (Brush)new SolidColorBrush(Colors.Gray);

            this.BTN_SEQ.Click += new RoutedEventHandler(BTN_SEQ_Click);
            this.BTN_NEXT.Click += new RoutedEventHandler(BTN_NEXT_Click);
            this.BTN_PREV.Click += new RoutedEventHandler(BTN_PREV_Click);

            this.BTN_SEQ.ButtonToolTipText = MultilingualOperation.GetTransText("SEQUENCE ");
            this.BTN_NEXT.ButtonToolTipText = MultilingualOperation.GetTransText("NEXT ");
            this.BTN_PREV.ButtonToolTipText = MultilingualOperation.GetTransText("PREVIOUS ");

            // Queued, so the buttons start disabled once the dispatcher runs, until a mode or
            // connection call redraws them.
            AllDisable();
        }
        public void SetMode(UI_MODE mode)
        {
            _mode = mode;
            this.Dispatcher.BeginInvoke(delegate
            {
                // The switch uses the captured parameter, not _mode, so each queued call applies
                // its own mode.
                switch (mode)
                {
                    // This enables all three buttons without checking sequencing or camera count;
                    // those rules apply only on the next myUpdateLayout call.
                    case UI_MODE.LIVE_MODE:
                        this.BTN_SEQ.IsEnabled = true;
                        this.BTN_NEXT.IsEnabled = true;
                        this.BTN_PREV.IsEnabled = true;
                        this.BTN_SEQ.Foreground = this._enable;
                        this.BTN_NEXT.Foreground = this._enable;
                        this.BTN_PREV.Foreground = this._enable;
                        this.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case UI_MODE.REC_MODE:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.PLAY_MODE:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.IDLE_MODE:
                        AllDisable();
                        break;
                }
            });
        }
        /// <summary>
        /// This sets the bar directly rather than through the dispatcher, so it has to be called on
        /// the UI thread.
        /// </summary>
        public void SetSequenceTime(double d)
        {
            this.PB_SEQUENCEBAR.Value = d;
        }
        private void BTN_PREV_Click(object sender, RoutedEventArgs e)
        {
            if (seqExecute != null)
                seqExecute(this, SEQ_CMD.SEQ_PREV);
        }
        private void BTN_NEXT_Click(object sender, RoutedEventArgs e)
        {
            if (seqExecute != null)
                seqExecute(this, SEQ_CMD.SEQ_NEXT);
        }
        private void BTN_SEQ_Click(object sender, RoutedEventArgs e)
        {
            if (seqExecute != null)
                seqExecute(this, SEQ_CMD.SEQ_START);
        }
        public void SequenceStart()
        {
            this._IsSequening = true;
            myUpdateLayout();
        }
        public void SequenceStop()
        {
            this._IsSequening = false;
            myUpdateLayout();
        }
        public void Disconnect()
        {
            this._IsConnect = false;
            // AllDisable is used here instead of myUpdateLayout, so a disconnect greys the buttons
            // whatever the mode.
            AllDisable();
        }

        public void Connect()
        {
            this._IsConnect = true;
            myUpdateLayout();
        }
        private void AllDisable()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                this.BTN_SEQ.IsEnabled = false;
                this.BTN_NEXT.IsEnabled = false;
                this.BTN_PREV.IsEnabled = false;
                this.BTN_SEQ.Foreground = this._disable;
                this.BTN_NEXT.Foreground = this._disable;
                this.BTN_PREV.Foreground = this._disable;
            });
        }
        public void SetDivision(DIVISION_MODE mode)
        {
            this._divisionmode = mode;
            myUpdateLayout();
        }
        public void SetCameraCount(int Count)
        {
            this._curcameraCount = Count;
            myUpdateLayout();
        }
        /// <summary>
        /// Rebuilds button state from _mode, _IsSequening, _divisionmode and _curcameraCount,
        /// reading them when the queued delegate runs rather than when it is called.
        /// </summary>
        private void myUpdateLayout()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                switch (this._mode)
                {
                    case UI_MODE.LIVE_MODE:
                        // While a sequence runs only BTN_SEQ stays usable, so it can be clicked
                        // again while next and previous are locked.
                        if (_IsSequening)
                        {
                            this.BTN_SEQ.IsEnabled = true;
                            this.BTN_SEQ.Foreground = this._enable;
                            this.BTN_NEXT.IsEnabled = false;
                            this.BTN_PREV.IsEnabled = false;
                            this.BTN_NEXT.Foreground = this._disable;
                            this.BTN_PREV.Foreground = this._disable;
                        }
                        else
                        {
                            this.BTN_SEQ.IsEnabled = true;
                            this.BTN_NEXT.IsEnabled = true;
                            this.BTN_PREV.IsEnabled = true;
                            this.BTN_SEQ.Foreground = this._enable;
                            this.BTN_NEXT.Foreground = this._enable;
                            this.BTN_PREV.Foreground = this._enable;
                        }

                        // Tile count of the current layout: 1, 4 or 9. Any other division leaves
                        // it at 0, so only a camera count of 0 or less disables the buttons.
                        int _disCount = 0;
                        switch (this._divisionmode)
                        {
                            case DIVISION_MODE.DIVISION_1_1:
                                _disCount = 1;
                                break;
                            case DIVISION_MODE.DIVISION_2_2:
                                _disCount = 4;
                                break;
                            case DIVISION_MODE.DIVISION_3_3:
                                _disCount = 9;
                                break;
                        }

                        // With no more cameras than tiles there is nothing to cycle, so this
                        // overrides the state set above. For example, with 2x2 and 4 cameras, 4 <=
                        // 4 disables all three; with 5 cameras they keep their state.
                        if (this._curcameraCount <= _disCount)
                        {
                            this.BTN_SEQ.IsEnabled = false;
                            this.BTN_NEXT.IsEnabled = false;
                            this.BTN_PREV.IsEnabled = false;
                            this.BTN_SEQ.Foreground = this._disable;
                            this.BTN_NEXT.Foreground = this._disable;
                            this.BTN_PREV.Foreground = this._disable;
                        }
                        this.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case UI_MODE.REC_MODE:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.PLAY_MODE:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.IDLE_MODE:
                        // In idle mode this queues a second delegate from inside the first, so the
                        // disable runs one dispatcher turn later.
                        AllDisable();
                        break;
                }
            });
        }
        public void RecordStart()
        {
            AllDisable();
        }
        public void RecordStop()
        {
            // Rebuilds from the stored fields, so the buttons come back as they were before
            // recording, given the mode and counts.
            myUpdateLayout();
        }
    }
}
