/*
 * Defines EventSource, a bindable row of e-mail event settings for one camera. It holds the
 * camera's number and name, three boolean event flags and an alarm string. Each setter stores the
 * new value and then raises a change notification for that property, so bound views are told of
 * every assignment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI;
using SETUP_UI.EventSetup;
using ScheduleClassLibrary;
using SETUP_UI.Common;
using CommonClassLibrary;
using SETUP_UI.Common.C2S;
using System.Windows.Controls.Primitives;
using SETUP_UI.Common.Structs;
using DataMan_SL;

namespace SETUP_UI.EventSetup.EMail
{
    public class EventSource : ObservableBase
    {
        #region Methods 8
        public EventSource()
        {
        }
        #endregion

        #region Properties 6

        /// <summary>
        /// These backing fields are written only through the public setters below, which keep the
        /// notifications in step with the stored values.
        /// </summary>
        private int cameraNumber;
        private string cameraName;
        private bool isMotion;
        private bool isVideoLoss;
        private bool isIterVI;
        private string alarm;

        public int CameraNumber
        {
            get
            {
                return cameraNumber;
            }
            set
            {
                cameraNumber = value;
                // The notification fires even when the value is unchanged, because the setter does
                // not compare the old and new values.
                this.RaisePropertyChanged(p => p.CameraNumber);
            }
        }

        public string CameraName
        {
            get
            {
                return cameraName;
            }
            set
            {
                cameraName = value;
                // Same pattern: the value is assigned first and the notification follows, so a
                // listener that reads CameraName in its handler sees the new name.
                this.RaisePropertyChanged(p => p.CameraName);
            }
        }

        public bool IsMotion
        {
            get
            {
                return isMotion;
            }
            set
            {
                isMotion = value;
                this.RaisePropertyChanged(p => p.IsMotion);
            }
        }

        public bool IsVideoLoss
        {
            get
            {
                return isVideoLoss;
            }
            set
            {
                isVideoLoss = value;
                this.RaisePropertyChanged(p => p.IsVideoLoss);
            }
        }

        public bool IsIterVI
        {
            get
            {
                return isIterVI;
            }
            set
            {
                isIterVI = value;
                this.RaisePropertyChanged(p => p.IsIterVI);
            }
        }

        public string Alarm
        {
            get
            {
                return alarm;
            }
            set
            {
                alarm = value;
                this.RaisePropertyChanged(p => p.Alarm);
            }
        }
        #endregion
    }
}
