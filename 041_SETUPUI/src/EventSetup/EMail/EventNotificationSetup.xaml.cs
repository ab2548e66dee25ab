/*
 * Shows a per-camera grid of e-mail notification settings for one selected e-mail entry and turns
 * the user's checks back into e-mail camera and alarm records. ChangedEmailItem stores the
 * selected e-mail uid and calls Refresh, which builds one placeholder row per channel, replaces
 * the activated cameras' rows with real data and their linked alarm inputs, and then applies each
 * stored event bitmask and alarm link. Every method reads and writes the same bound collection
 * m_obEmailCamera. The IsChanged overloads compare rows with stored records, while
 * GetEmailCameraAndAlarm rebuilds the records to save. Header checkboxes are captured when they
 * load and then set or cleared all rows' flags for one event column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan;
using DataMan.Structs;
using DataMan.Utility;
using LangLib_SL;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.UI;
using SETUP_UI.RecordingSetup.GaldaNor;
using System.Collections.ObjectModel;

namespace SETUP_UI.EventSetup.EMail
{
    public partial class EventNotificationSetup : UserControl
    {
        /// <summary>
        /// Uid of the e-mail entry whose settings are shown. It stays 0 until ChangedEmailItem sets
        /// it, and Refresh, IsChanged() and GetEmailCameraAndAlarm all query by it.
        /// </summary>
        private uint _selectedUid = 0;
        #region [Member]
        /// <summary>
        /// Column header checkboxes, one per event Tag. Each stays null until cbHeader_Loaded
        /// stores the loaded control.
        /// </summary>
        private CheckBox _cbHeaderMotion = null;
        private CheckBox _cbHeaderVideoLoss = null;
        private CheckBox _cbHeaderIV = null;
        private CheckBox _cbHeaderAD = null;
        private CheckBox _cbHeaderDisconnect = null;
        /// <summary>
        /// Shared MainSystem singleton, used for channel count, camera, device and object lookups
        /// and for the DataMan queries.
        /// </summary>
        private MainSystem main = MainSystem.Instance();
        /// <summary>
        /// Rows bound to the grid, each a UI_CAMERA. After Refresh there is one row per channel,
        /// and an activated camera sits at index activate_index - 1.
        /// </summary>
        private ObservableCollection<UI_BASE_UNIT> m_obEmailCamera = new ObservableCollection<UI_BASE_UNIT>();
        #endregion
        
        /// <summary>
        /// SetLanguage needs the grid columns, so it runs after InitializeComponent. The grid is
        /// bound to the still-empty collection until Refresh fills it.
        /// </summary>
        public EventNotificationSetup()
        {
            InitializeComponent();
            SetLanguage();
            dg_NotificationSetupDataGrid.ItemsSource = m_obEmailCamera;
        }

        /// <summary>
        /// Fills the collection with MaxChannel rows numbered 1..MaxChannel, each wrapping a new
        /// VNP_CAMERA. SetAllCamera can then overwrite a slot by index without growing the list.
        /// For example, 16 channels give rows No 1 to 16.
        /// </summary>
        private void SetMaxCamera()
        {
            m_obEmailCamera.Clear();
            for (int i = 0; i < main.MaxChannel; i++)
            {
                VNP_CAMERA camera = new VNP_CAMERA();
                UI_CAMERA ui_cameras = new UI_CAMERA(camera);
                ui_cameras.No = i + 1;
                m_obEmailCamera.Add(ui_cameras);
            }
        }

        /// <summary>
        /// For each activated camera, builds a full UI row with its alarm inputs and writes it over
        /// the placeholder slot. SetMaxCamera must run first so that the target index exists.
        /// </summary>
        private void SetAllCamera()
        {
            List<VNP_BASE_UNIT> vnp_cameralist = new List<VNP_BASE_UNIT>();

            // GetAllObject Type of Camera
            vnp_cameralist = main.GetAllCameras();
            // Create For Camera attribute
            for (int camera_i = 0; camera_i < vnp_cameralist.Count; camera_i++)
            {
                VNP_CAMERA camera = vnp_cameralist[camera_i] as VNP_CAMERA;
                // Cameras with is_activated == 0 keep their placeholder row from SetMaxCamera.
                if (camera.is_activated != 0)
                {
                    List<VNP_BASE_UNIT> cam_in_listAlarm = new List<VNP_BASE_UNIT>();

                    // GetAllObject @ Server
                    List<VNP_BASE_UNIT> camera_all_alarmin = main.DataManObj.GetAllObjects(SortType.PARENT_L_UID);
                    // Search @ Server Camera_alarm.parentuid = act cam.uid
                    cam_in_listAlarm = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(camera_all_alarmin,
                                                                item => item.type == 50
                                                                && item.parent_l_uid == camera.uid);

                    // Create Camera ALL DATA
                    UI_CAMERA cameraui = new UI_CAMERA(camera);
                    // Search @ Server
                    VNP_DEVICE device = main.GetObject(camera.parent_p_uid) as VNP_DEVICE;

                    // Create Device ALL DATA
                    List<VNP_BASE_UNIT> device_alarm_in = new List<VNP_BASE_UNIT>();
                    //clear Server
                    device_alarm_in.Clear();
                    // Search @ Server Type of Alarm_in in Sever
                    device_alarm_in = main.GetAllAlarmIns(device.uid);
                    // Compare cam_in and device_alarm_in
                    for (int i = 0; i < device_alarm_in.Count; i++)
                    {
                        VNP_ALARM_IN alarmin = device_alarm_in[i] as VNP_ALARM_IN;
                        foreach (VNP_BASE_UNIT item in cam_in_listAlarm)
                        {
                            if (alarmin.parent_p_uid == camera.parent_p_uid)
                            {
                                if (item.uid == alarmin.uid)
                                {
                                    UI_ALARM_IN in_item = new UI_ALARM_IN(device_alarm_in[i]);
                                    // Rows are de-duplicated by ObjName, so two matching inputs
                                    // with the same name produce a single child, the first one
                                    // found.
                                    if (cameraui.Children.FirstOrDefault(item1 => (item1 as UI_ALARM_IN).ObjName == in_item.ObjName) == null)
                                    {
                                        cameraui.Children.Add(in_item);
                                    }
                                }
                            }
                        }
                    }

                    // The alarm-in column is shown only when at least one input was attached.
                    if (cameraui.Children.Count > 0)
                    {
                        cameraui.IsAlarmIn = Visibility.Visible;
                    }
                    else
                    {
                        cameraui.IsAlarmIn = Visibility.Collapsed;
                    }

                    // activate_index is used both as the shown number and, minus one, as the slot.
                    // It must lie in 1..MaxChannel or the indexer throws. For example,
                    // activate_index 3 replaces the row at index 2 and shows No 3.
                    cameraui.No = camera.activate_index;
                    cameraui.IsActivated = camera.is_activated;
                    m_obEmailCamera[camera.activate_index - 1] = cameraui;
                }
            }
        }

        /// <summary>
        /// Sets translated headers by column position, so the grid must define at least eight
        /// columns in this order: number, name, five event columns and disconnect.
        /// </summary>
        public void SetLanguage()
        {
            dg_NotificationSetupDataGrid.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            dg_NotificationSetupDataGrid.Columns[1].Header = MultilingualOperation.GetTransText("Camera Name");
            dg_NotificationSetupDataGrid.Columns[2].Header = MultilingualOperation.GetTransText("Motion");
            dg_NotificationSetupDataGrid.Columns[3].Header = MultilingualOperation.GetTransText("Video Loss");
            dg_NotificationSetupDataGrid.Columns[4].Header = MultilingualOperation.GetTransText("Intelligent Video Analysis");
            dg_NotificationSetupDataGrid.Columns[5].Header = MultilingualOperation.GetTransText("Alarm");
            dg_NotificationSetupDataGrid.Columns[6].Header = MultilingualOperation.GetTransText("Audio");
            dg_NotificationSetupDataGrid.Columns[7].Header = MultilingualOperation.GetTransText("Disconnect");
        }

        /// <summary>
        /// Disabling also empties the rows. Enabling does not reload them, so a Refresh or
        /// ChangedEmailItem call is needed to show data again.
        /// </summary>
        public void ControlEnableChanged(bool isEnable)
        {
            this.dg_NotificationSetupDataGrid.IsEnabled = isEnable;

            if (isEnable == false)
            {
                this.m_obEmailCamera.Clear();
            }
        }

        public void EventNotiSetup()
        {
 
        }

        /// <summary>
        /// Unchecks each header that has loaded, and skips headers not yet captured by
        /// cbHeader_Loaded. Setting IsChecked to false while Header_Unchecked is attached also
        /// clears that flag on every row.
        /// </summary>
        public void ReleaseHeaderCheck()
        {
            if (_cbHeaderMotion != null)
                this._cbHeaderMotion.IsChecked = false;
            if (_cbHeaderVideoLoss != null)
                this._cbHeaderVideoLoss.IsChecked = false;
            if (_cbHeaderIV != null)
                this._cbHeaderIV.IsChecked = false;
            if (_cbHeaderAD != null)
                this._cbHeaderAD.IsChecked = false;
            if (_cbHeaderDisconnect != null)
                this._cbHeaderDisconnect.IsChecked = false;
        }

        /// <summary>
        /// Rebuilds all rows from the server and then applies the stored settings of the e-mail
        /// _selectedUid. The grid is detached at the start and rebound at the end, so it binds to
        /// the finished collection.
        /// </summary>
        public void Refresh()
        {
            dg_NotificationSetupDataGrid.ItemsSource = null;
            List<VNP_BASE_UNIT> datas = new List<VNP_BASE_UNIT>();
            datas = main.DataManObj.GetAllEmailCameras(SortType.PARENT_L_UID, _selectedUid);

            m_obEmailCamera.Clear();
            // SetMaxCamera and SetAllCamera must run in this order, because the second writes into
            // slots the first creates.
            this.SetMaxCamera();
            this.SetAllCamera();

            // Only rows whose camera uid matches a stored e-mail camera record are updated. Other
            // rows keep the flags they were built with.
            for (int i = 0; i < datas.Count; i++)
            {
                VNP_EMAIL_CAMERA camera = datas[i] as VNP_EMAIL_CAMERA;
                for (int k = 0; k < m_obEmailCamera.Count; k++)
                {
                    UI_CAMERA ui_camera = m_obEmailCamera[k] as UI_CAMERA;
                    if (ui_camera.ObjectData.uid == camera.camera_uid)
                    {
                        // Each flag is set from its bit in email_event_type. For example, a value
                        // holding the Motion and IV bits checks Motion and IV and unchecks
                        // VideoLoss, AD and Disconnect.
                        if ((camera.email_event_type & (int)EnumeratedTypes.EmailEvent.Motion) != 0)
                        {
                            ui_camera.IsCheckedMotion = true;
                        }
                        else
                        {
                            ui_camera.IsCheckedMotion = false;
                        }
                        if ((camera.email_event_type & (int)EnumeratedTypes.EmailEvent.VideoLoss) != 0)
                        {
                            ui_camera.IsCheckedVideoLoss = true;
                        }
                        else
                        {
                            ui_camera.IsCheckedVideoLoss = false;
                        }
                        if ((camera.email_event_type & (int)EnumeratedTypes.EmailEvent.IV) != 0)
                        {
                            ui_camera.IsCheckedIV = true;
                        }
                        else
                        {
                            ui_camera.IsCheckedIV = false;
                        }
                        if ((camera.email_event_type & (int)EnumeratedTypes.EmailEvent.AD) != 0)
                        {
                            ui_camera.IsCheckedAD = true;
                        }
                        else
                        {
                            ui_camera.IsCheckedAD = false;
                        }
                        if ((camera.email_event_type & (int)EnumeratedTypes.EmailEvent.Disconnect) != 0)
                        {
                            ui_camera.IsCheckedDisconnect = true;
                        }
                        else
                        {
                            ui_camera.IsCheckedDisconnect = false;
                        }

                        // Stored alarm links for this camera. A child input is marked used when a
                        // link has its uid and belongs to the selected e-mail.
                        List<VNP_BASE_UNIT> datasAlarm = new List<VNP_BASE_UNIT>();
                        datasAlarm = main.DataManObj.GetAllEmailCameraAlrams(SortType.PARENT_L_UID, ui_camera.ObjectData.uid);
                        for (int kk = 0; kk < ui_camera.Children.Count; kk++)
                        {
                            UI_ALARM_IN ui_alarmin = ui_camera.Children[kk] as UI_ALARM_IN;
                            for (int kkk = 0; kkk < datasAlarm.Count; kkk++)
                            {
                                VNP_EMAIL_CAMERA_ALARM alarmLink = datasAlarm[kkk] as VNP_EMAIL_CAMERA_ALARM;
                                if (ui_alarmin.ObjectData.uid == datasAlarm[kkk].uid
                                    && alarmLink != null && alarmLink.email_uid == _selectedUid)
                                {
                                    // Marks are applied only when the camera record counts at
                                    // least one alarm input. OriginalIsUsed records the loaded
                                    // state, and both IsChanged overloads compare IsUsed against
                                    // it.
                                    if (camera.alarm_in_count > 0)
                                    {
                                        ui_alarmin.IsUsed = true;
                                        ui_alarmin.OriginalIsUsed = true;
                                    }
                                }
                            }
                        }
                        // Resets the row's alarm-name summary text after the alarm marks are
                        // applied.
                        ui_camera.SelectAlarmInsNames = "";
                    }
                }
            }
            dg_NotificationSetupDataGrid.ItemsSource = m_obEmailCamera;
        }

        /// <summary>
        /// The uid must be stored before Refresh, which queries by it. Headers are released first
        /// so they do not carry the previous e-mail's all-checked state.
        /// </summary>
        public void ChangedEmailItem(uint EMail_uid)
        {
            _selectedUid = EMail_uid;
            this.ReleaseHeaderCheck();
            this.Refresh();
        }
        
        /// <summary>
        /// E-mail camera records carry the e-mail's uid in uid (see GetEmailCameraAndAlarm), so
        /// only a change to the shown e-mail triggers a reload.
        /// </summary>
        public void EmailCameraInfoChange(VNP_EMAIL_CAMERA camera)
        {
            if(camera.uid == _selectedUid)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Reports whether any row differs from the stored records of _selectedUid. Only rows with
        /// a stored e-mail camera record are visited, and every difference is checked before
        /// returning.
        /// </summary>
        public bool IsChanged()
        {
            bool isChanged = false;
            #region [camera event]
            List<VNP_BASE_UNIT> datas = new List<VNP_BASE_UNIT>();
            datas = main.DataManObj.GetAllEmailCameras(SortType.PARENT_L_UID, _selectedUid);
            for (int i = 0; i < datas.Count; i++)
            {
                VNP_EMAIL_CAMERA camera = datas[i] as VNP_EMAIL_CAMERA;
                for (int k = 0; k < m_obEmailCamera.Count; k++)
                {
                    UI_CAMERA ui_camera = m_obEmailCamera[k] as UI_CAMERA;
                    if (ui_camera.ObjectData.uid == camera.camera_uid)
                    {
                        // Rebuilds the bitmask from the row's checkboxes in the same bit layout
                        // Refresh reads. For example, Motion plus Disconnect checked gives
                        // Motion|Disconnect, which is compared with email_event_type.
                        int checkValue = 0;
                        if (ui_camera.IsCheckedMotion) checkValue |= (int)EnumeratedTypes.EmailEvent.Motion;
                        if (ui_camera.IsCheckedVideoLoss) checkValue |= (int)EnumeratedTypes.EmailEvent.VideoLoss;
                        if (ui_camera.IsCheckedIV) checkValue |= (int)EnumeratedTypes.EmailEvent.IV;
                        if (ui_camera.IsCheckedAD) checkValue |= (int)EnumeratedTypes.EmailEvent.AD;
                        if (ui_camera.IsCheckedDisconnect) checkValue |= (int)EnumeratedTypes.EmailEvent.Disconnect;
                        if (camera.email_event_type != checkValue)
                        {
                            isChanged = true;
                        }

                        List<VNP_BASE_UNIT> datasAlarm = new List<VNP_BASE_UNIT>();
                        datasAlarm = main.DataManObj.GetAllEmailCameraAlrams(SortType.PARENT_L_UID, ui_camera.ObjectData.uid);
                        // Alarm edits count only for child inputs that also appear among the
                        // camera's stored alarm links. For those, a change is any input whose
                        // IsUsed differs from its loaded OriginalIsUsed.
                        for (int kk = 0; kk < ui_camera.Children.Count; kk++)
                        {
                            UI_ALARM_IN ui_alarmin = ui_camera.Children[kk] as UI_ALARM_IN;
                            for (int kkk = 0; kkk < datasAlarm.Count; kkk++)
                            {
                                if (ui_alarmin.ObjectData.uid == datasAlarm[kkk].uid)
                                {
                                    if (ui_alarmin.IsUsed != ui_alarmin.OriginalIsUsed)
                                    {
                                        isChanged = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion [camera event]

            return isChanged;
        }

        /// <summary>
        /// 이메일 각 카메라별 이벤트 및 알람인 설정변경을 확인한다.
        /// </summary>
        /// <param name="uid"></param>
        /// <returns>변경이 있다면 true</returns>
        public bool IsChanged(uint uid)
        {
            // Compares the rows currently loaded against the stored records of the given uid and
            // returns true at the first difference. Only activated rows are checked, and a null
            // result from the query skips all checks, giving false.
            List<VNP_BASE_UNIT> datas = main.DataManObj.GetAllEmailCameras(SortType.PARENT_L_UID, uid);
            for (int i = 0; i < m_obEmailCamera.Count; i++)
            {
                UI_CAMERA camera = m_obEmailCamera[i] as UI_CAMERA;
                if (camera.IsActivated != 0 && datas != null)
                {
                    // The stored record for this camera, if any. When none exists the stored mask
                    // counts as 0, so any checked event on that camera reports a change.
                    VNP_EMAIL_CAMERA existCamera = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(datas, obj =>
                    (obj as VNP_EMAIL_CAMERA).camera_uid == camera.ObjectData.uid) as VNP_EMAIL_CAMERA;
                    int currentEventCheck = 0;

                    int dbEventValue = 0;
                    if (camera.IsCheckedMotion) currentEventCheck |= (int)EnumeratedTypes.EmailEvent.Motion;
                    if (camera.IsCheckedVideoLoss) currentEventCheck |= (int)EnumeratedTypes.EmailEvent.VideoLoss;
                    if (camera.IsCheckedIV) currentEventCheck |= (int)EnumeratedTypes.EmailEvent.IV;
                    if (camera.IsCheckedAD) currentEventCheck |= (int)EnumeratedTypes.EmailEvent.AD;
                    if (camera.IsCheckedDisconnect) currentEventCheck |= (int)EnumeratedTypes.EmailEvent.Disconnect;
                    dbEventValue = (existCamera == null) ? 0 : existCamera.email_event_type;
                    if (currentEventCheck != dbEventValue)
                    {
                        return true;
                    }

                    List<VNP_BASE_UNIT> datasAlarm = new List<VNP_BASE_UNIT>();
                    datasAlarm = main.DataManObj.GetAllEmailCameraAlrams(SortType.PARENT_L_UID, camera.ObjectData.uid);
                    // Any child input whose IsUsed differs from OriginalIsUsed counts as a change,
                    // whether or not a stored link exists for it.
                    for (int kk = 0; kk < camera.Children.Count; kk++)
                    {
                        UI_ALARM_IN ui_alarmin = camera.Children[kk] as UI_ALARM_IN;
                        if (ui_alarmin.IsUsed != ui_alarmin.OriginalIsUsed)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts rows with at least one event checked or one alarm input used. For example, row 1
        /// with Motion, row 2 with one used input and row 3 with nothing give 2.
        /// </summary>
        public int GetEmailCameraCount()
        {
            int eventCount = 0;

            for (int i = 0; i < m_obEmailCamera.Count; i++)
            {
                UI_CAMERA camera = m_obEmailCamera[i] as UI_CAMERA;
                // Reset for each row, so one row's used alarm does not count for the next row.
                bool alarmCheck = false;
                for (int k = 0; k < camera.Children.Count; k++)
                {
                    UI_ALARM_IN ui_alarmin = camera.Children[k] as UI_ALARM_IN;
                    if (ui_alarmin.IsUsed)
                    {
                        alarmCheck = true;
                    }
                }

                if (camera.IsCheckedIV || camera.IsCheckedMotion || camera.IsCheckedVideoLoss || camera.IsCheckedAD || camera.IsCheckedDisconnect || alarmCheck)
                    eventCount++;
            }
            return eventCount;
        }

        /// <summary>
        /// Total number of used alarm inputs across all rows, not the number of cameras. For
        /// example, two rows with 2 and 1 used inputs give 3.
        /// </summary>
        public int GetEmailAlarmCount()
        {
            int alarmCount = 0;

            for (int i = 0; i < m_obEmailCamera.Count; i++)
            {
                UI_CAMERA camera = m_obEmailCamera[i] as UI_CAMERA;
                for (int k = 0; k < camera.Children.Count; k++)
                {
                    UI_ALARM_IN ui_alarmin = camera.Children[k] as UI_ALARM_IN;
                    if (ui_alarmin.IsUsed)
                        alarmCount++;
                }
            }
            return alarmCount;
        }

        /// <summary>
        /// Builds the records to save for the selected e-mail. Each camera record with any event or
        /// used alarm is followed by one alarm record per used input. The list is empty when no row
        /// has anything set.
        /// </summary>
        public List<VNP_BASE_UNIT> GetEmailCameraAndAlarm()
        {
            List<VNP_BASE_UNIT> modify = new List<VNP_BASE_UNIT>();
            int eventCount = 0;

            // Declared outside the row loop, so once any row has a used input it stays true.
            // Because eventCount is only tested for greater than zero, the gate still means that
            // some row has an event or a used input.
            bool alarmCheck = false;
            for (int i = 0; i < m_obEmailCamera.Count; i++)
            {
                UI_CAMERA camera = m_obEmailCamera[i] as UI_CAMERA;
                for (int k = 0; k < camera.Children.Count; k++)
                {
                    UI_ALARM_IN ui_alarmin = camera.Children[k] as UI_ALARM_IN;
                    if (ui_alarmin.IsUsed)
                    {
                        alarmCheck = true;
                    }
                }

                if (camera.IsCheckedIV || camera.IsCheckedMotion || camera.IsCheckedVideoLoss || camera.IsCheckedAD || camera.IsCheckedDisconnect || alarmCheck)
                    eventCount++;
            }

            if (eventCount > 0)
            {
                // The selected uid must name an e-mail object here, because its uid, name and
                // description are copied into every record.
                VNP_EMAIL email = main.GetObject(_selectedUid) as VNP_EMAIL;
                
                for (int i = 0; i < m_obEmailCamera.Count; i++)
                {
                    UI_CAMERA camera = m_obEmailCamera[i] as UI_CAMERA;

                    // Camera record keyed by the e-mail: uid and parent are the e-mail uid,
                    // camera_uid names the camera, and the type code is 48. The name and
                    // description arrays are cloned so that each record has its own arrays.
                    VNP_EMAIL_CAMERA email_camera = new VNP_EMAIL_CAMERA();
                    email_camera.uid = (uint)email.uid;
                    email_camera.parent_l_uid = (uint)email.uid;
                    email_camera.name = (byte[])email.name.Clone();
                    email_camera.description = (byte[])email.description.Clone();
                    email_camera.size = (uint)Marshal.SizeOf(typeof(VNP_EMAIL_CAMERA));
                    email_camera.type = 48;

                    // Bits are combined exactly as Refresh decodes them, so a saved and reloaded
                    // row shows the same checks.
                    if (camera.IsCheckedMotion) email_camera.email_event_type |= (int)EnumeratedTypes.EmailEvent.Motion;

                    if (camera.IsCheckedVideoLoss) email_camera.email_event_type |= (int)EnumeratedTypes.EmailEvent.VideoLoss;

                    if (camera.IsCheckedIV) email_camera.email_event_type |= (int)EnumeratedTypes.EmailEvent.IV;

                    if (camera.IsCheckedAD) email_camera.email_event_type |= (int)EnumeratedTypes.EmailEvent.AD;

                    if (camera.IsCheckedDisconnect) email_camera.email_event_type |= (int)EnumeratedTypes.EmailEvent.Disconnect;

                    for (int k = 0; k < camera.Children.Count; k++)
                    {
                        UI_ALARM_IN ui_alarmin = camera.Children[k] as UI_ALARM_IN;
                        if (ui_alarmin.IsUsed)
                        {
                            email_camera.alarm_in_count++;
                        }
                    }
                    email_camera.camera_uid = (uint)camera.ObjectData.uid;

                    // Rows with no event bit and no used input produce no camera record, but they
                    // are still visited for alarm records below.
                    if (email_camera.email_event_type != 0 || email_camera.alarm_in_count > 0)
                    {
                        modify.Add(email_camera);
                    }

                    for (int k = 0; k < camera.Children.Count; k++)
                    {
                        UI_ALARM_IN ui_alarmin = camera.Children[k] as UI_ALARM_IN;
                        if (ui_alarmin.IsUsed)
                        {
                            // Alarm link record: its uid is the alarm input's uid, its parent is
                            // the camera uid, its type code is 51, and email_uid ties it to the
                            // selected e-mail. Refresh matches on these fields when loading.
                            VNP_EMAIL_CAMERA_ALARM email_camera_alarm = new VNP_EMAIL_CAMERA_ALARM();
                            email_camera_alarm.uid = ui_alarmin.ObjectData.uid;
                            email_camera_alarm.parent_l_uid = email_camera.camera_uid;
                            email_camera_alarm.name = (byte[])email.name.Clone();
                            email_camera_alarm.description = (byte[])email.description.Clone();
                            email_camera_alarm.size = (uint)Marshal.SizeOf(typeof(VNP_EMAIL_CAMERA_ALARM));
                            email_camera_alarm.type = 51;
                            email_camera_alarm.email_uid = _selectedUid;

                            // A used input always makes alarm_in_count at least 1 through the
                            // earlier loop, so each used input here yields one alarm record.
                            if (email_camera.alarm_in_count > 0)
                            {
                                modify.Add(email_camera_alarm);
                            }
                        }
                    }
                }
                return modify;
            }
            else
            {
                return modify;
            }
            
        }

        #region [User Event]

        /// <summary>
        /// After a row checkbox is checked, sets the column header when every other activated row
        /// already has that flag. The grid's selected row is left out of the scan. If no other
        /// activated row exists, the header is checked.
        /// </summary>
        private void Alarmbox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            bool headerCheck = true;
            for (int k = 0; k < m_obEmailCamera.Count; k++)
            {
                if (dg_NotificationSetupDataGrid.SelectedIndex != k)
                {
                    UI_CAMERA ui_camera = m_obEmailCamera[k] as UI_CAMERA;
                    if (ui_camera.IsActivated > 0)
                    {
                        switch ((string)cb.Tag)
                        {
                            case "Motion":
                                if (ui_camera.IsCheckedMotion == false)
                                {headerCheck = false;}
                                break;
                            case "VideoLoss":
                                if (ui_camera.IsCheckedVideoLoss == false)
                                {headerCheck = false;}
                                break;
                            case "IV":
                                // For the IV column, rows whose IsCapUnitIV is not Visible are
                                // ignored, so they do not keep the header unchecked.
                                if (ui_camera.IsCapUnitIV != Visibility.Visible)
                                {break;}
                                else
                                {
                                    if (ui_camera.IsCheckedIV == false)
                                    { headerCheck = false;}
                                }
                                break;
                            case "AD":
                                if (ui_camera.IsCheckedAD == false)
                                { headerCheck = false;}
                                break;
                            case "Disconnect":
                                if (ui_camera.IsCheckedDisconnect == false)
                                {headerCheck = false;}
                                break;
                        }
                    }
                }
            }

            if (headerCheck)
            {
                switch ((string)cb.Tag)
                {
                    case "Motion":
                        // Setting the header to true also raises Header_Checked, which sets the
                        // flag on all rows. For IV, AD and Disconnect it skips rows whose
                        // IsEnabled property is false.
                        if (_cbHeaderMotion != null)
                            _cbHeaderMotion.IsChecked = true;
                        break;
                    case "VideoLoss":
                        if (_cbHeaderVideoLoss != null)
                            _cbHeaderVideoLoss.IsChecked = true;
                        break;
                    case "IV":
                        if (_cbHeaderIV != null)
                            _cbHeaderIV.IsChecked = true;
                        break;
                    case "AD":
                        if (_cbHeaderAD != null)
                            _cbHeaderAD.IsChecked = true;
                        break;
                    case "Disconnect":
                        if (_cbHeaderDisconnect != null)
                            _cbHeaderDisconnect.IsChecked = true;
                        break;
                }
            }

            UpdateLayout();
        }

        /// <summary>
        /// Unchecking any row clears its column header. The handler relies on cbHeader_Loaded
        /// having already stored the header for the Tag.
        /// </summary>
        private void Alarmbox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            switch ((string)cb.Tag)
            {
                case "Motion":
                    // Header_Unchecked is detached while the header is cleared, because otherwise
                    // clearing it would uncheck this flag on every row. It is reattached right
                    // after.
                    _cbHeaderMotion.Unchecked -= Header_Unchecked;
                    this._cbHeaderMotion.IsChecked = false;
                    _cbHeaderMotion.Unchecked += Header_Unchecked;
                    break;
                case "VideoLoss":
                    _cbHeaderVideoLoss.Unchecked -= Header_Unchecked;
                    this._cbHeaderVideoLoss.IsChecked = false;
                    _cbHeaderVideoLoss.Unchecked += Header_Unchecked;
                    break;
                case "IV":
                    _cbHeaderIV.Unchecked -= Header_Unchecked;
                    this._cbHeaderIV.IsChecked = false;
                    _cbHeaderIV.Unchecked += Header_Unchecked;
                    break;
                case "AD":
                    _cbHeaderAD.Unchecked -= Header_Unchecked;
                    this._cbHeaderAD.IsChecked = false;
                    _cbHeaderAD.Unchecked += Header_Unchecked;
                    break;
                case "Disconnect":
                    _cbHeaderDisconnect.Unchecked -= Header_Unchecked;
                    this._cbHeaderDisconnect.IsChecked = false;
                    _cbHeaderDisconnect.Unchecked += Header_Unchecked;
                    break;
            }
        }

        /// <summary>
        /// Clears the selection when the alarm list closes, so no item stays selected and the next
        /// pick raises a change again.
        /// </summary>
        private void cb_AlramList_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            comboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Same reset as above, with a null check. It also clears the selected row's alarm-name
        /// summary text.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedIndex = -1;
            }

            if (dg_NotificationSetupDataGrid.SelectedItem is UI_CAMERA)
            {
                UI_CAMERA ui_alermSelect = dg_NotificationSetupDataGrid.SelectedItem as UI_CAMERA;
                ui_alermSelect.SelectAlarmInsNames = "";
            }
        }

        /// <summary>
        /// Header checked: sets the tagged flag on every row. Motion and VideoLoss are set even on
        /// placeholder rows, while IV, AD and Disconnect skip rows where the matching IsEnabled
        /// property is false.
        /// </summary>
        private void Header_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            for (int k = 0; k < m_obEmailCamera.Count; k++)
            {
                UI_CAMERA ui_camera = m_obEmailCamera[k] as UI_CAMERA;
                switch ((string)cb.Tag)
                {
                    case "Motion":
                        ui_camera.IsCheckedMotion = true;
                        break;
                    case "VideoLoss":
                        ui_camera.IsCheckedVideoLoss = true;
                        break;
                    case "IV":
                        if (!ui_camera.IsEnabledIV) break;
                        ui_camera.IsCheckedIV = true;
                        break;
                    case "AD":
                        if (!ui_camera.IsEnabledAD) break;
                        ui_camera.IsCheckedAD = true;
                        break;
                    case "Disconnect":
                        if (!ui_camera.IsEnabledDisconnect) break;
                        ui_camera.IsCheckedDisconnect = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Header unchecked: clears the tagged flag on every row with no enable check.
        /// Alarmbox_Unchecked detaches this handler when only the header should change.
        /// </summary>
        private void Header_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            for (int k = 0; k < m_obEmailCamera.Count; k++)
            {
                UI_CAMERA ui_camera = m_obEmailCamera[k] as UI_CAMERA;
                switch ((string)cb.Tag)
                {
                    case "Motion":
                        ui_camera.IsCheckedMotion = false;
                        break;
                    case "VideoLoss":
                        ui_camera.IsCheckedVideoLoss = false;
                        break;
                    case "IV":
                        ui_camera.IsCheckedIV = false;
                        break;
                    case "AD":
                        ui_camera.IsCheckedAD = false;
                        break;
                    case "Disconnect":
                        ui_camera.IsCheckedDisconnect = false;
                        break;
                }
            }
        }
        
        /// <summary>
        /// Stores each header checkbox by its Tag as it loads. Until it runs, the matching field is
        /// null, which ReleaseHeaderCheck and Alarmbox_Checked check for.
        /// </summary>
        private void cbHeader_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            switch ((string)cb.Tag)
            {
                case "Motion":
                    this._cbHeaderMotion = cb;
                    break;
                case "VideoLoss":
                    this._cbHeaderVideoLoss = cb;
                    break;
                case "IV":
                    this._cbHeaderIV = cb;
                    break;
                case "AD":
                    this._cbHeaderAD = cb;
                    break;
                case "Disconnect":
                    this._cbHeaderDisconnect = cb;
                    break;
            }
        }
        #endregion
    }
}
