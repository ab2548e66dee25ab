/*
 * A bindable camera entry for the manual backup view. Index, IsSelected, CameraName and CameraUid
 * each store a backing field and raise a change notification through the base class's
 * RaisePropertyChanged, but only when the new value differs from the stored one.
 */
using System;
using SETUP_UI.Common;

namespace SETUP_UI.BackUp.Manual
{
    public class CameraSource : ObservableBase
    {
        private int index;
        private bool isSelected;
        private string cameraName;
        private uint cameraUid;

        /// <summary>
        /// Unlike the other properties, this auto-property raises no change notification, so bound
        /// views are not told when it changes.
        /// </summary>
        public int ActivatedIndex { get; set; }

        public int Index
        {
            get { return this.index; }
            set
            {
                // Equality guard: assigning the current value again returns early, so listeners
                // are not notified of a value that did not change.
                if (this.index == value)
                    return;
                this.index = value;
                this.RaisePropertyChanged(p => p.Index);
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected == value)
                    return;
                this.isSelected = value;
                this.RaisePropertyChanged(p => p.IsSelected);
            }
        }

        public string CameraName
        {
            get { return this.cameraName; }
            set
            {
                // String == compares contents, so assigning an equal string raises no
                // notification, and null assigned over null is also skipped.
                if (this.cameraName == value)
                    return;
                this.cameraName = value;
                this.RaisePropertyChanged(p => p.CameraName);
            }
        }

        public uint CameraUid
        {
            get { return this.cameraUid; }
            set
            {
                if (this.cameraUid == value)
                    return;
                this.cameraUid = value;
                this.RaisePropertyChanged(p => p.CameraUid);
            }
        }       
    }
}
