/*
 * Holds one bindable row of camera and alarm data for the event setup screens. Each public setter
 * stores its value and then raises a property-change notice through ObservableBase, named by a
 * lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SETUP_UI.Common;
using System.Windows.Controls;

using DataMan.Utility;
using System.Windows;


namespace SETUP_UI.EventSetup.Camera
{
    /// <summary>
    /// 카메라정보, 알람정보가 바인딩될 class
    /// </summary>

    public class EventCameraSource : ObservableBase
    {
        string _index;
        string _parentDeviceName;
        string _cameraName;
        string _eventDiscardTime;
        string _Alarm;
        /// <summary>
        /// Holds actual CheckBox controls. Assigning a new list raises a notice, but adding to or
        /// removing from the existing list does not.
        /// </summary>
        List<CheckBox> _Alarmlist;
        List<string> _timelist;
        /// <summary>
        /// Is set and raised independently of Timelist; nothing here keeps it within that list's
        /// range.
        /// </summary>
        int _selecttimeitem;
        uint _cameraUid;
        bool _isDeactivated;
        Visibility _boxVisibility;
        uint _deviceUid;
        uint _alarmUid;
        List<uint> _alarmuidList;


        public string Index
        {
            get { return _index; }
            // The lambda names the changed property, so renaming a property keeps its notification
            // in step with it.
            set { _index = value; this.RaisePropertyChanged(p => p.Index); }
        }
        public string ParentDeviceName
        {
            get { return _parentDeviceName; }
            set { _parentDeviceName = value; this.RaisePropertyChanged(p => p.ParentDeviceName); }
        }
        public string CameraName
        {
            get { return _cameraName; }
            set { _cameraName = value; this.RaisePropertyChanged(p => p.CameraName); }
        }
        public string EventDiscardTime
        {
            get { return _eventDiscardTime; }
            set { _eventDiscardTime = value; this.RaisePropertyChanged(p => p.EventDiscardTime); }
        }
        public string Alarm
        {
            get { return _Alarm; }
            set { _Alarm = value; this.RaisePropertyChanged(p => p.Alarm); }
        }
        public List<CheckBox> Alarmlist
        {
            get { return _Alarmlist; }
            set { _Alarmlist = value; this.RaisePropertyChanged(p => p.Alarmlist); }
        }

        public List<string> Timelist
        {
            get { return _timelist; }
            set { _timelist = value; this.RaisePropertyChanged(p => p.Timelist); }
        }

        public int Selecttimeitem
        {
            get { return _selecttimeitem; }
            set 
            {
                _selecttimeitem = value; 
                this.RaisePropertyChanged(p => p.Selecttimeitem); }
        }

        public uint CameraUid
        {
            get { return _cameraUid; }
            set { _cameraUid = value; this.RaisePropertyChanged(p => p.CameraUid); }
        }

        /// <summary>
        /// Like every setter here, it raises a notice even when the new value equals the old one.
        /// </summary>
        public bool IsDeactivated
        {
            get { return _isDeactivated; }
            set { _isDeactivated = value; this.RaisePropertyChanged(p => p.IsDeactivated); }
        }
        
        public Visibility BoxVisibility
        {
            get { return _boxVisibility; }
            set { _boxVisibility = value; this.RaisePropertyChanged(p => p.BoxVisibility); }
        }

    }
        
}
