/*
 * Holds one row of a firmware update device list: a selection flag, a device name, a version and a
 * status. Each of these four is set through a setter that stores the value and then raises a
 * change notification through ObservableBase, so bound views refresh. uid is a plain auto-property
 * that raises no notification.
 */
namespace SETUP_UI.HardwareSetup.Register
{
    using SETUP_UI.Common;
    using System;

    public class FirmwareUpdateDiviceCollection : ObservableBase
    {
        private bool isSelect;
        private string deviceName;
        private string version;
        private string status;

        /// <summary>
        /// Set without any notification, so a binding to uid does not refresh if the value changes
        /// after binding.
        /// </summary>
        public uint uid { get; set; }

        public bool IsSelect
        {
            get
            {
                return this.isSelect;
            }
            set
            {
                // The field is stored before the notification so listeners that read IsSelect see
                // the new value. The setters raise the notification even when the value is
                // unchanged.
                this.isSelect = value;
                this.RaisePropertyChanged<FirmwareUpdateDiviceCollection, bool>(p => p.IsSelect);
            }
        }

        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
            set
            {
                this.deviceName = value;
                this.RaisePropertyChanged<FirmwareUpdateDiviceCollection, string>(p => p.DeviceName);
            }
        }

        public string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
                this.RaisePropertyChanged<FirmwareUpdateDiviceCollection, string>(p => p.Version);
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
                this.RaisePropertyChanged<FirmwareUpdateDiviceCollection, string>(p => p.Status);
            }
        }
    }
}
