/*
 * Page that assigns cameras to recording schedules, using a camera tree (uclNIWTreeView), a
 * schedule tree (uclSCHDTreeView) and a detail panel (uclSCHDInfo). OpenPage subscribes to
 * MainSystem.UIEvent and loads the NVR, cameras and schedules into the trees; ClosePage
 * unsubscribes. The button handlers read the tree selections and send change or delete requests
 * through main.DataManObj without touching the trees. The trees and the panel are refreshed only
 * in main_UIEvent, when change results arrive.
 */
#region
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using CommonClassLibrary.CommonWindow;

using DataMan;
using DataMan.Enumerations;
using DataMan.Structs;

using LangLib_SL;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;

using WebViewer.Utility;

#endregion

namespace SETUP_UI.RecordingSetup.Schedule
{
	public partial class SchedulePage : Page, ISubPage
	{
		/// <summary>
		/// Fetched once at construction and used for lookups, requests and the UIEvent
		/// subscription.
		/// </summary>
		MainSystem main = MainSystem.Instance();
		/// <summary>
		/// One dialog lives as long as the page: each Add click reshows it and SetLanguage
		/// retranslates it.
		/// </summary>
		AddRecordingSchedule _addRecSchedule = new AddRecordingSchedule();
		/// <summary>
		/// Wires only the buttons and the schedule-tree selection; the UIEvent subscription is left
		/// to OpenPage, so the page handles events only while it is open.
		/// </summary>
		public SchedulePage()
		{
			InitializeComponent();
			btnAssignment.Click += new RoutedEventHandler(btnAssignment_Click);
			btnLift.Click += new RoutedEventHandler(btnLift_Click);
			btnScheduleAdd.Click += new RoutedEventHandler(btnScheduleAdd_Click);
			btnScheduleDelete.Click += new RoutedEventHandler(btnScheduleDelete_Click);

			uclSCHDTreeView.SelectScheduleChanged += new SchedubleTreeView.SelectScheduleChangeHandler(uclSCHDTreeView_SelectScheduleChanged);

			SetLanguage();
		}

		/// <summary>
		/// Looks up translated strings by their English keys, then passes the call on to the info
		/// panel and the add dialog so both follow the same language.
		/// </summary>
		public void SetLanguage()
		{
			btnScheduleAdd.Content = MultilingualOperation.GetTransText("Add");
			btnScheduleDelete.Content = MultilingualOperation.GetTransText("Delete");
			tbScheduleInfomation.Text = MultilingualOperation.GetTransText("Schedule Information");
			uclSCHDInfo.SetLanguage();

			_addRecSchedule.SetLanguage();
		}

		private void main_UIEvent(object sender, SETUP_UI.Common.UIEventArgs e)
		{
			switch (e.Description)
			{
				case UI_RESPONSE.CreateObject_Failed:
				case UI_RESPONSE.ChangeObject_Failed:
				case UI_RESPONSE.DeleteObject_Failed:
				case UI_RESPONSE.ChangeObject_DuplicateNamesNotAllowed:
					// All four failure results open the same error window with the response code
					// and sub-description.
					WindowManager.ShowErrWindow(e.ResponseCode, e.SubDescription, ButtonType.OK, null);
					break;

				// These two results leave the UI unchanged; descriptions with no case at all fall
				// out of the switch the same way.
				case UI_RESPONSE.ChangeObject_OK:
				case UI_RESPONSE.CameraChange_Fail:
					break;

				case UI_RESPONSE.CameraChange_Event:
					{
						uint uid = (uint)e.Data;
						byte status = (byte)e.Cmd;

						// e.Data is taken as the camera's uid; both trees get the camera's current
						// data before the event is marked on them.
						VNP_CAMERA vnpCamera = main.GetObject(uid) as VNP_CAMERA;

						this.uclNIWTreeView.UpdateCameraInfo(vnpCamera);
						uclSCHDTreeView.UpdateCameraInfo(vnpCamera);

						uclNIWTreeView.EventCamera(vnpCamera);
						uclSCHDTreeView.EventCamera(vnpCamera);

						break;
					}

				case UI_RESPONSE.CameraChange_OK:
					{
						uint uid = (uint)e.Data;
						byte status = (byte)e.Cmd;

						// Only ST_CHNG_EVENT refreshes the trees; any other status on a camera
						// change is ignored.
						switch ((VNPE_EVENT_TYPE)status)
						{
							case VNPE_EVENT_TYPE.ST_CHNG_EVENT:
								{
									VNP_CAMERA vnpCamera = main.GetObject(uid) as VNP_CAMERA;

									uclNIWTreeView.UpdateCameraInfo(vnpCamera);
									uclSCHDTreeView.UpdateCameraInfo(vnpCamera);
								}
								break;
						}
						break;
					}

				case UI_RESPONSE.ScheduleChange_OK:
					{
						uint uid = (uint)e.Data;
						byte status = (byte)e.Cmd;

						switch ((VNPE_EVENT_TYPE)status)
						{
							case VNPE_EVENT_TYPE.ST_CHNG_EVENT:
								{
									VNP_BASE_UNIT vnpBase = main.GetObject(uid);
									// A uid that no longer resolves is skipped without any
									// message.
									if (vnpBase != null)
									{
										uclSCHDTreeView.UpdateScheduleInfo(vnpBase);
										uclSCHDInfo.UpdateScheduleInfo(vnpBase);
									}
								}

								break;

							// An added schedule goes into the tree only; the info panel shows it
							// once it is selected there.
							case VNPE_EVENT_TYPE.ST_ADD_EVENT:
								{
									VNP_BASE_UNIT vnpBase = main.GetObject(uid);
									if (vnpBase != null)
									{
										uclSCHDTreeView.AddScheduleInfo(vnpBase);
									}
								}
								break;

							case VNPE_EVENT_TYPE.ST_DELETE_EVENT:
								{
									// The delete path does no lookup: it builds a bare
									// VNP_BASE_UNIT carrying only the uid and gives that to the
									// tree and the info panel.
									VNP_BASE_UNIT vnpBase = new VNP_BASE_UNIT() { uid = uid };
									uclSCHDTreeView.DeleteScheduleInfo(vnpBase);
									uclSCHDInfo.DeleteScheduleInfo(vnpBase);
								}
								break;
						}
						break;
					}
			}
		}

