/*
 * Shows and edits the video settings of one camera for up to two live sources, one tab each, and
 * reports the user's choices through events. The caller fills both tabs through the Set methods,
 * each taking a pair of string lists whose first entry is the 1-based index to select and whose
 * other entries are the options. SetModelName sets the camera id and shows or hides the second
 * tab. An apply button reads its tab back into the shared videoSetInfo dictionary and raises
 * btnApplyClick, while the profile and sequence boxes raise their own events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ServiceModel;
using WEB_CLIENT_CC_GridCanvas;
using System.Collections.Generic;
using WEB_CLIENT_CC_UI.WEB_CLIENT_CC_ServiceReference;
using WEB_CLIENT_CC.Class;

namespace WEB_CLIENT_CC_UI
{
    public partial class VideoProfileCtl : UserControl
    {
        /// <summary>
        /// Raised by an apply button with the settings read from its tab and the live source, 1 for
        /// the first tab and 2 for the second.
        /// </summary>
        public delegate void VideoSetupClick(object sender, Dictionary<string, int> videoSetInfo, int livesource);
        public event VideoSetupClick btnApplyClick;

        public delegate void DevicePageClick(object sender);
        public event DevicePageClick btnDevicePageClick;

        /// <summary>
        /// Carries the time value held in the DataContext of the chosen sequence item.
        /// </summary>
        public delegate void SeqSelectChanged(object sender, int setTime);
        public event SeqSelectChanged setSequance;

        /// <summary>
        /// Carries the current camera id and the chosen profile as a 1-based live source.
        /// </summary>
        public delegate void LiveSelectChanged(object sender, uint cameraid, int livesource);
        public event LiveSelectChanged cbbSelectChanged;

        /// <summary>
        /// Refilled by videoSetting on each apply. The same instance is passed to every
        /// btnApplyClick, so a later apply clears what an earlier handler received.
        /// </summary>
        Dictionary<string, int> videoSetInfo = new Dictionary<string, int>();
        /// <summary>
        /// Stays 0 until SetModelName runs, and both apply handlers do nothing while it is 0.
        /// </summary>
        uint _cameraId;
        bool localApply = true;

        public VideoProfileCtl()
        {
            InitializeComponent();
            // Disconnect only queues the disabling on the dispatcher, so it runs after the
            // constructor returns. A Connect call made before that queued work runs is overridden
            // by it.
            Disconnect();
            // Selects profile 1, which puts the first tab in front.
            CurrProfile(1, 2);
        }

        /// <summary>
        /// Example: resolution ["2", "640*480", "320*240"] adds both sizes and selects index 2 - 1
        /// = 1, that is "320*240". Only the first list's count picks the branch, so the second list
        /// must also hold at least its index entry.
        /// </summary>
        public void SetResolution(List<string> resolution, List<string> resolution2)
        {
            tab1_cbbResolution.Items.Clear();
            tab2_cbbResolution.Items.Clear();
            if (resolution.Count > 1)
            {
                for (int i = 1; i < resolution.Count; i++)
                {
                    this.tab1_cbbResolution.Items.Add(resolution[i]);
                }
                for (int i = 1; i < resolution2.Count; i++)
                {
                    this.tab2_cbbResolution.Items.Add(resolution2[i]);
                }
                // A first entry of "0", or one past the last option, gives an index outside the
                // items and throws.
                this.tab1_cbbResolution.SelectedIndex = Convert.ToInt32(resolution[0]) - 1;
                this.tab2_cbbResolution.SelectedIndex = Convert.ToInt32(resolution2[0]) - 1;
            }
            else
            {
                this.tab1_cbbResolution.Items.Add("Not supported");
                this.tab1_cbbResolution.SelectedIndex = 0;
                this.tab2_cbbResolution.Items.Add("Not supported");
                this.tab2_cbbResolution.SelectedIndex = 0;             
            }
        }

        public void SetQuality(List<string> quality, List<string> quality2)
        {
            tab1_cbbQuality.Items.Clear();
            tab2_cbbQuality.Items.Clear();
            if (quality.Count > 1)
            {
                for (int i = 1; i < quality.Count; i++)
                {
                    this.tab1_cbbQuality.Items.Add(quality[i]);
                }
                for (int i = 1; i < quality2.Count; i++)
                {
                    this.tab2_cbbQuality.Items.Add(quality2[i]);
                }
                this.tab1_cbbQuality.SelectedIndex = Convert.ToInt32(quality[0]) - 1;
                this.tab2_cbbQuality.SelectedIndex = Convert.ToInt32(quality2[0]) - 1;
            }
            else
            {
                this.tab1_cbbQuality.Items.Add("Not supported");
                this.tab1_cbbQuality.SelectedIndex = 0;
                this.tab2_cbbQuality.Items.Add("Not supported");
                this.tab2_cbbQuality.SelectedIndex = 0;
            }
            
        }

        /// <summary>
        /// Unlike the other setters, this one needs at least two options besides the index entry; a
        /// single option falls to "Not supported".
        /// </summary>
        public void SetFramerate(List<string> framerate, List<string> framerate2)
        {
            tab1_cbbFramerate.Items.Clear();
            tab2_cbbFramerate.Items.Clear();
            if (framerate.Count > 2)
            {
                for (int i = 1; i < framerate.Count; i++)
                {
                    // Values are divided by 1000 with integer division, so "30000" shows as "30"
                    // and "29970" as "29". videoSetting later sends the shown number back
                    // unchanged.
                    this.tab1_cbbFramerate.Items.Add((Convert.ToInt32(framerate[i]) / 1000).ToString());
                }
                for (int i = 1; i < framerate2.Count; i++)
                {
                    this.tab2_cbbFramerate.Items.Add((Convert.ToInt32(framerate2[i]) / 1000).ToString());
                }
                this.tab1_cbbFramerate.SelectedIndex = Convert.ToInt32(framerate[0]) - 1;
                this.tab2_cbbFramerate.SelectedIndex = Convert.ToInt32(framerate2[0]) - 1;
            }
            else
            {
                this.tab1_cbbFramerate.Items.Add("Not supported");
                this.tab1_cbbFramerate.SelectedIndex = 0;
                this.tab2_cbbFramerate.Items.Add("Not supported");
                this.tab2_cbbFramerate.SelectedIndex = 0;
            }
        }

        public void SetCompression(List<string> compression, List<string> compression2)
        {
            tab1_cbbCompression.Items.Clear();
            tab2_cbbCompression.Items.Clear();
            if (compression.Count > 1)
            {
                for (int i = 1; i < compression.Count; i++)
                {
                    this.tab1_cbbCompression.Items.Add(compression[i]);
                }
                for (int i = 1; i < compression2.Count; i++)
                {
                    this.tab2_cbbCompression.Items.Add(compression2[i]);
                }
                this.tab1_cbbCompression.SelectedIndex = Convert.ToInt32(compression[0]) - 1;
                this.tab2_cbbCompression.SelectedIndex = Convert.ToInt32(compression2[0]) - 1;
            }
            else
            {
                this.tab1_cbbCompression.Items.Add("Not supported");
                this.tab1_cbbCompression.SelectedIndex = 0;
                this.tab2_cbbCompression.Items.Add("Not supported");
                this.tab2_cbbCompression.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Takes only the first entry of each list as the codec name. An empty first list blanks
        /// both boxes, and an empty first name marks both as not supported.
        /// </summary>
        public void SetCodec(List<string> codec, List<string> codec2)
        {
            if (codec.Count != 0)
            {
                if (codec[0] != "")
                {
                    this.tab1_txbCodec.Text = codec[0];
                    this.tab2_txbCodec.Text = codec2[0];
                }
                else
                {
                    this.tab1_txbCodec.Text = "Not supported";
                    this.tab2_txbCodec.Text = "Not supported";
                }
            }
            else
            {
                this.tab1_txbCodec.Text = "";
                this.tab2_txbCodec.Text = "";
            }
        }

        /// <summary>
        /// Keeps cbbProfile at one item for a single source and two items for more. The count
        /// checks let repeated calls with the same source count leave the items unchanged.
        /// </summary>
        public void SetModelName(string modelname, uint camerid, int videoSourceCount)
        {
            this.tab1_lblCamModel.Content = modelname;
            this.tab2_lblCamModel.Content = modelname;
            this._cameraId = camerid;
            if (videoSourceCount <= 1)
            {

                this.tabControl1.SelectedIndex = 0;
                this.tabItem2.Visibility = System.Windows.Visibility.Collapsed;
                if (cbbProfile.Items.Count > 1)
                {
                    this.cbbProfile.Items.RemoveAt(1);
                }
            }
            else
            {
                this.tabItem2.Visibility = System.Windows.Visibility.Visible;
                if (cbbProfile.Items.Count == 1)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = "Live2";
                    cbbProfile.Items.Add(cbi);
                }
            }
        }

        /// <summary>
        /// Selects the sequence item whose DataContext equals the given time. If several match, the
        /// last one wins, and with no match the selection stays as it was. Changing the selection
        /// also raises cbbSeq_SelectionChanged and so setSequance.
        /// </summary>
        public void SetSequenceTime(int currSequenceTime)
        {
            for (int i = 0; i < cbbSeq.Items.Count; i++)
            {
                ComboBoxItem cb = (ComboBoxItem)cbbSeq.Items[i];
                int time = Convert.ToInt32(cb.DataContext);

                if (time == currSequenceTime)
                {
                    this.cbbSeq.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Index 0 reads the first tab and any other value reads the second. Every combo box on
        /// that tab must have a selected item, or ToString throws.
        /// </summary>
        void videoSetting(int index)
        {
            // Clearing first is needed because Add throws on a key that is already present. After
            // each call the dictionary holds exactly the seven keys added below.
            videoSetInfo.Clear();
            string codec = string.Empty; string resolution = string.Empty; string framerate = string.Empty; string compression = string.Empty; string quality = string.Empty;
            string selectedResolution = string.Empty;
            string[] sResolution;

            if (index == 0)
            {
                resolution = tab1_txbCodec.Text;
                selectedResolution = tab1_cbbResolution.SelectedItem.ToString();
                // Entries are "width*height" and split on '*', so "640*480" yields width 640 and
                // height 480.
                sResolution = tab1_cbbResolution.SelectedItem.ToString().Split('*');
                framerate = tab1_cbbFramerate.SelectedItem.ToString();
                compression = tab1_cbbCompression.SelectedItem.ToString();
                quality = tab1_cbbQuality.SelectedItem.ToString();
            }
            else
            {
                resolution = tab2_txbCodec.Text;
                selectedResolution = tab2_cbbResolution.SelectedItem.ToString();
                sResolution = tab2_cbbResolution.SelectedItem.ToString().Split('*');
                framerate = tab2_cbbFramerate.SelectedItem.ToString();
                compression = tab2_cbbCompression.SelectedItem.ToString();
                quality = tab2_cbbQuality.SelectedItem.ToString();
            }

            // Despite its name, resolution holds the codec text from the tab's text box. Any text
            // not listed, including "Not supported", maps to "0".
            switch (resolution)
            {
                case "MJPEG":
                    codec = "2";
                    break;
                case "MPEG4":
                    codec = "3";
                    break;
                case "H.264":
                    codec = "19";
                    break;
                default:
                    codec = "0";
                    break;
            }

            videoSetInfo.Add("uid", Convert.ToInt32(_cameraId));
            videoSetInfo.Add("codec", Convert.ToInt32(codec));

            // Each field shown as "Not supported" is sent as 0 rather than parsed.
            if (selectedResolution != "Not supported")
            {
                videoSetInfo.Add("height", Convert.ToInt32(sResolution[1]));
                videoSetInfo.Add("width", Convert.ToInt32(sResolution[0]));
            }
            else
            {
                videoSetInfo.Add("height", 0);
                videoSetInfo.Add("width", 0);
            }

            if (framerate != "Not supported")
            {
                videoSetInfo.Add("framerate", Convert.ToInt32(framerate));
            }
            else
            {
                videoSetInfo.Add("framerate", 0);
            }

            if (compression != "Not supported")
            {
                videoSetInfo.Add("compression", Convert.ToInt32(compression));
            }
            else
            {
                videoSetInfo.Add("compression", 0);
            }

            if (quality != "Not supported")
            {
                videoSetInfo.Add("quality", Convert.ToInt32(quality));
            }
            else
            {
                videoSetInfo.Add("quality", 0);
            }


        }

        /// <summary>
        /// The 1-based profile becomes a 0-based index, so profile 2 selects index 1 and the second
        /// tab. The same index is also used for the tab control.
        /// </summary>
        public void CurrProfile(int currProfile, int videoSourceCount)
        {
            this.cbbProfile.SelectedIndex = currProfile - 1;
            this.tabControl1.SelectedIndex = cbbProfile.SelectedIndex;
        }

        /// <summary>
        /// Sends live source 1. The 2 passed by the second tab's handler is the only difference
        /// between the two handlers.
        /// </summary>
        private void tab1_btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (_cameraId != 0)
            {
                localApply = false;
                videoSetting(0);
                btnApplyClick(this, videoSetInfo, 1);
            }
        }

        private void tab2_btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (_cameraId != 0)
            {
                localApply = false;
                videoSetting(1);
                btnApplyClick(this, videoSetInfo, 2);
            }
        }

        private void cbbProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbbProfile != null)
            {
                // The combo box index and the tab index are kept the same. The event reports index
                // + 1, so index 1 is sent as live source 2.
                this.tabControl1.SelectedIndex = cbbProfile.SelectedIndex;
                if (cbbSelectChanged != null)
                {
                    cbbSelectChanged(sender, _cameraId, cbbProfile.SelectedIndex + 1);
                }
            }
        }

        private void cbbSeq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The time comes from the item's DataContext, not its shown text, and the same lookup
            // is used by SetSequenceTime.
            ComboBoxItem cb = (ComboBoxItem)cbbSeq.SelectedItem;
            int selectTime = Convert.ToInt32(cb.DataContext);
            if (setSequance != null)
            {
                setSequance(sender, selectTime);
            }
        }

        private void btnDevicePage_Click(object sender, RoutedEventArgs e)
        {
            if (btnDevicePageClick != null)
            {
                btnDevicePageClick(sender);
            }
        }

        /// <summary>
        /// Disables the tab control as a whole rather than each control inside it. Pair it with
        /// Connect, which re-enables the same three controls.
        /// </summary>
        public void Disconnect()
        {
            Dispatcher.BeginInvoke(() =>
            {
                this.cbbProfile.IsEnabled = false;
                this.tabControl1.IsEnabled = false;
                this.btnDevicePage.IsEnabled = false;
            });
        }

        /// <summary>
        /// Runs synchronously and disables the inner controls one by one, but leaves tabControl1
        /// enabled. Connect does not undo this, so pair it with Connect2.
        /// </summary>
        public void Disconnect2()
        {
            this.cbbProfile.IsEnabled = false;

            this.tab1_txbCodec.IsEnabled = false;
            this.tab1_cbbCompression.IsEnabled = false;
            this.tab1_cbbFramerate.IsEnabled = false;
            this.tab1_cbbQuality.IsEnabled = false;
            this.tab1_cbbResolution.IsEnabled = false;
            this.cbbSeq.IsEnabled = false;

            this.tab2_txbCodec.IsEnabled = false;
            this.tab1_btnApply.IsEnabled = false;
            this.tab2_cbbCompression.IsEnabled = false;
            this.tab2_cbbFramerate.IsEnabled = false;
            this.tab2_cbbQuality.IsEnabled = false;
            this.tab2_cbbResolution.IsEnabled = false;
            this.tab2_btnApply.IsEnabled = false;

            this.btnDevicePage.IsEnabled = false;
        }

        public void Connect()
        {
            this.cbbProfile.IsEnabled = true;
            this.tabControl1.IsEnabled = true;
            this.btnDevicePage.IsEnabled = true;

        }

        /// <summary>
        /// Re-enables the controls that Disconnect2 turned off. It does not touch tabControl1, so
        /// it does not undo Disconnect.
        /// </summary>
        public void Connect2()
        {
            this.cbbProfile.IsEnabled = true;

            this.tab1_txbCodec.IsEnabled = true;
            this.tab1_cbbCompression.IsEnabled = true;
            this.tab1_cbbFramerate.IsEnabled = true;
            this.tab1_cbbQuality.IsEnabled = true;
            this.tab1_cbbResolution.IsEnabled = true;
            this.cbbSeq.IsEnabled = true;
            this.tab1_btnApply.IsEnabled = true;

            this.tab2_txbCodec.IsEnabled = true;
            this.tab2_cbbCompression.IsEnabled = true;
            this.tab2_cbbFramerate.IsEnabled = true;
            this.tab2_cbbQuality.IsEnabled = true;
            this.tab2_cbbResolution.IsEnabled = true;
            this.tab2_btnApply.IsEnabled = true;

            this.btnDevicePage.IsEnabled = true;

        }
        
    }

}
