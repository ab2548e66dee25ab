/*
 * Holds one camera's index, name, uid and activation flag as bindable properties; each setter
 * returns early when the new value equals the stored one, so PropertyChanged is raised only on a
 * real change.
 */
using SETUP_UI.Common;

namespace SETUP_UI.BackUp.Schedule
{
    public class CameraDataGridSource : ObservableBase
    {
        private int cameraIndex;
        public int CameraIndex
        {
            get { return cameraIndex; }
            set
            {
                if (this.cameraIndex == value) return;

                cameraIndex = value;

                // The lambda selects the property to report, so the name is checked by the
                // compiler instead of being a typed string.
                this.RaisePropertyChanged(p => p.CameraIndex);
            }
        }

        private string cameraName;
        public string CameraName
        {
            get { return cameraName; }
            set
            {
                // String == compares by value, so assigning an equal but separate string raises no
                // notification.
                if (this.cameraName == value) return;

                cameraName = value;

                this.RaisePropertyChanged(p => p.CameraName);
            }
        }

        private uint cameraUid;
        public uint CameraUid
        {
            get { return cameraUid; }
            set
            {
                if (this.cameraUid == value) return;

                cameraUid = value;

                this.RaisePropertyChanged(p => p.CameraUid);
            }
        }

        private bool isActivation;
        public bool IsActivation
        {
            get { return isActivation; }
            set
            {
                if (this.isActivation == value) return;

                isActivation = value;

                this.RaisePropertyChanged(p => p.IsActivation);
            }
        }
    }
}
