/*
 * Holds the two radio buttons that choose whether times are shown in NVR time or client PC time,
 * and turns them on or off with the UI mode, the connection and sequencing. Checking either button
 * raises timeChange with the matching TIME_MODE, and GetTimeOption reads the same choice back on
 * request. Enable and disable changes go through Dispatcher.BeginInvoke, except in SequenceStart
 * and SequenceStop, which set the buttons directly and so must run on the UI thread.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Structs;
using LangLib_SL;

namespace WEB_CLIENT_CC_UI
{
    public partial class TIMECHANGEDControl : UserControl
    {
        /// <summary>
        /// Raised only from the Checked handlers, so it fires once for each new selection and not
        /// for the button that was cleared.
        /// </summary>
        public event timeChanged timeChange;
        public UI_MODE _mode;

        private bool _IsConnect = false;

        public TIMECHANGEDControl()
        {
            InitializeComponent();

            this.RB_NVR.Checked += new System.Windows.RoutedEventHandler(radRB_NVR_Checked);
            this.RB_NVR.Unchecked += new System.Windows.RoutedEventHandler(radRB_NVR_Unchecked);
            this.RB_PC.Checked += new System.Windows.RoutedEventHandler(radRB_PC_Checked);
            this.RB_PC.Unchecked += new System.Windows.RoutedEventHandler(radRB_PC_Unchecked);

            AllDisable();
            
        }

        public void SetMode(UI_MODE mode)
        {
            _mode = mode;
            this.Dispatcher.BeginInvoke(delegate
            {
                // Idle mode disables the buttons but leaves the visibility unchanged, unlike
                // record and playback, which also collapse the control.
                switch (mode)
                {
                    case UI_MODE.LIVE_MODE:
                        AllEnable();
                        this.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case UI_MODE.REC_MODE:
                        AllDisable();
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.PLAY_MODE:
                        AllDisable();
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.IDLE_MODE:
                        AllDisable();
                        break;
                }
            });

        }
        
        /// <summary>
        /// Only an explicit true on RB_NVR gives NVR time; false or null (neither button checked)
        /// gives client time.
        /// </summary>
        public TIME_MODE GetTimeOption()
        {
            if (this.RB_NVR.IsChecked == true)
                return TIME_MODE.TIME_NVR;
            else
                return TIME_MODE.TIME_CLIENT;
        }

        /// <summary>
        /// Left empty because the Checked handler of the other button reports the change.
        /// </summary>
        private void radRB_PC_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void radRB_PC_Checked(object sender, RoutedEventArgs e)
        {
            if (timeChange != null)
                timeChange(this, TIME_MODE.TIME_CLIENT);
        }

        private void radRB_NVR_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void radRB_NVR_Checked(object sender, RoutedEventArgs e)
        {
            if (timeChange != null)
                timeChange(this, TIME_MODE.TIME_NVR);
        }
        public void SequenceStart()
        {
            // These are set without the dispatcher, so they act at once but need the UI thread.
            this.RB_NVR.IsEnabled = false;
            this.RB_PC.IsEnabled =false;
        }
        public void SequenceStop()
        {
            this.RB_NVR.IsEnabled = true;
            this.RB_PC.IsEnabled = true;
        }

        public void Disconnect()
        {
            this._IsConnect = false;
            AllDisable();
        }

        public void Connect()
        {
            this._IsConnect = true;
            // Enables the buttons whatever _mode is, so a later SetMode is needed to disable them
            // again for record, playback or idle.
            AllEnable();
        }
        private void AllDisable()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                this.RB_NVR.IsEnabled = false;
                this.RB_PC.IsEnabled = false;
            });
        }

        private void AllEnable()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                this.RB_NVR.IsEnabled = true;
                this.RB_PC.IsEnabled = true;
            });
        }
    }
}
