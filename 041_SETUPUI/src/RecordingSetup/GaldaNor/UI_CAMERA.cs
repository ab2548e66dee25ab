/*
 * Wraps one camera record as a bindable item for a recording setup screen. The constructor copies
 * the incoming VNP_CAMERA field by field into a new instance held in ObjectData, turns stored
 * seconds and frame rates into list selection indexes kept in private fields, and fixes the
 * visibility and enabled flags from the capability bits. The read-only getters then build the
 * icon, display names and drive letters from the copied status bits, the name, the disk mask and
 * CurrentDisk. Reading ChangedData runs the indexes back through inverse tables and writes them
 * into that same copy, so the intended order is construct, edit through the properties, then read
 * ChangedData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SETUP_UI.Common.Main;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DataMan.Structs;
using DataMan.Utility;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace SETUP_UI.RecordingSetup.GaldaNor
{
    /// <summary>
    /// Every getter that casts ObjectData to VNP_CAMERA relies on the constructor having stored a
    /// VNP_CAMERA there; any other object would leave the cast null and the first field access
    /// would throw.
    /// </summary>
    public class UI_CAMERA : UI_BASE_UNIT
    {
        /// <summary>
        /// Picks an icon path from the status bit flags, with later checks overriding earlier ones,
        /// then prefixes the state part with "p" for PTZ-capable cameras and loads it as a bitmap
        /// from the application's resources.
        /// </summary>
        public ImageSource ObjImage
        {
            get
            {
                VNP_CAMERA camera = ObjectData as VNP_CAMERA;
                // Default path, kept when the camera is not activated; the "p" insertion below can
                // still change it.
                string imgData = "SETUP_UI;component/Images/icon_camera_da.png";

                if (camera.status == (int)VNP_BASE_UNIT.ST_DEVICE.ST_NONE) imgData = "SETUP_UI;component/Images/icon_camera_da.png";
                // Every other icon choice needs the activated bit, so a camera that is not
                // activated gets the default icon whatever its other bits are.
                if ((camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_ACTIVATED) != 0)
                {
                    imgData = "SETUP_UI;component/Images/icon_camera_ca.png";
                    // Connected replaces the activated icon, and connected together with any busy
                    // bit (live, playback, recording, downloading, PTZ, talk, remote backup)
                    // replaces it again.
                    if ((camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_CONNECTED) != 0)
                    {
                        imgData = "SETUP_UI;component/Images/icon_camera_cm.png";
                        if ((camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_LIVE) != 0 ||
                            (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_PLAYBACK) != 0 ||
                            (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_RECORDING) != 0 ||
                            (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_DOWNLOADING) != 0 ||
                            (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_PTZ) != 0 ||
                            (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_TALK) != 0 ||
                            (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_REMOTE_BACKUP) != 0)
                        {
                            imgData = "SETUP_UI;component/Images/icon_camera_csm.png";
                        }
                    }

                    // This check repeats the busy test without requiring connected, so a busy but
                    // unconnected camera ends at the cs icon, while busy plus connected lands on
                    // csm again, the same result as the block above.
                    if ((camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_LIVE) != 0 ||
                    (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_PLAYBACK) != 0 ||
                    (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_RECORDING) != 0 ||
                    (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_DOWNLOADING) != 0 ||
                    (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_PTZ) != 0 ||
                    (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_TALK) != 0 ||
                    (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_REMOTE_BACKUP) != 0)
                    {
                        imgData = "SETUP_UI;component/Images/icon_camera_cs.png";
                        if ((camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_CONNECTED) != 0)
                        {
                            imgData = "SETUP_UI;component/Images/icon_camera_csm.png";
                        }
                    }

                    // With a disk selected (CurrentDisk > 0), a camera recording to a different
                    // disk falls back to the activated icon, whatever its connected or busy bits
                    // are. For example, status activated, connected and live with current_disk 1
                    // and CurrentDisk 2 gives icon_camera_ca.png; with CurrentDisk 0 it stays
                    // icon_camera_csm.png.
                    if ((currentDisk > 0) && (camera.current_disk != currentDisk))
                    {
                        imgData = "SETUP_UI;component/Images/icon_camera_ca.png";
                    }
                }


                //ptz 아이콘 적용
                if (camera.ptz_cap > 0)
                {
                    // Inserts "p" right after the last underscore, so "icon_camera_csm.png"
                    // becomes "icon_camera_pcsm.png". Each prefixed name must exist as a resource,
                    // or the stream lookup below finds nothing.
                    imgData = imgData.Insert(imgData.LastIndexOf("_") + 1, "p");
                }

                // The relative "assembly;component/path" URI resolves to a resource compiled into
                // the SETUP_UI assembly.
                System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(new Uri(imgData, UriKind.Relative));
                BitmapImage image = new BitmapImage();
                image.SetSource(sri.Stream);
                return image;
            }
        }

        /// <summary>
        /// Shows the camera name only when both is_activated and activate_index are above zero;
        /// otherwise it shows the fixed text "Deactivated", which TextColor compares against.
        /// </summary>
        public String ObjName
        {
            get
            {
                String retVal = string.Empty;

                VNP_CAMERA camera = ObjectData as VNP_CAMERA;
                if ((camera.is_activated > 0) && (camera.activate_index > 0))
                {
                    // The name is stored as a byte array, and ObjectByteArrayConverter turns it
                    // into the displayed string.
                    retVal = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                }
                else
                {
                    retVal = "Deactivated";
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gray or black brush for the name text. Because &amp;&amp; binds tighter than ||, the
        /// result is gray either when IsActivated is 0 and ObjName is "Deactivated", or whenever
        /// ObjName is exactly "reserved", whatever IsActivated holds.
        /// </summary>
        public SolidColorBrush TextColor
        {
            get
            {                
                // ObjName is evaluated again on each comparison, so this one call decodes the name
                // up to twice.
                if (IsActivated == 0 && ObjName == "Deactivated" || ObjName == "reserved")
                {
                    
                    return new SolidColorBrush(Colors.DarkGray);                    
                }
                else
                {
                    
                    return new SolidColorBrush(Colors.Black);
                }
            }
        }

        //ObjName에 Recording Setup에서만 필요한 내용을 추가해서 표기
        public String ObjNameRec
        {
            // Same activation rule as ObjName. Activated cameras also get their received bitrate
            // appended when the camera is connected or busy and records to the currently selected
            // disk.
            get
            {
                string retVal = string.Empty;

                VNP_CAMERA camera = ObjectData as VNP_CAMERA;
                if ((camera.is_activated > 0) && (camera.activate_index > 0))
                {
                    // If MainSystem.Instance() or its DataManObj is null, both checks are skipped
                    // and an activated camera returns an empty string rather than its name.
                    if (MainSystem.Instance() != null)
                    {
                        if (MainSystem.Instance().DataManObj != null)
                        {
                            // Asks the data manager for the received bitrates of the system device
                            // type on every read, then matches this camera by uid.
                            List<VNP_BASE_UNIT> list = MainSystem.Instance().DataManObj.GetAllRecvBitrate((int)VNP_BASE_UNIT.DEVICE_TYPE.DEVICE_SYSTEM);
                            VNP_BASE_UNIT tmpData = list.Find(obj => obj.uid == camera.uid);
                            // Stays 0 when no bitrate entry matches this uid, so the label then
                            // reads "0.0 Mbps".
                            double bit = 0;
                            if (tmpData != null)
                            {
                                bit = (tmpData as VNP_CAMERA_RECV_BITRATE).bitrate;
                                // Divides by 1024 twice before formatting to one decimal place:
                                // 3145728 becomes 3.0, so the label reads "Cam1 (3.0 Mbps)".
                                bit = bit / 1024 / 1024;
                            }

                            // Unlike the icon logic, connected alone is enough here, and so is any
                            // single busy bit.
                            if ((camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_CONNECTED) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_LIVE) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_PLAYBACK) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_RECORDING) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_DOWNLOADING) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_PTZ) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_TALK) != 0 ||
                                (camera.status & (int)VNP_BASE_UNIT.ST_DEVICE.ST_REMOTE_BACKUP) != 0)
                            {   
                                // The bitrate is shown only when a disk is selected and this
                                // camera records to it; otherwise only the name is shown.
                                if ((currentDisk > 0) && (camera.current_disk == currentDisk))
                                {
                                    string unit = string.Format("{0:f1} Mbps", bit);
                                    retVal = string.Format("{0} ({1})", ObjectByteArrayConverter.ByteArrayToString(camera.name), unit);
                                }
                                else
                                {
                                    retVal = string.Format("{0}", ObjectByteArrayConverter.ByteArrayToString(camera.name));
                                }
                            }
                            else
                            {
                                retVal = string.Format("{0}", ObjectByteArrayConverter.ByteArrayToString(camera.name));
                            }
                        }
                        
                    }
                    
                }
                else
                {
                    retVal = "Deactivated";
                }

                return retVal;
            }
        }
        

        /// <summary>
        /// Returns ObjName, so an inactive camera prints as "Deactivated".
        /// </summary>
        public override String ToString()
        {
            return ObjName;
        }

        /// <summary>
        /// Holds whatever the setter was given; nothing in this class fills it in.
        /// </summary>
        private string parentDeviceName;
        public string ParentDeviceName
        {
            // Returns the stored parent name only for an activated camera (both is_activated and
            // activate_index above zero), otherwise "Deactivated".
            get
            {
                string retVal = string.Empty;

                VNP_CAMERA camera = ObjectData as VNP_CAMERA;
                if ((camera.is_activated > 0) && (camera.activate_index > 0))
                {
                    retVal = parentDeviceName;
                }
                else
                {
                    retVal = "Deactivated";
                }

                return retVal;
            }
            set
            {
                parentDeviceName = value;
            }
        }



        //디바이스에 할당된 드라이브명
        public string DriveName
        {
            // Builds drive labels from the low 26 bits of the disk mask, bit 0 for A up to bit 25
            // for Z, in letter order. For example, disk 0x18 has bits 3 and 4 set and gives
            // "(D:)(E:)". A mask of 0 gives an empty string, and bits above 0x2000000 are ignored.
            get
            {
                string retVal = string.Empty;

                VNP_CAMERA camera = ObjectData as VNP_CAMERA;

                if ((camera.disk & 0x1) != 0) retVal += string.Format("({0}:)", "A");
                if ((camera.disk & 0x2) != 0) retVal += string.Format("({0}:)", "B");
                if ((camera.disk & 0x4) != 0) retVal += string.Format("({0}:)", "C");
                if ((camera.disk & 0x8) != 0) retVal += string.Format("({0}:)", "D");

                if ((camera.disk & 0x10) != 0) retVal += string.Format("({0}:)", "E");
                if ((camera.disk & 0x20) != 0) retVal += string.Format("({0}:)", "F");
                if ((camera.disk & 0x40) != 0) retVal += string.Format("({0}:)", "G");
                if ((camera.disk & 0x80) != 0) retVal += string.Format("({0}:)", "H");

                if ((camera.disk & 0x100) != 0) retVal += string.Format("({0}:)", "I");
                if ((camera.disk & 0x200) != 0) retVal += string.Format("({0}:)", "J");
                if ((camera.disk & 0x400) != 0) retVal += string.Format("({0}:)", "K");
                if ((camera.disk & 0x800) != 0) retVal += string.Format("({0}:)", "L");

                if ((camera.disk & 0x1000) != 0) retVal += string.Format("({0}:)", "M");
                if ((camera.disk & 0x2000) != 0) retVal += string.Format("({0}:)", "N");
                if ((camera.disk & 0x4000) != 0) retVal += string.Format("({0}:)", "O");
                if ((camera.disk & 0x8000) != 0) retVal += string.Format("({0}:)", "P");

                if ((camera.disk & 0x10000) != 0) retVal += string.Format("({0}:)", "Q");
                if ((camera.disk & 0x20000) != 0) retVal += string.Format("({0}:)", "R");
                if ((camera.disk & 0x40000) != 0) retVal += string.Format("({0}:)", "S");
                if ((camera.disk & 0x80000) != 0) retVal += string.Format("({0}:)", "T");

                if ((camera.disk & 0x100000) != 0) retVal += string.Format("({0}:)", "U");
                if ((camera.disk & 0x200000) != 0) retVal += string.Format("({0}:)", "V");
                if ((camera.disk & 0x400000) != 0) retVal += string.Format("({0}:)", "W");
                if ((camera.disk & 0x800000) != 0) retVal += string.Format("({0}:)", "X");

                if ((camera.disk & 0x1000000) != 0) retVal += string.Format("({0}:)", "Y");
                if ((camera.disk & 0x2000000) != 0) retVal += string.Format("({0}:)", "Z");

                return retVal;
            }
        }

        /// <summary>
        /// Each setter below that calls NotifyPropertyChanged passes its own property name. The
        /// constructor writes most backing fields directly, so that call is skipped while the
        /// object is being built.
        /// </summary>
        private int no;
        public int No
        {
            get
            {
                return no;
            }
            set
            {
                no = value;
                NotifyPropertyChanged("No");
            }
        }
        /// <summary>
        /// Raw activate_index copied from the camera; the constructor sets it through the property,
        /// so NotifyPropertyChanged is called for it.
        /// </summary>
        private byte active_index;
        public byte Active_index
        {
            get
            {
                return active_index;
            }
            set
            {
                active_index = value;
                NotifyPropertyChanged("Active_index");
            }
        }
        /// <summary>
        /// Holds a selection index from 0 to 9, not seconds. PostEventToSelectIndex fills it,
        /// SelectIndexToPostEvent converts it back, and -1 means the stored seconds matched no list
        /// entry.
        /// </summary>
        private int motion_post;
        public int Motion_post
        {
            get
            {
                return motion_post;
            }
            set
            {
                motion_post = value;
                NotifyPropertyChanged("Motion_post");
            }
        }
        /// <summary>
        /// Selection index for the pre-event time, on the PreEventToSelectIndex table. The alarm,
        /// IV, video-loss and audio pre/post fields below work the same way with their own table.
        /// </summary>
        private int motion_pre;
        public int Motion_pre
        {
            get
            {
                return motion_pre;
            }
            set
            {
                motion_pre = value;
                NotifyPropertyChanged("Motion_pre");
            }
        }
        private int alarm_post;
        public int Alarm_post
        {
            get
            {
                return alarm_post;
            }
            set
            {
                alarm_post = value;
                NotifyPropertyChanged("Alarm_post");
            }
        }

        private int alarm_pre;
        public int Alarm_pre
        {
            get
            {
                return alarm_pre;
            }
            set
            {
                alarm_pre = value;
                NotifyPropertyChanged("Alarm_pre");
            }
        }

        private int iv_post;
        public int Iv_post
        {
            get
            {
                return iv_post;
            }
            set
            {
                iv_post = value;
                NotifyPropertyChanged("Iv_post");
            }
        }

        private int iv_pre;
        public int Iv_pre
        {
            get
            {
                return iv_pre;
            }
            set
            {
                iv_pre = value;
                NotifyPropertyChanged("Iv_pre");
            }
        }

        private int vloss_pre;
        public int Vloss_pre
        {
            get
            {
                return vloss_pre;
            }
            set
            {
                vloss_pre = value;
                NotifyPropertyChanged("Vloss_pre");
            }
        }

        private int ad_pre;
        public int Ad_pre
        {
            get
            {
                return ad_pre;
            }
            set
            {
                ad_pre = value;
                NotifyPropertyChanged("Ad_pre");
            }
        }
        private int ad_post;
        public int Ad_post
        {
            get
            {
                return ad_post;
            }
            set
            {
                ad_post = value;
                NotifyPropertyChanged("Ad_post");
            }
        }
        /// <summary>
        /// Holds a frame-rate selection index from 0 (30 fps) to 7 (1 fps), not a frame rate.
        /// </summary>
        private byte event_rec_fps;
        public byte Event_rec_fps
        {
            get
            {
                return event_rec_fps;
            }
            set
            {
                event_rec_fps = value;
                NotifyPropertyChanged("Event_rec_fps");
            }
        }
        /// <summary>
        /// Holds 0 for key frames only and 1 for any other frame type, as set by
        /// RecordFpsTypeToSelectIndex.
        /// </summary>
        private byte event_rec_frame_type;
        public byte Event_rec_frame_type
        {
            get
            {
                return event_rec_frame_type;
            }
            set
            {
                event_rec_frame_type = value;
                NotifyPropertyChanged("Event_rec_frame_type");
            }
        }
        /// <summary>
        /// Raw maximum value copied both ways without conversion. Its setter and the other max
        /// setters do not call NotifyPropertyChanged.
        /// </summary>
        private byte event_rec_max_fps;
        public byte Event_rec_max_fps
        {
            get
            {
                return event_rec_max_fps;
            }
            set
            {
                event_rec_max_fps = value;
            }
        }
        private byte event_rec_max_frame_type;
        public byte Event_rec_max_frame_type
        {
            get
            {
                return event_rec_max_frame_type;
            }
            set
            {
                event_rec_max_frame_type = value;
            }
        }
        private byte normal_rec_fps;
        public byte Normal_rec_fps
        {
            get
            {
                return normal_rec_fps;
            }
            set
            {
                normal_rec_fps = value;
                NotifyPropertyChanged("Normal_rec_fps");
            }
        }
        private byte normal_rec_frame_type;
        public byte Normal_rec_frame_type
        {
            get
            {
                return normal_rec_frame_type;
            }
            set
            {
                normal_rec_frame_type = value;
                NotifyPropertyChanged("Normal_rec_frame_type");
            }
        }
        private byte normal_rec_max_fps;
        public byte Normal_rec_max_fps
        {
            get
            {
                return normal_rec_max_fps;
            }
            set
            {
                normal_rec_max_fps = value;
            }
        }
        private byte normal_rec_max_frame_type;
        public byte Normal_rec_max_frame_type
        {
            get
            {
                return normal_rec_max_frame_type;
            }
            set
            {
                normal_rec_max_frame_type = value;
            }
        }
        private uint rec_retention_able_duration;
        public uint Rec_retention_able_duration
        {
            get
            {
                return rec_retention_able_duration;
            }
            set
            {
                rec_retention_able_duration = value;
                NotifyPropertyChanged("Rec_retention_able_duration");
            }
        }
        /// <summary>
        /// Raw auto-delete duration, copied to and from the camera without any index conversion.
        /// </summary>
        private ushort rec_autodel_duration;
        public ushort Rec_autodel_duration
        {
            get
            {
                return rec_autodel_duration;
            }
            set
            {
                rec_autodel_duration = value;
                NotifyPropertyChanged("Rec_autodel_duration");
            }
        }
        /// <summary>
        /// Holds an event-duration selection index from 0 to 9, converted from and back to the
        /// camera's value by the EventDuration tables.
        /// </summary>
        private ushort event_duration;
        public ushort Event_duration
        {
            get
            {
                return event_duration;
            }
            set
            {
                event_duration = value;
                NotifyPropertyChanged("Event_duration");
            }
        }
        private string selectAlarmInsNames;
        public string SelectAlarmInsNames
        {
            // Builds the list from Children rather than from the stored field: the names of every
            // child alarm input with IsUsed set, joined by ", ". It assumes each child is a
            // UI_ALARM_IN, because a child of another type would leave the cast null.
            get
            {
                string retVal = string.Empty;
                for (int i = 0; i < Children.Count; i++)
                {
                    UI_ALARM_IN alarmIn = Children[i] as UI_ALARM_IN;
                    if (alarmIn.IsUsed)
                    {
                        if (retVal != string.Empty) retVal += ", ";
                        retVal += alarmIn.ObjName;
                    }
                }

                return retVal;
            }
            set
            {
                selectAlarmInsNames = value;
                NotifyPropertyChanged("SelectAlarmInsNames");
            }
        }


        /// <summary>
        /// Fixed in the constructor: Visible only for an activated camera (is_activated and
        /// activate_index both above zero), else Collapsed. There is no setter.
        /// </summary>
        private Visibility isCtrlVisibility;
        public Visibility IsCtrlVisibility
        {
            get 
            {
                return isCtrlVisibility;
            }
        }

        /// <summary>
        /// Raw is_activated value, set once by the constructor and read by TextColor.
        /// </summary>
        private int isActivated;
        public int IsActivated
        {
            get
            {
                return isActivated;
            }
            set
            {
                isActivated = value;
                NotifyPropertyChanged("IsActivated");
            }
        }
        private Visibility isAlarmIn;
        public Visibility IsAlarmIn
        {
            get
            {
                return isAlarmIn;
            }
            set
            {
                isAlarmIn = value;
                NotifyPropertyChanged("IsAlarmIn");
            }
        }

        private bool isCheckedMotion;
        public bool IsCheckedMotion
        {
            get
            {
                return isCheckedMotion;
            }
            set
            {
                isCheckedMotion = value;
                NotifyPropertyChanged("IsCheckedMotion");
            }
        }


        private bool isCheckedVideoLoss;
        public bool IsCheckedVideoLoss
        {
            get
            {
                return isCheckedVideoLoss;
            }
            set
            {
                isCheckedVideoLoss = value;
                NotifyPropertyChanged("IsCheckedVideoLoss");
            }
        }


        private bool isCheckedIV;
        public bool IsCheckedIV
        {
            get
            {
                return isCheckedIV;
            }
            set
            {
                isCheckedIV = value;
                NotifyPropertyChanged("IsCheckedIV");
            }
        }


        private bool isCheckedAD;
        public bool IsCheckedAD
        {
            get
            {
                return isCheckedAD;
            }
            set
            {
                isCheckedAD = value;
                NotifyPropertyChanged("IsCheckedAD");
            }
        }

        private bool isCheckedDisconnect;
        public bool IsCheckedDisconnect
        {
            get
            {
                return isCheckedDisconnect;
            }
            set
            {
                isCheckedDisconnect = value;
                NotifyPropertyChanged("IsCheckedDisconnect");
            }
        }

        /// <summary>
        /// Disk number the screen is showing. A value of 0 or less turns off the disk comparison in
        /// ObjImage and the bitrate label in ObjNameRec.
        /// </summary>
        private int currentDisk;
        public int CurrentDisk
        {
            get
            {
                return currentDisk;
            }
            set
            {
                currentDisk = value;
                NotifyPropertyChanged("CurrentDisk");
            }
        }

        /// <summary>
        /// The IV visibility and enabled flags are set together in the constructor from the
        /// alarm-in or system-IV capability bits, whatever the activation state.
        /// </summary>
        private System.Windows.Visibility isCapUnitIV;

        public System.Windows.Visibility IsCapUnitIV
        {
            get { return isCapUnitIV; }
        }

        private bool isEnabledIV;

        public bool IsEnabledIV
        {
            get { return isEnabledIV; }
        }

        /// <summary>
        /// The audio-detection flags also need the camera to be activated, in addition to the
        /// audio-in capability bit.
        /// </summary>
        private System.Windows.Visibility isCapUnitAD;

        public System.Windows.Visibility IsCapUnitAD
        {
            get { return isCapUnitAD; }
        }

        private bool isEnabledAD;

        public bool IsEnabledAD
        {
            get { return isEnabledAD; }
        }

        /// <summary>
        /// Always true after construction; nothing in this class changes it.
        /// </summary>
        private bool isEnabledDisconnect;

        public bool IsEnabledDisconnect
        {
            get { return isEnabledDisconnect; }
        }

        /// <summary>
        /// Converts the edited selection indexes back into stored values and writes them into
        /// ObjectData itself, returning that same object rather than a new one. Every read
        /// therefore changes the held copy, while the source record passed to the constructor is
        /// left alone.
        /// </summary>
        public VNP_BASE_UNIT ChangedData
        {
            get
            {
                // Fields not handled below keep the values copied in the constructor, such as
                // name, status, disk and schedules.
                VNP_CAMERA recordData = ObjectData as VNP_CAMERA;

                //모션 사전 녹화 시간
                recordData.motion_pre = SelectIndexToPreEvent(motion_pre);
                //모션 사후 녹화 시간
                recordData.motion_post = SelectIndexToPostEvent(motion_post);
                //알람 사전 녹화 시간
                recordData.alarm_pre = SelectIndexToPreEvent(alarm_pre);
                //알람 사후 녹화 시간
                recordData.alarm_post = SelectIndexToPostEvent(alarm_post);
                //VIDEO LOSS 사전 녹화 시간
                recordData.vloss_pre = SelectIndexToPreEvent(vloss_pre);


                //IV 사전 녹화 시간
                recordData.iv_pre = SelectIndexToPreEvent(Iv_pre);
                //IV 사후 녹화 시간
                recordData.iv_post = SelectIndexToPostEvent(Iv_post);

                
                // The audio pre and post times use the same tables as the other pre and post
                // events.
                recordData.audio_pre = SelectIndexToPreEvent(ad_pre);
                recordData.audio_post = SelectIndexToPostEvent(ad_post);



                //이벤트 발생시 녹화 FPS
                recordData.event_rec_fps = SelectIndexToRecordFps(event_rec_fps);
                //이벤트 발생시 프레임 녹화 방식
                recordData.event_rec_frame_type = SelectIndexToRecordFpsType(event_rec_frame_type);
                // The max frame rate and max frame type pass through unchanged, as they were never
                // converted into indexes.
                recordData.event_rec_max_fps = event_rec_max_fps;
                recordData.event_rec_max_frame_type = event_rec_max_frame_type;

                //노말 녹화시 FPS
                recordData.normal_rec_fps = SelectIndexToRecordFps(normal_rec_fps);
                //노말 녹화시 프레임 녹화 방식
                recordData.normal_rec_frame_type = SelectIndexToRecordFpsType(normal_rec_frame_type);
                recordData.normal_rec_max_fps = normal_rec_max_fps;
                recordData.normal_rec_max_frame_type = normal_rec_max_frame_type;

                // The auto-delete duration is written back raw, matching how the constructor read
                // it.
                recordData.rec_autodel_duration = rec_autodel_duration;

                //최대 이벤트 시간
                recordData.event_duration = SelectIndexToEventDuration(event_duration);

                return recordData;
            }
        }


        #region constructors
        /// <summary>
        /// Expects data to be a VNP_CAMERA whose byte arrays are not null. Otherwise the cast
        /// yields null or Clone is called on null, and the constructor throws before ObjectData is
        /// filled in.
        /// </summary>
        public UI_CAMERA(VNP_BASE_UNIT data)
        {
            VNP_CAMERA camera = data as VNP_CAMERA;

            //카메라의 정보를 속도향상을 위하여 ObjectData에 Clone하였다.
            ObjectData = new VNP_CAMERA();
            VNP_CAMERA recordData = ObjectData as VNP_CAMERA;

            recordData.uid = camera.uid;
            recordData.type = camera.type;
            recordData.depth_p = camera.depth_p;
            recordData.depth_l = camera.depth_l;
            recordData.parent_p_uid = camera.parent_p_uid;
            recordData.parent_l_uid = camera.parent_l_uid;
            // Byte arrays are cloned, so later edits to this copy's arrays do not touch the source
            // record.
            recordData.name = (byte[])camera.name.Clone();
            recordData.status = camera.status;
            recordData.description = (byte[])camera.description.Clone();
            recordData.event_type = camera.event_type;
            recordData.sub_type = camera.sub_type;
            recordData.size = camera.size;

            recordData.oid = (byte[])camera.oid.Clone();
            recordData.noid = (byte[])camera.noid.Clone();
            recordData.unit_cap = camera.unit_cap;
            recordData.ptz_cap = camera.ptz_cap;
            recordData.play_cap = camera.play_cap;
            recordData.speed_cap = camera.speed_cap;
            recordData.speedslow_cap = camera.speedslow_cap;
            recordData.schedule_uid = camera.schedule_uid;
            recordData.rec_type = camera.rec_type;
            recordData.is_start_manual = camera.is_start_manual;
            recordData.video_on = camera.video_on;
            recordData.audio_on= camera.audio_on;
            recordData.covert_on = camera.covert_on;
            recordData.motion_pre = camera.motion_pre;
            recordData.motion_post = camera.motion_post;
            recordData.alarm_pre = camera.alarm_pre;
            recordData.alarm_post = camera.alarm_post;
            recordData.vloss_pre = camera.vloss_pre;
            recordData.iv_pre = camera.iv_pre;
            recordData.iv_post = camera.iv_post;
            recordData.audio_pre = camera.audio_pre;
            recordData.audio_post = camera.audio_post;
            recordData.usable_alarm_in_count = camera.usable_alarm_in_count;
            recordData.event_duration = camera.event_duration;
            recordData.video_source_count = camera.video_source_count;
            recordData.live_video_source = camera.live_video_source;
            recordData.record_video_source = camera.record_video_source;
            recordData.normal_resolution = camera.normal_resolution;
            recordData.normal_quality = camera.normal_quality;
            recordData.normal_framerate = camera.normal_framerate;
            recordData.resolution_cap = camera.resolution_cap;
            recordData.framerate_cap = camera.framerate_cap;
            recordData.quality_cap = camera.quality_cap;
            recordData.normal_rec_frame_type = camera.normal_rec_frame_type;
            recordData.normal_rec_fps = camera.normal_rec_fps;
            recordData.event_rec_frame_type = camera.event_rec_frame_type;
            recordData.event_rec_fps = camera.event_rec_fps;
            recordData.normal_rec_max_frame_type = camera.normal_rec_max_frame_type;
            recordData.normal_rec_max_fps = camera.normal_rec_max_fps;
            recordData.normal_rec_max_fps = camera.normal_rec_max_fps;
            recordData.event_rec_max_frame_type = camera.event_rec_max_frame_type;
            recordData.event_rec_max_fps = camera.event_rec_max_fps;

            recordData.disk = camera.disk;
            recordData.is_activated = camera.is_activated;
            recordData.activate_index = camera.activate_index;
            recordData.video_codec = camera.video_codec;
            recordData.audio_codec = camera.audio_codec;
            recordData.talk_sample_rate = camera.talk_sample_rate;
            recordData.talk_bits_per_sample = camera.talk_bits_per_sample;
            recordData.talk_channel = camera.talk_channel;
            recordData.talk_frame_size = camera.talk_frame_size;
            recordData.schedule_remote_backup_uid = camera.schedule_remote_backup_uid;
            recordData.remote_name = (byte[])camera.remote_name.Clone();
            recordData.remote_model = (byte[])camera.remote_model.Clone();
            recordData.current_disk = camera.current_disk;
            recordData.live_video_source2 = camera.live_video_source2;
            recordData.rec_autodel_duration = camera.rec_autodel_duration;
            recordData.audio_encoder = camera.audio_encoder;
            recordData.RecBit = camera.RecBit;

            //필요한 값 추출
            VNP_CAMERA cam = ObjectData as VNP_CAMERA;
            Active_index = cam.activate_index;
            // Seconds become list indexes here. A value not in the matching table gives -1 for
            // pre/post times, or 0 for frame rates and durations, and ChangedData later writes
            // back a table default instead of the original value.
            motion_post = PostEventToSelectIndex(cam.motion_post);
            motion_pre = PreEventToSelectIndex(cam.motion_pre);
            alarm_post = PostEventToSelectIndex(cam.alarm_post);
            alarm_pre = PreEventToSelectIndex(cam.alarm_pre);
            iv_post = PostEventToSelectIndex(cam.iv_post);
            iv_pre = PreEventToSelectIndex(cam.iv_pre);
            ad_post = PostEventToSelectIndex(cam.audio_post);
            ad_pre = PreEventToSelectIndex(cam.audio_pre);

            vloss_pre = PreEventToSelectIndex(cam.vloss_pre);
            event_rec_fps = RecordFpsToSelectIndex(cam.event_rec_fps);
            event_rec_frame_type = RecordFpsTypeToSelectIndex(cam.event_rec_frame_type);
            event_rec_max_fps = cam.event_rec_max_fps;
            event_rec_max_frame_type = cam.event_rec_max_frame_type;
            normal_rec_fps = RecordFpsToSelectIndex(cam.normal_rec_fps);
            normal_rec_frame_type = RecordFpsTypeToSelectIndex(cam.normal_rec_frame_type);
            normal_rec_max_fps = cam.normal_rec_max_fps;
            normal_rec_max_frame_type = cam.normal_rec_max_frame_type;
            rec_autodel_duration = cam.rec_autodel_duration;
            event_duration = EventDurationToSelectIndex(cam.event_duration);
            

            // Starts as Collapsed and becomes Visible only for an activated camera. The audio
            // check below depends on this result, so it must run after this line.
            isCtrlVisibility = System.Windows.Visibility.Collapsed;
            if ((cam.is_activated > 0) && (cam.activate_index > 0)) isCtrlVisibility = System.Windows.Visibility.Visible;
            if ( ( ( cam.unit_cap & (int)VNP_CAMERA.UNIT_CAP._UNIT_ALARM_IN ) != 0 ) || ( ( cam.unit_cap & (int)VNP_CAMERA.UNIT_CAP._UNIT_SYSTEM_IV ) != 0 ) )
            {
                this.isCapUnitIV = System.Windows.Visibility.Visible;
                this.isEnabledIV = true;
            }
            else
            {
                this.isCapUnitIV = System.Windows.Visibility.Collapsed;
                this.isEnabledIV = false;
            }
            if ( ( System.Windows.Visibility.Visible == isCtrlVisibility ) && ( ( cam.unit_cap & (int)VNP_CAMERA.UNIT_CAP._UNIT_AUDIO_IN ) != 0 ) )
            {
                this.isCapUnitAD = System.Windows.Visibility.Visible;
                this.isEnabledAD = true;
            }
            else
            {
                this.isCapUnitAD = System.Windows.Visibility.Collapsed;
                this.isEnabledAD = false;
            }
            this.isEnabledDisconnect = true;

            // Set through the property, so NotifyPropertyChanged is called for it as well.
            this.IsActivated = cam.is_activated;
        }


        /// <summary>
        /// Maps a stored pre-event time in seconds to its list index: 0, 5, 10, 15, 20, 25, 30, 40,
        /// 50, 60 become 0 to 9. Any other value gives -1. For example, 40 gives 7.
        /// </summary>
        private int PreEventToSelectIndex(ushort data)
        {
            int retVal = -1;

            switch (data)
            {
                case 0:
                    retVal = 	0;
                    break;
                case 5:
                    retVal = 	1;
                    break;
                case 10:
                    retVal = 	2;
                    break;
                case 15:
                    retVal = 	3;
                    break;
                case 20:
                    retVal = 	4;
                    break;
                case 25:
                    retVal = 	5;
                    break;
                case 30:
                    retVal = 	6;
                    break;
                case 40:
                    retVal = 	7;
                    break;
                case 50:
                    retVal = 	8;
                    break;
                case 60:
                    retVal = 	9;
                    break;
                default:
                    retVal = -1;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Maps a stored post-event time in seconds to its list index: 0, 5, 10, 20, 30, 60, 180,
        /// 300, 600, 1200 become 0 to 9. Any other value gives -1.
        /// </summary>
        private int PostEventToSelectIndex(ushort data)
        {
            int retVal = -1;

            switch (data)
            {
                case 0:
                    retVal = 0;
                    break;
                case 5:
                    retVal = 1;
                    break;
                case 10:
                    retVal = 2;
                    break;
                case 20:
                    retVal = 3;
                    break;
                case 30:
                    retVal = 4;
                    break;
                case 60:
                    retVal = 5;
                    break;
                case 180:
                    retVal = 6;
                    break;
                case 300:
                    retVal = 7;
                    break;
                case 600:
                    retVal = 8;
                    break;
                case 1200:
                    retVal = 9;
                    break;
                default:
                    retVal = -1;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Inverse of PreEventToSelectIndex. Indexes 0 to 9 give back the same ten seconds values,
        /// and -1 or any other index gives 0, so an unlisted stored time such as 7 is saved as 0.
        /// </summary>
        private ushort SelectIndexToPreEvent(int data)
        {
            ushort retVal = 0;
            switch (data)
            {
                case 0:
                    retVal = 0;
                    break;
                case 1:
                    retVal = 5;
                    break;
                case 2:
                    retVal = 10;
                    break;
                case 3:
                    retVal = 15;
                    break;
                case 4:
                    retVal = 20;
                    break;
                case 5:
                    retVal = 25;
                    break;
                case 6:
                    retVal = 30;
                    break;
                case 7:
                    retVal = 40;
                    break;
                case 8:
                    retVal = 50;
                    break;
                case 9:
                    retVal = 60;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Inverse of PostEventToSelectIndex. Index 6 gives 180, and out-of-range indexes,
        /// including -1, give 0.
        /// </summary>
        private ushort SelectIndexToPostEvent(int data)
        {
            ushort retVal = 0;
            switch (data)
            {
                case 0:
                    retVal = 0;
                    break;
                case 1:
                    retVal = 5;
                    break;
                case 2:
                    retVal = 10;
                    break;
                case 3:
                    retVal = 20;
                    break;
                case 4:
                    retVal = 30;
                    break;
                case 5:
                    retVal = 60;
                    break;
                case 6:
                    retVal = 180;
                    break;
                case 7:
                    retVal = 300;
                    break;
                case 8:
                    retVal = 600;
                    break;
                case 9:
                    retVal = 1200;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }


        /// <summary>
        /// Maps a frame rate to its index in descending order: 30, 25, 20, 15, 10, 5, 3, 1 become 0
        /// to 7. Unlisted rates fall to index 0, so a stored 7 fps reads as index 0 and saves back
        /// as 30.
        /// </summary>
        private byte RecordFpsToSelectIndex(byte data)
        {
            byte retVal = 0;

            switch (data)
            {
                case 30:
                    retVal = 0;
                    break;
                case 25:
                    retVal = 1;
                    break;
                case 20:
                    retVal = 2;
                    break;
                case 15:
                    retVal = 3;
                    break;
                case 10:
                    retVal = 4;
                    break;
                case 5:
                    retVal = 5;
                    break;
                case 3:
                    retVal = 6;
                    break;
                case 1:
                    retVal = 7;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Only FRAME_KEY gives 0; every other stored value gives 1.
        /// </summary>
        private byte RecordFpsTypeToSelectIndex(byte data)
        {
            byte retVal = 0;

            if (data == (byte)VNP_CAMERA.REC_FRAME_TYPE.FRAME_KEY) retVal = 0;
            else retVal = 1;

            return retVal;
        }

        /// <summary>
        /// Index 0 gives FRAME_KEY and anything else gives FRAME_ALL, so a stored type other than
        /// these two comes back as FRAME_ALL after a round trip.
        /// </summary>
        private byte SelectIndexToRecordFpsType(byte data)
        {
            byte retVal = 0;

            if (data == 0) retVal = (byte)VNP_CAMERA.REC_FRAME_TYPE.FRAME_KEY;
            else retVal = (byte)VNP_CAMERA.REC_FRAME_TYPE.FRAME_ALL;

            return retVal;
        }

        /// <summary>
        /// Inverse of RecordFpsToSelectIndex: index 3 gives 15. Indexes above 7 give 0, a value the
        /// forward table does not contain.
        /// </summary>
        private byte SelectIndexToRecordFps(byte data)
        {
            byte retVal = 0;
            switch (data)
            {
                case 0:
                    retVal = 30;
                    break;
                case 1:
                    retVal = 25;
                    break;
                case 2:
                    retVal = 20;
                    break;
                case 3:
                    retVal = 15;
                    break;
                case 4:
                    retVal = 10;
                    break;
                case 5:
                    retVal = 5;
                    break;
                case 6:
                    retVal = 3;
                    break;
                case 7:
                    retVal = 1;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Maps a stored event duration to its index: 1, 3, 5, 10, 15, 20, 30, 40, 50, 60 become 0
        /// to 9. Unlisted values give 0, the same index as 1, so a stored 45 comes back as 1 after
        /// a round trip.
        /// </summary>
        private byte EventDurationToSelectIndex(ushort data)
        {
            byte retVal = 0;

            switch (data)
            {
                case 1:
                    retVal = 0;
                    break;
                case 3:
                    retVal = 1;
                    break;
                case 5:
                    retVal = 2;
                    break;
                case 10:
                    retVal = 3;
                    break;
                case 15:
                    retVal = 4;
                    break;
                case 20:
                    retVal = 5;
                    break;
                case 30:
                    retVal = 6;
                    break;
                case 40:
                    retVal = 7;
                    break;
                case 50:
                    retVal = 8;
                    break;
                case 60:
                    retVal = 9;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Inverse of EventDurationToSelectIndex: index 4 gives 15. Indexes above 9 give 0, which
        /// the forward table does not contain.
        /// </summary>
        private byte SelectIndexToEventDuration(ushort selectedIndex)
        {
            byte retVal = 0;
            switch (selectedIndex)
            {
                case 0:
                    retVal = 1;
                    break;
                case 1:
                    retVal = 3;
                    break;
                case 2:
                    retVal = 5;
                    break;
                case 3:
                    retVal = 10;
                    break;
                case 4:
                    retVal = 15;
                    break;
                case 5:
                    retVal = 20;
                    break;
                case 6:
                    retVal = 30;
                    break;
                case 7:
                    retVal = 40;
                    break;
                case 8:
                    retVal = 50;
                    break;
                case 9:
                    retVal = 60;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }
        #endregion
    }
}
