/*
 * Holds the bindable state of one camera entry in the hardware setup UI: its identity (index, uid,
 * name, parent device), its chosen video, audio and audio-record entries as both index and text,
 * three toggle strings and the covert flags. Each setter except IsSupportAudio stores its value
 * and then raises a change notification through ObservableBase, so bound WPF controls refresh.
 * Setting any of the three selection strings also overwrites DiaplayText, so the display shows
 * whichever selection was set last. TextColor is worked out on each read from Camerauid and
 * ParentDevice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using SETUP_UI.Common;

namespace SETUP_UI.HardwareSetup.Camera
{
    /// <summary>
    /// Derives from ObservableBase for RaisePropertyChanged, whose lambda argument picks the
    /// property being announced.
    /// </summary>
    public class CameraDataSource : SETUP_UI.Common.ObservableBase
    {
        private string diaplayText;

        /// <summary>
        /// Auto-property with no change notification, unlike the other settable properties here.
        /// </summary>
        public bool IsSupportAudio { get; set; }

        /// <summary>
        /// Also written by the SelectVideoString, SelectAudioString and SelectAudioRecString
        /// setters, each of which raises this property's notification too.
        /// </summary>
        public string DiaplayText
        {
            get { return diaplayText; }
            set
            {
                diaplayText = value;
                this.RaisePropertyChanged(c => c.DiaplayText);
            }
        }

        private uint camerauid = 0;

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, "reserved" gives DarkGray for any uid, while
        /// "Deactivated" gives DarkGray only with uid 0. For example, uid 5 with "Deactivated"
        /// gives Black, and uid 5 with "reserved" gives DarkGray. A new brush is built on every
        /// read.
        /// </summary>
        public System.Windows.Media.SolidColorBrush TextColor
        {
            get
            {
                if (Camerauid == 0 && this.parentDevice == "Deactivated" || this.parentDevice == "reserved")
                {
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                }
                else
                {
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
            }

        }
        /// <summary>
        /// Starts at "1" until a caller assigns another index.
        /// </summary>
        private string cameraIndex = "1";

        public string CameraIndex
        {
            get { return cameraIndex; }
            set { cameraIndex = value; this.RaisePropertyChanged(c => c.CameraIndex); }
        }

        public uint Camerauid
        {
            get { return camerauid; }
            set { camerauid = value; this.RaisePropertyChanged(c => c.Camerauid); }
        }

        /// <summary>
        /// With the default uid of 0, this default makes a fresh instance read as DarkGray in
        /// TextColor.
        /// </summary>
        private string parentDevice = "Deactivated";

        public string ParentDevice
        {
            get { return parentDevice; }
            set { parentDevice = value; this.RaisePropertyChanged(c => c.ParentDevice); }
        }

        private string cameraName;
        public string CameraName
        {
            get { return cameraName; }
            set { cameraName = value; this.RaisePropertyChanged(c => c.CameraName); }
        }



        private string selectVideoString;
        private string selectAudioString;
        private string selectAudioRecString;
        private int selectVideoIndex;
        private int selectAudioIndex;
        private int selectAudioRecIndex;

        /// <summary>
        /// Index setters store any int without a range check.
        /// </summary>
        public int SelectVideoIndex
        {
            get { return selectVideoIndex; }
            set { selectVideoIndex = value; this.RaisePropertyChanged(c => c.SelectVideoIndex); }
        }
        public int SelectAudoIndex
        {
            get { return selectAudioIndex; }
            set { selectAudioIndex = value; this.RaisePropertyChanged(c => c.SelectAudoIndex); }
        }

        public int SelectAudoRecIndex
        {
            get { return selectAudioRecIndex; }
            set { selectAudioRecIndex = value; this.RaisePropertyChanged(c => c.SelectAudoRecIndex); }
        }

        /// <summary>
        /// DiaplayText is assigned before the field, so its notification fires before this
        /// property's own.
        /// </summary>
        public string SelectVideoString
        {
            get { return selectVideoString; }
            set { DiaplayText = value; selectVideoString = value; this.RaisePropertyChanged(c => c.SelectVideoString); }
        }

        public string SelectAudioString
        {
            get { return selectAudioString; }
            set { DiaplayText = value; selectAudioString = value; this.RaisePropertyChanged(c => c.SelectAudioString); }
        }

        public string SelectAudioRecString
        {
            get { return selectAudioRecString; }
            set { DiaplayText = value; selectAudioRecString = value; this.RaisePropertyChanged(c => c.SelectAudioRecString); }
        }

        private string videoToggle;
        private string audioToggle;
        private string audioRecToggle;
        public string VideoToggle
        {
            get { return videoToggle; }
            set { videoToggle = value; this.RaisePropertyChanged(c => c.VideoToggle); }
        }


        public string AudioToggle
        {
            get { return audioToggle; }
            set { audioToggle = value; this.RaisePropertyChanged(c => c.AudioToggle); }
        }

        public string AudioRecToggle
        {
            get { return audioRecToggle; }
            set { audioRecToggle = value; this.RaisePropertyChanged(c => c.AudioRecToggle); }
        }
        /// <summary>
        /// Covert starts unchecked, its control collapsed and enabled, until the setters change
        /// them.
        /// </summary>
        private bool covert = false;
        private Visibility covertVisible = Visibility.Collapsed;
        private bool covertEnable = true;
        public bool Covert
        {
            get { return covert; }
            set { covert = value; this.RaisePropertyChanged(c => c.Covert); }
        }
        public Visibility CovertVisible
        {
            get { return covertVisible; }
            set { covertVisible = value; this.RaisePropertyChanged(c => c.CovertVisible); }
        }
        public bool CovertEnable
        {
            get { return covertEnable; }
            set { covertEnable = value; this.RaisePropertyChanged(c => c.CovertEnable); }
        }

    }
}