		/// <summary>
		/// The info panel always gets the selection first. A schedule-camera node returns early, so
		/// the buttons and editors keep whatever enabled state the previous selection left.
		/// </summary>
		void uclSCHDTreeView_SelectScheduleChanged(VNP_BASE_UNIT schedule_info)
		{
			uclSCHDInfo.SelectSchedule(schedule_info);

			if (schedule_info.type == (uint)VNPE_OBJECT.OBJ_SCHEDULE_CAMERA) return;

			// A set OBJ_PROTECTED bit locks deletion and every editing control in the panel; the
			// else branch unlocks all of them, so moving from a protected schedule to a normal one
			// re-enables them.
			if ((schedule_info.status & (uint)VNPE_OBJECT_STATUS.OBJ_PROTECTED) != 0)
			{
				btnScheduleDelete.IsEnabled = false;
				uclSCHDInfo.btnApply.IsEnabled = false;
				uclSCHDInfo.tbxName.IsEnabled = false;
				uclSCHDInfo.tbxDescription.IsEnabled = false;
				uclSCHDInfo.btnClear.IsEnabled = false;
				uclSCHDInfo.btnHoliday.IsEnabled = false;

				uclSCHDInfo.scheduleCtrl.IsEnabled = false;
				uclSCHDInfo.scheduleCtrl.IsAuthoritySchedule = false;
			}
			else
			{
				btnScheduleDelete.IsEnabled = true;
				uclSCHDInfo.btnApply.IsEnabled = true;
				uclSCHDInfo.tbxName.IsEnabled = true;
				uclSCHDInfo.tbxDescription.IsEnabled = true;
				uclSCHDInfo.btnClear.IsEnabled = true;
				uclSCHDInfo.btnHoliday.IsEnabled = true;

				uclSCHDInfo.scheduleCtrl.IsEnabled = true;
				uclSCHDInfo.scheduleCtrl.IsAuthoritySchedule = true;
			}
		}

		// 스케쥴 정보 릴리즈
		void btnLift_Click(object sender, RoutedEventArgs e)
		{
			// Cameras come from the schedule tree's selection, not from the camera tree used for
			// assignment.
			List<VNP_CAMERA> selectedCameraList = new List<VNP_CAMERA>();
			uclSCHDTreeView.GetSelectedCamera(ref selectedCameraList);
			if (selectedCameraList.Count > 0)
			{
				for (int i = 0; i < selectedCameraList.Count; i++)
				{
					// Each camera is re-fetched by uid, its schedule_uid set to 0 and sent with
					// the same arguments, 2 and 25, as in btnAssignment_Click, one request per
					// camera.
					VNP_CAMERA vnpCamera = main.GetObject(selectedCameraList[i].uid) as VNP_CAMERA;
					vnpCamera.schedule_uid = 0;
					main.DataManObj.RequestChangeObject(2, vnpCamera, (byte)25);
				}
			}
			else
			{
				WindowManager.ShowWindow(ButtonType.OK, WindowType.Alert, "Select a camera that you want to release from the schedule.");
			}
		}

