/*
 * Holds the tree shown in netTvCameraList, which is one NVR root wrapped as UI_NVR whose Children
 * are UI_CAMERA rows for cameras that are active (activate_index above zero) and not tied to a
 * schedule (schedule_uid of zero). SetNVRData must run first to place the root at index 0, and
 * SetCameraInfo then fills its children from a full list. EventCamera and UpdateCameraInfo later
 * patch single cameras by uid, and GetSelectedCamera reports the highlighted camera. Because the
 * collection is bound as ItemsSource, each add, replace or remove shows in the tree without a
 * manual refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using DataMan.Structs;
using SETUP_UI.RecordingSetup.GaldaNor;

namespace SETUP_UI.RecordingSetup.Schedule
{
    public partial class GaldanorTreeView
    {
        /// <summary>
        /// Treeview에 보여줄 NVR 정보
        /// </summary>
        private ObservableCollection<UI_BASE_UNIT> m_obNVRInfo = new ObservableCollection<UI_BASE_UNIT>();

        public GaldanorTreeView()
        {
            InitializeComponent();

            // The binding is set once here, and SetNVRData only adds when the collection is empty
            // and otherwise overwrites item 0, so it holds at most one root.
            netTvCameraList.ItemsSource = m_obNVRInfo;
        }

        /// <summary>
        /// UI 초기화시 NVR 정보를 화면에 보여준다.
        /// </summary>
        public void SetNVRData(DataMan.Structs.VNP_NVR data)
        {
            // An existing root is replaced rather than appended, keeping index 0 as the single NVR
            // entry.
            if(m_obNVRInfo.Count > 0)
            {
                UI_NVR info = new UI_NVR()
                {
                    ObjectData = data,
                };

                m_obNVRInfo[0] = info as UI_BASE_UNIT;
            }
            else
            {
                UI_NVR info = new UI_NVR()
                {
                    ObjectData = data,
                };

                m_obNVRInfo.Add(info as UI_BASE_UNIT);
            }
        }

        /// <summary>
        /// UI 초기화시 NVR 정보를 Set해준 경우 Camera 정보도 보여준다.
        /// </summary>
        public void SetCameraInfo(List<VNP_BASE_UNIT> camera_list)
        {
            // Indexes the root directly, so SetNVRData must have been called before this. The old
            // children are cleared so that repeated calls rebuild the list instead of doubling it.
            m_obNVRInfo[0].Children.Clear();

            for (int i = 0; i < camera_list.Count; i++)
            {
                // 활성화된 카메라만 Children에 추가해준다.
                VNP_CAMERA camera = camera_list[i] as VNP_CAMERA;
                // For example, activate_index 2 with schedule_uid 0 is listed, while the same
                // camera with schedule_uid 5, or with activate_index 0, is left out.
                if (camera.activate_index > 0 && camera.schedule_uid == 0)
                {
                    UI_CAMERA uiCamera = new UI_CAMERA(camera_list[i]);

                    m_obNVRInfo[0].Children.Add(uiCamera);
                }
               
            }
        }

        public void EventCamera(VNP_CAMERA event_camera)
        {
            if (event_camera == null)
            {
                return;
            }

            for (int i = 0; i < m_obNVRInfo.Count; i++)
            {
                UI_NVR nvr = m_obNVRInfo[i] as UI_NVR;

                // A fresh UI_CAMERA is built for each root, so no row object is shared between
                // roots.
                UI_CAMERA uiCamera = new UI_CAMERA(event_camera as VNP_CAMERA);

                // M_Children에 해당 Camera의 UID가 있는지 관단
                ObservableCollection<UI_BASE_UNIT> children = nvr.Children;
                UI_BASE_UNIT baseUnit = children.FirstOrDefault(item => item.ObjectData.uid == (event_camera as VNP_BASE_UNIT).uid);

                // 있다면 해당 index의 정보 변경
                if (baseUnit != null)
                {
                    // Every child with the matching uid is replaced with no activation check, so a
                    // camera already listed stays listed even if it is now inactive or scheduled,
                    // whereas UpdateCameraInfo removes it in that case.
                    for (int j = 0; j < nvr.Children.Count; j++)
                    {
                        if (nvr.Children[j].ObjectData.uid == (event_camera as VNP_BASE_UNIT).uid)
                        {
                            nvr.Children[j] = uiCamera as UI_BASE_UNIT;
                        }
                    }
                }
                // 없다면 M_Children에 해당 Camera의 UI를 Add
                else
                {
                    // A camera not yet listed is added only under the same rule that SetCameraInfo
                    // uses.
                    if (event_camera.activate_index > 0 && event_camera.schedule_uid == 0)
                    {
                        nvr.Children.Add(uiCamera as UI_BASE_UNIT);
                    }
                }
            }
        }

        public void UpdateCameraInfo(VNP_CAMERA update_camera)
        {
            if (update_camera == null)
            {
                return;
            }

            for (int i = 0; i < m_obNVRInfo.Count; i++)
            {
                UI_NVR nvr = m_obNVRInfo[i] as UI_NVR;

                UI_CAMERA uiCamera = new UI_CAMERA(update_camera as VNP_CAMERA);

                ObservableCollection<UI_BASE_UNIT> children = nvr.Children;
                UI_BASE_UNIT baseUnit = children.FirstOrDefault(item => item.ObjectData.uid == update_camera.uid);

                // 있다면 해당 index의 정보 변경
                if (baseUnit != null)
                {
                    // A match that is not a UI_CAMERA is left untouched.
                    UI_CAMERA uiExistCamera = baseUnit as UI_CAMERA;

                    if (uiExistCamera != null)
                    {
                        // Camera가 활성화가 되어있으면, Check Box 상태 그대로 유지한채 Child UI만 변경
                        if (update_camera.activate_index > 0 && update_camera.schedule_uid == 0)
                        {
                            // Writing through the index setter keeps each row in its place in the
                            // tree instead of moving it to the end.
                            for (int j = 0; j < nvr.Children.Count; j++)
                            {
                                if (nvr.Children[j].ObjectData.uid == update_camera.uid)
                                {
                                    nvr.Children[j] = uiCamera as UI_BASE_UNIT;
                                }
                            }
                        }
                        // Camera의 활성화가 끊어졌으면, CC TV의 Child에서 해당 Camera의 UI를 제거
                        else
                        {
                            // Only the first row with this uid, the one found by FirstOrDefault
                            // above, is removed.
                            nvr.Children.Remove(uiExistCamera as UI_BASE_UNIT);
                        }
                    }
                }
                // 없다면 M_Children에 해당 Camera의 UI를 Add
                else
                {
                    if (update_camera.activate_index > 0 && update_camera.schedule_uid == 0)
                    {
                        nvr.Children.Add(uiCamera as UI_BASE_UNIT);
                    }
                }
            }
        }

        /// <summary>
        /// Appends at most one camera to the caller's list and nothing when the highlighted node is
        /// the NVR root or nothing is selected. Entries already in the list are kept.
        /// </summary>
        public void GetSelectedCamera(ref List<VNP_CAMERA> selectedCamera)
        {
            // 선택된 아이템
            if (netTvCameraList.SelectedItem is UI_CAMERA)
            {
                UI_CAMERA ui = (UI_CAMERA)netTvCameraList.SelectedItem;
                selectedCamera.Add(ui.ObjectData as VNP_CAMERA);
            }


        }
    }
}
