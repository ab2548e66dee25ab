/*
 * Lists one row per camera slot for event setup, showing the parent device, the event discard time
 * and which of that device's alarm inputs are linked to each camera. SetMaxCamera builds numbered
 * placeholder rows. SetAllCamera then replaces the slots of activated cameras by position, so
 * SetMaxCamera has to run first. UpdateCamera refreshes the device name and alarm list of an
 * existing row. Apply compares each row's edited data with the stored camera and sends one MODIFY
 * request per changed camera. m_obCamera is bound to the grid on Loaded and is read by both
 * display and Apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan.Structs;
using DataMan.Utility;
using SETUP_UI.Common.Main;
using System.Collections.ObjectModel;
using CommonClassLibrary;
using SETUP_UI.RecordingSetup.GaldaNor;

namespace SETUP_UI.EventSetup.Camera
{
	public partial class CameraDataGrid : UserControl
	{
		SETUP_UI.Common.Main.MainSystem main = SETUP_UI.Common.Main.MainSystem.Instance();

		/// <summary>
		/// Slot i holds the camera whose activate_index is i + 1; SetAllCamera and the placeholders
		/// rely on this mapping.
		/// </summary>
		ObservableCollection<UI_BASE_UNIT> m_obCamera = new ObservableCollection<UI_BASE_UNIT>();

		public CameraDataGrid()
		{
			InitializeComponent();
			this.dg_CameraDataGrid.Focus();
			this.dg_CameraDataGrid.Loaded += new RoutedEventHandler(dg_CameraDataGrid_Loaded);
			// Moving to a cell puts the row straight into edit mode, so the combo and check box
			// editors open without an extra click.
			this.dg_CameraDataGrid.CurrentCellChanged += new EventHandler<EventArgs>(dg_CameraDataGrid_CurrentCellChanged);
			SetLanguage();
		}

		public void SetLanguage()
		{
			this.dg_CameraDataGrid.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
			this.dg_CameraDataGrid.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Device Name");
			this.dg_CameraDataGrid.Columns[2].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
			this.dg_CameraDataGrid.Columns[3].Header = LangLib_SL.MultilingualOperation.GetTransText("Event Discard Time");
			this.dg_CameraDataGrid.Columns[4].Header = LangLib_SL.MultilingualOperation.GetTransText("Alarm");
		}

		private void dg_CameraDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			this.dg_CameraDataGrid.ItemsSource = m_obCamera;
		}

		void dg_CameraDataGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			// Rows whose camera uid is 0, such as placeholders, are not put into edit mode.
			if (this.dg_CameraDataGrid.SelectedItem != null && (this.dg_CameraDataGrid.SelectedItem as UI_CAMERA).ObjectData.uid != 0)
			{
				this.dg_CameraDataGrid.BeginEdit();
			}
		}

		// initialize maximum camera objects
		public void SetMaxCamera(byte max_camera_count)
		{
			// Clears all rows, then adds one placeholder per slot. For example, a count of 4 gives
			// rows No 1 to 4 with activate_index 1 to 4.
			m_obCamera.Clear();

			for (int i = 0; i < max_camera_count; i++)
			{
				VNP_CAMERA camera = new VNP_CAMERA()
				{
					activate_index = (byte)(i + 1),
				};

				UI_CAMERA ui_camera = new UI_CAMERA(camera);
				ui_camera.No = i + 1;
				m_obCamera.Add(ui_camera);
			}
		}

		// Request all camera
		public void SetAllCamera(List<VNP_BASE_UNIT> AllCameras)
		{
			// Only activated cameras replace their placeholder; other entries in the list leave
			// their slot unchanged.
			for (int i = 0; i < AllCameras.Count; i++)
			{
				VNP_CAMERA camera = AllCameras[i] as VNP_CAMERA;

				if (camera.is_activated != 0)
				{
					List<VNP_BASE_UNIT> CamAlarms = new List<VNP_BASE_UNIT>();
					List<VNP_BASE_UNIT> ActiveCamAlarms = main.DataManObj.GetAllObjects(SETUP_UI.EntireConstant.Common.UID_TYPE.CAMERA);
					// Links between this camera and alarm inputs are found as CAMERA_ALARM objects
					// whose parent_l_uid is the camera's uid.
					CamAlarms = ActiveCamAlarms.FindAll(item => item.type == (byte)SETUP_UI.EntireConstant.Common.UID_TYPE.CAMERA_ALARM && item.parent_l_uid == camera.uid);

					UI_CAMERA ui_camera = new UI_CAMERA(camera);

					VNP_DEVICE camParentDevice = main.GetObject(camera.parent_p_uid) as VNP_DEVICE;
					ui_camera.ParentDeviceName = camParentDevice.name.ByteArrayToString();

					List<VNP_BASE_UNIT> devAlarms = new List<VNP_BASE_UNIT>();
					devAlarms = main.GetAllAlarmIns(camParentDevice.uid);


					// One child is added per alarm input of the parent device. IsUsed is true when
					// a link exists, and OriginalIsUsed keeps that loaded state so Apply can tell
					// what the user changed.
					for (int j = 0; j < devAlarms.Count; j++)
					{
						VNP_ALARM_IN alarmIn = devAlarms[j] as VNP_ALARM_IN;
						bool IsUsed = false;
						VNP_BASE_UNIT temp = CamAlarms.Find(item => item.parent_p_uid == camera.parent_p_uid && item.uid == alarmIn.uid);
						if (temp != null)
						{
							IsUsed = true;
						}
						UI_ALARM_IN ui_alarmIn = new UI_ALARM_IN(devAlarms[j]);
						ui_alarmIn.IsUsed = IsUsed;
						ui_alarmIn.OriginalIsUsed = IsUsed;
						ui_camera.Children.Add(ui_alarmIn);
					}

					ui_camera.No = camera.activate_index;
					// Needs activate_index from 1 to the slot count. For example, activate_index 3
					// replaces m_obCamera[2].
					m_obCamera[camera.activate_index - 1] = ui_camera;
				}
			}
		}

        void cb_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Opens the drop-down as soon as the editing combo appears, so a single click picks a
            // value.
            cb.IsDropDownOpen = true;

           
        }
        /// <summary>
        /// The chosen position becomes the value itself: index 2 sets Event_duration to 2.
        /// CancelEdit then takes the row out of edit mode.
        /// </summary>
        void cb_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            UI_CAMERA camera = this.dg_CameraDataGrid.SelectedItem as UI_CAMERA;
            switch (cb.Tag as string)
            {
                case "Event_duration":
                    camera.Event_duration = (byte)cb.SelectedIndex;
                    break;
                default:
                    break;
            }
            this.dg_CameraDataGrid.CancelEdit();
        }
      
        void Alarmbox_Checked(object sender, RoutedEventArgs e)
        {
        }

        void Alarmbox_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Clears the combo's selection and the row's SelectAlarmInsNames once the drop-down
        /// closes.
        /// </summary>
        void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                cb.SelectedIndex = -1;
            }
            if (this.dg_CameraDataGrid.SelectedItem is UI_CAMERA)
            {
                UI_CAMERA camera = this.dg_CameraDataGrid.SelectedItem as UI_CAMERA;
                camera.SelectAlarmInsNames = "";
            }
        }

		// Update changed camera object
		public void UpdateCamera(VNP_CAMERA update_camera)
		{
			// Finds the row by uid and keeps the same row object in the collection. For an
			// activated camera, only ParentDeviceName and Children are replaced. A null argument,
			// an unknown uid or a deactivated camera changes nothing.
			if (update_camera == null) return;

			UI_BASE_UNIT targetOBU = m_obCamera.FirstOrDefault(item => item.ObjectData.uid == update_camera.uid);

			if (targetOBU != null)
			{
				UI_CAMERA targetUI_Camera = targetOBU as UI_CAMERA;
				VNP_CAMERA targetCamera = targetUI_Camera.ObjectData as VNP_CAMERA;

				if (update_camera.is_activated != 0)
				{
					List<VNP_BASE_UNIT> CamAlarms = new List<VNP_BASE_UNIT>();
					List<VNP_BASE_UNIT> ActiveCamAlarms = main.DataManObj.GetAllObjects(SETUP_UI.EntireConstant.Common.UID_TYPE.CAMERA);
					CamAlarms = ActiveCamAlarms.FindAll(item => item.type == (byte)SETUP_UI.EntireConstant.Common.UID_TYPE.CAMERA_ALARM && item.parent_l_uid == update_camera.uid);

					UI_CAMERA ui_camera = new UI_CAMERA(update_camera);

					VNP_DEVICE camParentDevice = main.GetObject(update_camera.parent_p_uid) as VNP_DEVICE;
					ui_camera.ParentDeviceName = camParentDevice.name.ByteArrayToString();

					List<VNP_BASE_UNIT> devAlarms = new List<VNP_BASE_UNIT>();
					devAlarms = main.GetAllAlarmIns(camParentDevice.uid);


					for (int j = 0; j < devAlarms.Count; j++)
					{
						VNP_ALARM_IN alarmIn = devAlarms[j] as VNP_ALARM_IN;
						bool IsUsed = false;
						VNP_BASE_UNIT temp = CamAlarms.Find(item => item.parent_p_uid == update_camera.parent_p_uid && item.uid == alarmIn.uid);
						if (temp != null)
						{
							IsUsed = true;
						}
						UI_ALARM_IN ui_alarmIn = new UI_ALARM_IN(devAlarms[j]);
						ui_alarmIn.IsUsed = IsUsed;
						ui_alarmIn.OriginalIsUsed = IsUsed;
						ui_camera.Children.Add(ui_alarmIn);
					}

					targetUI_Camera.ParentDeviceName = ui_camera.ParentDeviceName;
					// The new children carry the stored links, so any unsaved alarm check changes
					// on this row are dropped.
					targetUI_Camera.Children = ui_camera.Children;
				}
			}
		}

		public void Apply()
		{
			if (m_obCamera.Count > 0)
			{
				// active channel만큼만.
				for (int i = 0; i < m_obCamera.Count; i++)
				{
					UI_CAMERA ui_camera = m_obCamera[i] as UI_CAMERA;
					// Skips placeholder rows, which have no camera to send.
					if (ui_camera.ChangedData.uid != 0)
					{
						VNP_CAMERA activated_cam = main.GetCamera(ui_camera.ChangedData.uid);

						// Reads the stored camera again and sends only if it is still activated
						// with a slot index.
						if (activated_cam.is_activated > 0 && activated_cam.activate_index > 0)
						{
							VNP_BASE_UNIT changed_object = ui_camera.ChangedData;
							VNP_CAMERA change_record = changed_object as VNP_CAMERA;

							// A change means a different event_duration or any alarm input whose
							// IsUsed differs from its loaded state.
							bool isDataChanged = false;
							if (activated_cam.event_duration != change_record.event_duration)
							{
								isDataChanged = true;
							}

							for (int j = 0; j < ui_camera.Children.Count; j++)
							{
								UI_ALARM_IN ui_alarmIn = ui_camera.Children[j] as UI_ALARM_IN;
								if (ui_alarmIn.IsUsed != ui_alarmIn.OriginalIsUsed)
								{
									isDataChanged = true;
								}
							}

							if (isDataChanged)
							{
								byte usedCount = 0;

								for (int j = 0; j < ui_camera.Children.Count; j++)
								{
									UI_ALARM_IN ui_alarmIn = ui_camera.Children[j] as UI_ALARM_IN;
									if (ui_alarmIn.IsUsed)
									{
										usedCount++;
									}
								}

								// Counts the checked inputs. For example, 3 of 8 checked gives
								// usable_alarm_in_count 3.
								change_record.usable_alarm_in_count = usedCount;

								// The camera record goes first. One VNP_CAMERA_ALARM follows per
								// checked input, keyed by the input's uid with parent_l_uid set to
								// the camera, which is the shape SetAllCamera and UpdateCamera
								// look up.
								List<VNP_BASE_UNIT> requestList = new List<VNP_BASE_UNIT>();
								requestList.Add(change_record);

								int useCount = 0;
								for (int j = 0; j < ui_camera.Children.Count; j++)
								{
									UI_ALARM_IN ui_alarm = ui_camera.Children[j] as UI_ALARM_IN;
									VNP_ALARM_IN alarmIn = ui_alarm.ObjectData as VNP_ALARM_IN;
									if (ui_alarm.IsUsed)
									{
										VNP_CAMERA_ALARM cameraAlarm = new VNP_CAMERA_ALARM();
										cameraAlarm.depth_p = 2;
										cameraAlarm.name = ui_alarm.ObjectData.name;
										cameraAlarm.parent_l_uid = change_record.uid;
										cameraAlarm.parent_p_uid = alarmIn.parent_p_uid;
										cameraAlarm.uid = alarmIn.uid;
										cameraAlarm.size = (uint)DataMan.Marshal.SizeOf(typeof(VNP_CAMERA_ALARM));
										cameraAlarm.type = (byte)SETUP_UI.EntireConstant.Common.UID_TYPE.CAMERA_ALARM;

										requestList.Add(cameraAlarm);
										useCount++;
									}
								}

								// Sent once per changed camera, as a single MODIFY request holding
								// the camera and all of its alarm links.
								main.DataManObj.RequestChangeObject(SETUP_UI.EntireConstant.Common.UID_TYPE.CAMERA, requestList, (byte)ACTION_TYPE.MODIFY_ACTION_TYPE);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Applies the chosen index as the event duration of every row, placeholders included. It
        /// then resets the combo to -1 so the same value can be picked again; the &gt;= 0 check
        /// ignores the change event that this reset raises.
        /// </summary>
        private void DiscartTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedIndex >= 0)
            {
                foreach (UI_CAMERA ui_camera in this.m_obCamera)
                {
                    ui_camera.Event_duration = Convert.ToByte(cmb.SelectedIndex);
                }
                cmb.SelectedIndex = -1;
            }
        }
	}
}