		// 스케쥴 정보 할당
		void btnAssignment_Click(object sender, RoutedEventArgs e)
		{
			// Cameras come from the camera tree and schedules from the schedule tree; the camera
			// check runs first, then the schedule check, each with its own alert.
			List<VNP_CAMERA> selectedCameraList = new List<VNP_CAMERA>();
			List<VNP_BASE_UNIT> selectedScheduleList = new List<VNP_BASE_UNIT>();

			uclNIWTreeView.GetSelectedCamera(ref selectedCameraList);
			uclSCHDTreeView.GetSelectedSchedule(ref selectedScheduleList);

			if (selectedCameraList.Count > 0)
			{
				if (selectedScheduleList.Count > 0)
				{
					// Records whether any camera was skipped, so a single alert covers them all
					// after the loop.
					bool bStatus = true;

					for (int i = 0; i < selectedCameraList.Count; i++)
					{
						// Only cameras whose disk is above 0 are assigned, and only the first
						// selected schedule's uid is used. Example: with three cameras selected,
						// one of them with disk 0, and two schedules selected, two requests go out
						// with the first schedule's uid, followed by one alert.
						if (selectedCameraList[i].disk > 0)
						{
							VNP_CAMERA vnpCamera = main.GetObject(selectedCameraList[i].uid) as VNP_CAMERA;
							vnpCamera.schedule_uid = selectedScheduleList[0].uid;
							main.DataManObj.RequestChangeObject(2, vnpCamera, (byte)25);
						}
						else bStatus = false;
					}

					if (!bStatus)
					{
						CommonWindow popup = new CommonWindow()
						{
							WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
							WindowContents = MultilingualOperation.GetTransText("A camera that is not assigned to a disk can not be added to the schedule."),
							WindowButtonType = ButtonType.OK,
							WindowType = WindowType.Alert
						};
						popup.Show();
					}
				}
				else
				{
					CommonWindow popup = new CommonWindow()
					{
						WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
						WindowContents = MultilingualOperation.GetTransText("Select a schedule with which you want to register the camera."),
						WindowButtonType = ButtonType.OK,
						WindowType = WindowType.Alert
					};
					popup.Show();
				}
			}
			else
			{
				CommonWindow popup = new CommonWindow()
				{
					WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
					WindowContents = MultilingualOperation.GetTransText("Select a camera that you want to register with the schedule."),
					WindowButtonType = ButtonType.OK,
					WindowType = WindowType.Alert
				};
				popup.Show();
			}
		}

		// 스케쥴 정보 추가
		void btnScheduleAdd_Click(object sender, RoutedEventArgs e)
		{
			// Reshows the dialog created with the page instead of building a new one.
			_addRecSchedule.ShowEx();
		}

		// 스케쥴 정보 삭제
		void btnScheduleDelete_Click(object sender, RoutedEventArgs e)
		{
			// With nothing selected the click does nothing and shows no alert.
			List<VNP_BASE_UNIT> selectedScheduleList = new List<VNP_BASE_UNIT>();

			uclSCHDTreeView.GetSelectedSchedule(ref selectedScheduleList);

			if (selectedScheduleList.Count > 0)
			{
				for (int i = 0; i < selectedScheduleList.Count; i++)
				{
					VNP_BASE_UNIT union = main.GetObject(selectedScheduleList[i].uid);
					// The direct cast throws InvalidCastException if the looked-up object is of
					// another type; one delete request goes out per selected schedule, with
					// arguments 2 and 12.
					main.DataManObj.RequestDeleteObject(2, (VNP_SCHEDULE)union, (byte)12);
				}
			}
		}

		/// <summary>
		/// Subscribes before loading data; a second OpenPage without ClosePage adds the handler
		/// again, and every event is then handled twice. The cameras are sorted once by index and
		/// the same list goes to both trees.
		/// </summary>
		public void OpenPage()
		{
			main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);

			VNP_NVR vnpNVR = main.NVR;
			List<VNP_BASE_UNIT> listCameras = main.GetAllCameras();
			listCameras.Sort(Utility.CompareVNPCAMERAByIndex);

			VNP_BASE_UNIT schdRoot = main.ScheduleRoot;
			List<VNP_BASE_UNIT> listSchedules = main.DataManObj.GetAllSchedules(2);

			this.uclNIWTreeView.SetNVRData(vnpNVR);
			this.uclNIWTreeView.SetCameraInfo(listCameras);

			uclSCHDTreeView.SetScheduleRoot(schdRoot);
			uclSCHDTreeView.SetSchedule(listSchedules);
			uclSCHDTreeView.SetCamera(listCameras);
		}

		public void ClosePage()
		{
			// Removal works with a new delegate because delegates with the same target and method
			// compare equal; the panel's holiday popup is closed along with the page.
			main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
			uclSCHDInfo._PopupHoliday.Close();
		}
	}
}
