/*
 * Holds one camera row for e-mail event settings: index, name and uid, three choices (motion,
 * video loss, IV) each with a matching enable flag, an alarm item string and a list of check box
 * controls. Unlike the backup schedule source, every setter here raises PropertyChanged even when
 * the value is unchanged, so assigning the same value again still refreshes bound views.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using SETUP_UI.Common;

namespace SETUP_UI.EventSetup.EMail
{
    public class EmailCameraSource : ObservableBase
    {
        private int cameraIndex;
        public int CameraIndex
        {
            get { return cameraIndex; }
            set
            {
                cameraIndex = value;
                this.RaisePropertyChanged(p => p.CameraIndex);
            }
        }

        private string cameraName;
        public string CameraName
        {
            get { return cameraName; }
            set
            {
                cameraName = value;
                this.RaisePropertyChanged(p => p.CameraName);
            }
        }

        /// <summary>
        /// IsMotion holds the chosen value and IsMotionEnable is a separate flag; no setter ties
        /// them together, so setting IsMotionEnable to false leaves IsMotion as it was.
        /// </summary>
        private bool isMotion;
        public bool IsMotion
        {
            get { return isMotion; }
            set
            {
                isMotion = value;
                this.RaisePropertyChanged(p => p.IsMotion);
            }
        }

        private bool isVideoLoss;
        public bool IsVideoLoss
        {
            get { return isVideoLoss; }
            set
            {
                isVideoLoss = value;
                this.RaisePropertyChanged(p => p.IsVideoLoss);
            }
        }

        private bool isIV;
        public bool IsIV
        {
            get { return isIV; }
            set
            {
                isIV = value;
                this.RaisePropertyChanged(p => p.IsIV);
            }
        }

        private bool isMotionEnable;
        public bool IsMotionEnable
        {
            get { return isMotionEnable; }
            set
            {
                isMotionEnable = value;
                this.RaisePropertyChanged(p => p.IsMotionEnable);
            }
        }

        private bool isVideoLossEnable;
        public bool IsVideoLossEnable
        {
            get { return isVideoLossEnable; }
            set
            {
                isVideoLossEnable = value;
                this.RaisePropertyChanged(p => p.IsVideoLossEnable);
            }
        }

        private bool isIVEnable;
        public bool IsIVEnable
        {
            get { return isIVEnable; }
            set
            {
                isIVEnable = value;
                this.RaisePropertyChanged(p => p.IsIVEnable);
            }
        }

        /// <summary>
        /// Same uint width as CameraUid in the backup schedule source and schedule_uid in
        /// CameraInfo, so values copy between them without a cast.
        /// </summary>
        private uint cameraUid;
        public uint CameraUid
        {
            get { return cameraUid; }
            set
            {
                cameraUid = value;
                this.RaisePropertyChanged(p => p.CameraUid);
            }
        }

        private string alarmItem;
        public string AlarmItem
        {
            get { return alarmItem; }
            set
            {
                alarmItem = value;
                this.RaisePropertyChanged(p => p.AlarmItem);
            }
        }

        // 카메라 알림 아이콘 영역
        private List<CheckBox> alarmList;
        /// <summary>
        /// Only replacing the whole list raises PropertyChanged; adding or removing check boxes in
        /// the existing List&lt;CheckBox&gt; sends no notice, since List&lt;T&gt; does not report
        /// collection changes.
        /// </summary>
        public List<CheckBox> AlarmList
        {
            get { return alarmList; }
            set
            {
                alarmList = value;
                this.RaisePropertyChanged(p => p.AlarmList);
            }
        }
    }
}
