/*
 * Holds one camera's index, identifier, name and selection state as a bindable item, raising a
 * change notification from each backed property setter. The CbEnabled and TextColor properties are
 * computed on each read from CameraUid and CameraName and have no setters. Their change
 * notifications are raised only by TextUpdate. A caller that changes the name or identifier must
 * call TextUpdate afterwards so bound views refresh the enabled state and colour.
 */
using System;
using System.Linq;
using System.Windows.Media;

namespace SETUP_UI.BackUp.Schedule
{
    public class CameraSource : SETUP_UI.Common.ObservableBase
    {

        private int index;
        private bool isSelected;
        private string cameraName;
        private uint cameraUid;


        /// <summary>
        /// Auto-property with no backing field, so unlike the other properties, assigning it raises
        /// no change notification.
        /// </summary>
        public int ActivatedIndex { get; set; }

        #region PropertyChanged

        #region public int Index { get; set; }

        public int Index
        {
            get { return this.index; }
            set
            {
                this.index = value;
                this.RaisePropertyChanged(p => p.Index);
            }
        }

        #endregion

        #region public uint CameraUid { get; set; }

        public uint CameraUid
        {
            get { return this.cameraUid; }
            set
            {
                this.cameraUid = value;
                this.RaisePropertyChanged(p => p.CameraUid);
            }
        }

        #endregion

        #region public bool IsSelected { get; set; }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                this.RaisePropertyChanged(p => p.IsSelected);
            }
        }

        #endregion

        #region public string CameraName { get; set; }

        public string CameraName
        {
            get { return this.cameraName; }
            set
            {
                this.cameraName = value;
                this.RaisePropertyChanged(p => p.CameraName);
            }

        }

        #endregion

        #region public bool CbEnabled

        /// <summary>
        /// Returns false when CameraUid is 0 and the name is exactly "Deactivated", or when the
        /// name is exactly "reserved" whatever the identifier. For example, uid 5 named
        /// "Deactivated" gives true, and uid 5 named "reserved" gives false. Both string checks are
        /// case-sensitive.
        /// </summary>
        public bool CbEnabled
        {
            get
            {
                if ((CameraUid == 0 && this.cameraName == "Deactivated"))
                {
                    return false;
                }
                else if (this.cameraName == "reserved")
                {
                    return false;
                }
                else
                {
                    return true;
                }


            }
        }
        #endregion

        #region public SolidColorBrush TextColor

        public SolidColorBrush TextColor
        {
            get
            {
                // Builds a new brush on every read: black when CbEnabled is true, dark gray
                // otherwise.
                return CbEnabled ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.DarkGray);
            }
        }



        #endregion
        #endregion


        #region TextUpdate()
        /// <summary>
        /// Needed because the CameraName and CameraUid setters notify only their own property, not
        /// the values derived from them.
        /// </summary>
        public void TextUpdate()
        {
            this.RaisePropertyChanged(c => c.TextColor);
            this.RaisePropertyChanged(c => c.CbEnabled);
        }
        #endregion

    }
}
