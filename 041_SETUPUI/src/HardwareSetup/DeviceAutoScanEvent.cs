/*
 * Holds one device entry from an automatic device scan as a bindable record of its network
 * addresses, ports, model and vendor details, plus display state such as opacity and registration.
 * Most setters store the new value and then raise a change notification through a
 * property-selector overload of RaisePropertyChanged. A string-based overload and its own
 * PropertyChanged event are also declared at the bottom of the class. Index and IsRegister change
 * without any notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;
using SETUP_UI.Common;       


namespace SETUP_UI.HardwareSetup
{    
    public class DeviceAutoScanEvent : ObservableBase
    {

        /// <summary>
        /// Auto-property with no notification, so a bound view does not refresh when only this flag
        /// changes.
        /// </summary>
        public bool IsRegister { get; set; }

        private int index;
        private string device_name;
        private string gateway_addr;
        private int http_port;
        private string ip_addr;
        private string mac_addr;
        private string uuid;
        private string model_name;
        private string model_type;
        private uint nvr_uid;
        private int port;
        private int scan_waittime;
        private string subnet_addr;
        private string support_ipinstall;
        private string vendor_name;
        /// <summary>
        /// Backing field for ContentOpacity; a double that the setter stores unchecked, with no
        /// range clamping.
        /// </summary>
        private double contentOpacity;

        public double ContentOpacity
        {
            get { return this.contentOpacity; }
            set
            {
                this.contentOpacity = value;
                // The lambda cannot convert to a string, so this call resolves to a selector
                // overload rather than the string overload declared below.
                this.RaisePropertyChanged(p => p.ContentOpacity);
            }
        }

        /// <summary>
        /// Read-only and constant, so a binding to it never receives a change notification.
        /// </summary>
        public string Blank
        {
            get { return ""; }
        }        
        
        /// <summary>
        /// Unlike the other values, setting Index raises no notification, so a view bound to it
        /// keeps the old value until it rebinds for another reason.
        /// </summary>
        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public string Device_name
        {
            get { return this.device_name; }
            set 
            { 
                this.device_name = value;
                // Notification follows the assignment, so handlers that read Device_name see the
                // new value.
                this.RaisePropertyChanged(p => p.Device_name);
            }
        }

        public string Gateway_addr
        {
            get { return this.gateway_addr; }
            set 
            { 
                this.gateway_addr = value;
                this.RaisePropertyChanged(p => p.Gateway_addr);
            }
        }

        public int Http_port
        {
            get { return this.http_port; }
            set 
            { 
                this.http_port = value;
                this.RaisePropertyChanged(p => p.Http_port);
            }
        }

        public string Ip_addr
        {
            get { return this.ip_addr; }
            set 
            { 
                this.ip_addr = value;
                this.RaisePropertyChanged(p => p.Ip_addr);
            }
        }

        public string Mac_addr
        {
            get { return this.mac_addr; }
            set 
            { 
                this.mac_addr = value;
                this.RaisePropertyChanged(p => p.Mac_addr);
            }
        }

        public string Uuid
        {
            get { return this.uuid; }
            set 
            { 
                this.uuid = value;
                this.RaisePropertyChanged(p => p.Uuid);
            }
        }

        public string Model_name
        {
            get { return this.model_name; }
            set 
            { 
                this.model_name = value;
                this.RaisePropertyChanged(p => p.Model_name);
            }
        }

        public string Model_type
        {
            get { return this.model_type; }
            set 
            { 
                this.model_type = value;
                this.RaisePropertyChanged(p => p.Model_type);
            }
        }

        /// <summary>
        /// Unsigned, so a negative identifier cannot be stored here; a negative source value has to
        /// be converted before assignment.
        /// </summary>
        public uint Nvr_uid
        {
            get { return this.nvr_uid; }
            set 
            { 
                this.nvr_uid = value;
                this.RaisePropertyChanged(p => p.Nvr_uid);
            }
        }

        public int Port
        {
            get { return this.port; }
            set 
            { 
                this.port = value;
                this.RaisePropertyChanged(p => p.Port);
            }
        }

        /// <summary>
        /// Stored as given; no unit or lower bound is enforced, so zero or negative values pass
        /// through.
        /// </summary>
        public int Scan_waittime
        {
            get { return this.scan_waittime; }
            set 
            { 
                this.scan_waittime = value;
                this.RaisePropertyChanged(p => p.Scan_waittime);
            }
        }

        public string Subnet_addr
        {
            get { return this.subnet_addr; }
            set 
            { 
                this.subnet_addr = value;
                this.RaisePropertyChanged(p => p.Subnet_addr);
            }
        }

        /// <summary>
        /// Kept as a string rather than a bool, so whatever text the source supplies is stored
        /// unchanged.
        /// </summary>
        public string Support_ipinstall
        {
            get { return this.support_ipinstall; }
            set 
            { 
                this.support_ipinstall = value;
                this.RaisePropertyChanged(p => p.Support_ipinstall);
            }
        }

        public string Vendor_name
        {
            get { return this.vendor_name; }
            set 
            { 
                this.vendor_name = value;
                this.RaisePropertyChanged(p => p.Vendor_name);
            }
        }        

        /// <summary>
        /// Only the string-based method below raises this event; the property setters above call
        /// the selector overload instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // With no handler attached the event is null and the method does nothing, so calling
            // it before any binding exists is harmless.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
