/*
 * Bindable row for a camera list, where each settable property stores its value and raises a
 * change notification so bound views refresh. The text colour is worked out from the current name
 * and uid, not from the stored brush. Setting CameraName or CameraUid does not notify TextColor,
 * so callers call TextUpdate afterwards to make the view read the colour again.
 */
using System.Windows.Media;
using SETUP_UI.Common;

namespace SETUP_UI.HardwareSetup.Activation
{
    public sealed class CameraDataSource : ObservableBase
    {
        private string itemNo;
        public string ItemNo
        {
            get { return this.itemNo; }
            set
            {
                this.itemNo = value;
                this.RaisePropertyChanged(c => c.ItemNo);
            }
        }

        private string cameraName;
        public string CameraName
        {
            get { return this.cameraName; }
            set
            {
                this.cameraName = value;
                this.RaisePropertyChanged(c => c.CameraName);
            }
        }

        private string cameraUid;
        public string CameraUid
        { 
            get { return this.cameraUid; }
            set
            {
                this.cameraUid = value;
                this.RaisePropertyChanged(c => c.CameraUid);
            }
        }

        private SolidColorBrush textColor = new SolidColorBrush(Colors.DarkGray);

        /// <summary>
        /// The getter ignores textColor and any assigned value. It returns grey for uid "0" named
        /// "Deactivated" or for any row named "reserved", and black otherwise.
        /// </summary>
        public SolidColorBrush TextColor 
        {
            get
            {
                if ((this.CameraUid == "0" && this.cameraName == "Deactivated") || this.cameraName == "reserved")
                {
                    return new SolidColorBrush(Colors.DarkGray);
                }
                else
                {
                    return new SolidColorBrush(Colors.Black);
                }
                    
            }
            set
            {
               this.textColor = value;
               this.RaisePropertyChanged(c => c.TextColor);
            }
        }

        public void TextUpdate()
        {
            this.RaisePropertyChanged(c => c.TextColor);
        }


        /// <summary>
        /// These defaults put a new row in the grey deactivated state, with uid "0" and the name
        /// "Deactivated".
        /// </summary>
        public CameraDataSource()
        {
            this.itemNo = "";
            this.CameraName = "Deactivated";
            this.CameraUid = "0";
        }
    }
}
