/*
 * Shows recording schedules as a three-level tree: one root node, schedule nodes under it, and
 * camera nodes under the schedule they are assigned to. The levels live in an observable
 * collection bound to a multi-select tree view. The root must be added first with SetScheduleRoot,
 * because most later methods read m_obScheuleInfo[0]. A selection change raises
 * SelectScheduleChanged with the schedule data behind the chosen node, and a camera maps to its
 * schedule. Selection changes also set IsEnableDelSchedule. Dropping dragged cameras on a schedule
 * node sets their schedule_uid and sends change requests through MainSystem's DataManObj. The Add,
 * Update and Delete methods patch single nodes instead of rebuilding the tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

using SETUP_UI.RecordingSetup.GaldaNor;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using DataMan;
using SETUP_UI.RecordingSetup.Event_Action;
using WebViewer.Controls;
using SETUP_UI.Common;

namespace SETUP_UI.RecordingSetup.Schedule
{
    public partial class SchedubleTreeView : UserControl, INotifyPropertyChanged
    {
        #region Property
        /// <summary>
        /// Backs IsEnableAddSchedule. It is registered with null metadata, so its default is false
        /// and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty IsEnableAddScheduleProperty =
            DependencyProperty.Register("IsEnableAddSchedule", typeof(bool), typeof(SchedubleTreeView), null);

        /// <summary>
        /// Backs IsEnableDelSchedule. SelectedItemsChanged sets it to true while at least one
        /// schedule node is selected, so anything bound to it follows the selection.
        /// </summary>
        public static readonly DependencyProperty IsEnableDelScheduleProperty =
            DependencyProperty.Register("IsEnableDelSchedule", typeof(bool), typeof(SchedubleTreeView), null);

        public bool IsEnableAddSchedule
        {
            get { return (bool)GetValue(IsEnableAddScheduleProperty); }
            set { SetValue(IsEnableAddScheduleProperty, value); }
        }

        public bool IsEnableDelSchedule
        {
            get { return (bool)GetValue(IsEnableDelScheduleProperty); }
            set { SetValue(IsEnableDelScheduleProperty, value); }
        }
        #endregion //Property

        /// <summary>
        /// Receives the data of the schedule or root that matches the current selection.
        /// SetScheduleRoot also raises it with the root's data.
        /// </summary>
        public delegate void SelectScheduleChangeHandler(VNP_BASE_UNIT schedule_info);
        public event SelectScheduleChangeHandler SelectScheduleChanged;

        #region Field
        /// <summary>
        /// Item source of the tree. Index 0 must hold the root node created by SetScheduleRoot.
        /// SetSchedule, SetCamera, EventCamera, UpdateCameraInfo and AddScheduleInfo index it
        /// directly and throw while it is empty.
        /// </summary>
        ObservableCollection<UI_BASE_UNIT>  m_obScheuleInfo     = new ObservableCollection<UI_BASE_UNIT>();
        /// <summary>
        /// Shared MainSystem instance, used to look up stored objects by uid and to send change
        /// requests through DataManObj.
        /// </summary>
        MainSystem                          main                = MainSystem.Instance();
        #endregion //Field

        public SchedubleTreeView()
        {
            // Must run before the wiring below, because it creates tvScheduleList and
            // tvScheduleListDragDrop from the XAML.
            InitializeComponent();

            // Tree 아이템 소스 연결.
            tvScheduleList.ItemsSource = m_obScheuleInfo;

            // Tree 선택 이벤트 등록.
            tvScheduleList.SelectedItemChanged  += new RoutedPropertyChangedEventHandler<object>(tvScheduleList_SelectedItemChanged);

            // 드래그앤 드랍 이벤트 등록.
            tvScheduleListDragDrop.ItemDragStarting += new EventHandler<ItemDragEventArgs>(tvScheduleListDragDrop_ItemDragStarting);
            // The completed handler is the one that actually reassigns cameras. The starting
            // handler only decides whether a drag may begin.
            tvScheduleListDragDrop.ItemDragCompleted += new EventHandler<ItemDragEventArgs>(tvScheduleListDragDrop_ItemDragCompleted);
            // Lets the delete button state follow multi-select changes that do not raise
            // SelectedItemChanged.
            this.tvScheduleList.SelectedItemsChanged += new MultiSelectTreeView.SelectedItemsChangedHandler(tvScheduleList_SelectedItemsChanged);
        }

        /// <summary>
        ////  Dispose 함수.
        /// </summary>
        public void Dispose()
        {
            // Removing with new delegate instances works because delegates compare equal by target
            // and method. Call Dispose when the control is discarded so the tree stops calling
            // back into it.
            tvScheduleList.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(tvScheduleList_SelectedItemChanged);
            tvScheduleList.SelectedItemsChanged -= new MultiSelectTreeView.SelectedItemsChangedHandler(tvScheduleList_SelectedItemsChanged);
            tvScheduleListDragDrop.ItemDragStarting -= new EventHandler<ItemDragEventArgs>(tvScheduleListDragDrop_ItemDragStarting);
            tvScheduleListDragDrop.ItemDragCompleted -= new EventHandler<ItemDragEventArgs>(tvScheduleListDragDrop_ItemDragCompleted);
        }

        #region selectedItem Info
        /// <summary>
        /// 다중선택후 tree의 선택영역 벗어나서 마우스 누르면 선택된 아이템있는지 확인하고 버튼 업뎃
        /// </summary>
        void tvScheduleList_SelectedItemsChanged(object sender)
        {
            // Recomputes IsEnableDelSchedule from the current selection.
            SelectedItemsChanged();
        }
        #endregion

        #region drag&&drop
        /// <summary>
        /// 드래그앤드랍 시작 이벤트.
        /// </summary>
        void tvScheduleListDragDrop_ItemDragStarting(object sender, ItemDragEventArgs e)
        {
            // Assumes the sender is the drag-drop target and that its content is the multi-select
            // tree.
            TreeViewDragDropTarget treeViewDragDropTarget = sender as TreeViewDragDropTarget;
            MultiSelectTreeView mstreeView = (treeViewDragDropTarget.Content as MultiSelectTreeView);
            // With nothing selected, the handler leaves the drag arguments untouched and does not
            // set IsItemDragandDrop.
            if (mstreeView.SelectedItems.Count == 0)
            {
                return;
            }
            // Only the first selected element decides whether the drag is cancelled or allowed,
            // whatever the other selected items are.
            TreeViewItem treeViewItem = mstreeView.SelectedItems[0] as TreeViewItem;

            // A lone schedule or root node cannot be dragged. When two or more items are selected,
            // this check is skipped.
            if (1 == mstreeView.SelectedItems.Count)
            {// 루트와 녹화 스케줄 선택은 drag 안됨
                if (treeViewItem.Header is UI_SCHEDULE)
                {
                    e.Cancel = true;
                    e.Handled = true;
                }
                else if (treeViewItem.Header is UI_SCHEDULE_ROOT)
                {
                    e.Cancel = true;
                    e.Handled = true;
                }
            }

            // 선택한 Item 이 카메라 목록 일 경우 드래그 가능.
            if (treeViewItem.Header is UI_CAMERA)
            {
                e.Cancel = false;
                e.Handled = false;
            }
            // Set on every path that gets past the empty-selection check, including the cancelled
            // ones.
            tvScheduleList.IsItemDragandDrop = true;
        }

        /// <summary>
        /// 드래그앤드랍 끝난후 여부.
        /// </summary>
        void tvScheduleListDragDrop_ItemDragCompleted(object sender, ItemDragEventArgs e)
        {
            // Hit-tests the tree at the mouse position at drop time to find what lies under the
            // pointer.
            var elements = VisualTreeHelper.FindElementsInHostCoordinates(tvScheduleList.MousePosition, tvScheduleList);
            if (elements != null)
            {
                TreeViewItem item = elements.Where(
                    v => v is TreeViewItem).
                    OfType<TreeViewItem>()
                    .FirstOrDefault();
                // Dropping outside any tree item changes nothing and keeps the selection.
                if (item == null)
                {
                    return;
                }
                else
                {
                    // Only a schedule node is a drop target. Dropping on a camera or the root
                    // leaves the data unchanged but still clears the selection below.
                    UI_SCHEDULE schedule_info = item.Header as UI_SCHEDULE;
                    if (schedule_info != null)
                    {
                        List<VNP_CAMERA> camera_list = new List<VNP_CAMERA>();
                        // Every selected camera moves, not only the one under the pointer.
                        // Selected schedules and the root are ignored. For example, cameras 7 and
                        // 9 dropped on schedule uid 3 both get schedule_uid 3, and two requests
                        // are sent.
                        GetSelectedCamera(ref camera_list);
                        for (int i = 0; i < camera_list.Count; i++)
                        {
                            // Edits the object MainSystem holds for that uid, not the data behind
                            // the tree node. The node moves only when UpdateCameraInfo is later
                            // called with the new data.
                            Object obj  = main.GetObject(camera_list[i].uid);
                            VNP_CAMERA item_data  = obj as VNP_CAMERA;
                            item_data.schedule_uid = schedule_info.ObjectData.uid;
                            main.DataManObj.RequestChangeObject(2, item_data, 25);
                        }
                    }
                    // Clears the whole selection after any drop onto a tree item.
                    tvScheduleList.SetDeSelectedAllItems();
                }
            }
        }
        #endregion // drag&&drop

        /// <summary>
        /// 스케시줄 Treeview Selected Item 변경시 이벤트.
        /// </summary>
        void tvScheduleList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Tree selections are FrameworkElements whose DataContext is the UI unit. Only the
            // first one decides what is reported.
            IList item_list     = tvScheduleList.SelectedItems;
            UI_BASE_UNIT unit   = null;
            if (item_list.Count > 0)
            {
                unit = ((FrameworkElement)item_list[0]).DataContext as UI_BASE_UNIT;
            }
            // A schedule node reports its own data.
            if (unit is UI_SCHEDULE)
            {
                UI_SCHEDULE item = unit as UI_SCHEDULE;
                if (SelectScheduleChanged != null)
                {
                    SelectScheduleChanged(item.ObjectData);
                }
            }
            else if (unit is UI_CAMERA)
            {

                // A camera node reports its schedule. The loop searches the root's children for
                // the uid equal to the camera's schedule_uid, raises the event and returns early.
                // For example, a camera with schedule_uid 4 reports schedule 4, and
                // SelectedItemsChanged is then skipped.
                UI_CAMERA item = unit as UI_CAMERA;
                for (int i = 0; i < m_obScheuleInfo.Count; i++)
                {
                    // Assumes every top-level item is a root and every child of a root is a
                    // schedule.
                    UI_SCHEDULE_ROOT root_schedule = m_obScheuleInfo[i] as UI_SCHEDULE_ROOT;
                    for (int j = 0; j < root_schedule.Children.Count; j++)
                    {
                        UI_SCHEDULE resultItem = root_schedule.Children[j] as UI_SCHEDULE;
                        if (resultItem.ObjectData.uid == ((VNP_CAMERA)item.ObjectData).schedule_uid)
                        {
                            if (SelectScheduleChanged != null)
                            {
                                SelectScheduleChanged(resultItem.ObjectData);
                            }
                            return;
                        }
                    }
                }
            }
            else if (unit is UI_SCHEDULE_ROOT)
            {
                UI_SCHEDULE_ROOT item = unit as UI_SCHEDULE_ROOT;
                if (SelectScheduleChanged != null)
                {
                    SelectScheduleChanged(item.ObjectData);
                }
            }

            // Reached for schedule, root or empty selections, and for a camera whose schedule is
            // not in the tree.
            SelectedItemsChanged();
        }

        #region Apply Metadata
        #region Template
        /// <summary>
        /// 녹화스케줄 표시
        /// </summary>
        /// <param name="scheduleRootinfo"></param>
        public void SetScheduleRoot(VNP_BASE_UNIT scheduleRootinfo)
        {
            // Wraps the given data in a root node.
            UI_SCHEDULE_ROOT schuduleRoot   = new UI_SCHEDULE_ROOT() { ObjectData = scheduleRootinfo };
            // Only the first call adds a root. A second call with other data keeps the existing
            // root in the tree, but still raises SelectScheduleChanged with the new data.
            if (m_obScheuleInfo.Count == 0)
            {
                m_obScheuleInfo.Add(schuduleRoot);
            }
            if (SelectScheduleChanged != null)
            {
                SelectScheduleChanged(schuduleRoot.ObjectData);
            }
        }

        /// <summary>
        /// 스케줄 표시.
        /// </summary>
        /// <param name="scheduleinfo_list">스케줄정보 리스트</param>
        public void SetSchedule(List<VNP_BASE_UNIT> scheduleinfo_list)
        {
            // Rebuilds the schedule level. Clearing also drops every camera node, since cameras
            // hang under schedules, so SetCamera must follow.
            m_obScheuleInfo[0].Children.Clear();
            for (int i = 0; i < scheduleinfo_list.Count; i++)
            {
                UI_SCHEDULE item = new UI_SCHEDULE(scheduleinfo_list[i]);
                m_obScheuleInfo[0].Children.Add(item);
            }
            // Forces item containers to be generated so ExpandAll can open the new nodes.
            this.tvScheduleList.UpdateLayout();
            tvScheduleList.ExpandAll();
        }

        /// <summary>
        /// 카메라 표시.
        /// </summary>
        /// <param name="camera_list">카메라 정보</param>
        public void SetCamera(List<VNP_BASE_UNIT> camera_list)
        {
            // Expects every element to be a VNP_CAMERA. Only cameras with activate_index > 0 and
            // schedule_uid > 0 are shown.
            for (int i = 0; i < camera_list.Count; i++)
            {
                VNP_CAMERA temp_cameraInfo = camera_list[i] as VNP_CAMERA;
                if (temp_cameraInfo.activate_index > 0)
                {
                    if (temp_cameraInfo.schedule_uid > 0)
                    {
                        // The same node is added under every schedule whose uid matches. A camera
                        // whose schedule_uid matches no schedule is not shown.
                        UI_CAMERA item = new UI_CAMERA(temp_cameraInfo);
                        for (int j = 0; j < m_obScheuleInfo[0].Children.Count; j++)
                        {
                            UI_SCHEDULE schedule = m_obScheuleInfo[0].Children[j] as UI_SCHEDULE;
                            if (schedule.ObjectData.uid == temp_cameraInfo.schedule_uid)
                            {
                                schedule.Children.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 이벤트 카메라 표시.
        /// </summary>
        /// <param name="event_camera">이벤트 카메라.</param>
        public void EventCamera(VNP_CAMERA event_camera)
        {
            if (event_camera == null)
            {
                return;
            }
            // A fresh node wrapping the event data replaces the old one. Replacing an item in the
            // observable collection makes the tree regenerate that row.
            UI_CAMERA camerainfo = new UI_CAMERA(event_camera);
            for (int i = 0; i < m_obScheuleInfo[0].Children.Count; i++)
            {
                // Schedule 
                UI_SCHEDULE schedule    = m_obScheuleInfo[0].Children[i] as UI_SCHEDULE;
                for (int j = 0; j < schedule.Children.Count; j++)
                {   // Found Camera.
                    // Matched by uid. If the camera is under no schedule, nothing changes.
                    if (schedule.Children[j].ObjectData.uid == event_camera.uid)
                    {
                        // The selection check runs before the swap, while the old node is still
                        // among the selected items. A selected camera is then re-selected through
                        // its new container so the selection survives.
                        if (IsScheduleTreeSelectedItem(camerainfo) == true)
                        {
                            schedule.Children[j] = camerainfo;
                            tvScheduleList.SetSelectItem(tvScheduleList.ContainerFromItem(camerainfo));
                        }
                        else
                        {
                            schedule.Children[j] = camerainfo;
                            // Both branches assume the container of the new node exists right
                            // after the replacement.
                            tvScheduleList.ContainerFromItem(camerainfo).Foreground = new SolidColorBrush(Colors.Black);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Tree 선택 된 Item 인지확인
        /// </summary>
        /// <param name="camerainfo">체크하기 위한 카메라</param>
        /// <returns>true : 선택된 Item, false : </returns>
        private bool IsScheduleTreeSelectedItem(UI_CAMERA camerainfo)
        {
            // Compares by uid rather than by reference, because callers pass a freshly built
            // UI_CAMERA.
            IList item_list = tvScheduleList.SelectedItems;
            for (int i = 0; i < item_list.Count; i++)
            {
                object obj  = ((FrameworkElement)item_list[i]).DataContext;
                if (obj is UI_CAMERA)
                {
                    var temp    = ((FrameworkElement)item_list[i]).DataContext as UI_CAMERA;
                    if (temp.ObjectData.uid == camerainfo.ObjectData.uid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 카메라 정보를 갱신한다.
        /// </summary>
        /// <param name="update_camera">카메라 인포</param>
        public void UpdateCameraInfo(VNP_CAMERA update_camera)
        {
            if (update_camera == null)
            {
                return;
            }
            // Visits every schedule. Where the camera is found, the node is replaced if its
            // schedule_uid is unchanged and removed if it changed. Where the camera is absent and
            // the schedule uid matches, it is added. For example, camera 7 moving from schedule 3
            // to schedule 5 is removed under 3 and added under 5.
            UI_CAMERA camerainfo     = new UI_CAMERA(update_camera);
            for (int i = 0; i < m_obScheuleInfo[0].Children.Count; i++)
            {
                UI_SCHEDULE schedule    = m_obScheuleInfo[0].Children[i] as UI_SCHEDULE;
                VNP_SCHEDULE scheduleinfo   = schedule.ObjectData as VNP_SCHEDULE;
                ObservableCollection<UI_BASE_UNIT> runCamera = schedule.Children;
                // Takes the first node under this schedule with the camera's uid.
                UI_BASE_UNIT item_father    = runCamera.FirstOrDefault(item => item.ObjectData.uid == update_camera.uid);
                if (item_father != null)
                {   // 스케줄이 이미 있을 경우.
                    UI_CAMERA item      = item_father as UI_CAMERA;
                    VNP_CAMERA temp_cam = item.ObjectData as VNP_CAMERA;
                    if (item != null)
                    {
                        // Compares the schedule_uid stored in the old node with the incoming one.
                        if (temp_cam.schedule_uid == update_camera.schedule_uid)
                        {
                            schedule.Children[schedule.Children.IndexOf(item)] = camerainfo;
                        }
                        else
                        {
                            schedule.Children.Remove(item);
                        }
                    }
                }
                else if (scheduleinfo.uid == update_camera.schedule_uid)
                {   // 스케줄 uid 참조하는 항목 추가.
                    schedule.Children.Add(camerainfo);
                    // Expands the schedule so the newly added camera is visible. This relies on
                    // both containers being available right after Add.
                    tvScheduleList.ContainerFromItem(schedule).IsExpanded = true;
                    tvScheduleList.ContainerFromItem(camerainfo).Foreground = new SolidColorBrush(Colors.Black);
                }
            }
        }

        /// <summary>
        /// 스케줄 정보 추가.
        /// </summary>
        /// <param name="scheduleinfo">스케줄 정보.</param>
        public void AddScheduleInfo(VNP_BASE_UNIT scheduleinfo)
        {
            // Null input is ignored.
            if (scheduleinfo == null)
            {
                return;
            }

            UI_SCHEDULE schedule = new UI_SCHEDULE(scheduleinfo);
            // The new schedule is appended after the existing ones and starts with no camera
            // children.
            m_obScheuleInfo[0].Children.Add(schedule);
            tvScheduleList.ContainerFromItem(schedule).IsExpanded = true;
            tvScheduleList.ContainerFromItem(schedule).Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// 스케줄 정보 갱신.
        /// </summary>
        /// <param name="scheduleinfo">스케줄 정보.</param>
        public void UpdateScheduleInfo(VNP_BASE_UNIT scheduleinfo)
        {
            // Null input is ignored. Each root is visited.
            if (scheduleinfo == null)
            {
                return;
            }
            for (int i = 0; i < m_obScheuleInfo.Count; i++)
            {
                UI_SCHEDULE_ROOT root_schedule  = m_obScheuleInfo[i] as UI_SCHEDULE_ROOT;
                UI_SCHEDULE new_schedule        = new UI_SCHEDULE(scheduleinfo);
                ObservableCollection<UI_BASE_UNIT> runSchedule = root_schedule.Children;
                // Looks for an existing schedule node with the same uid.
                UI_BASE_UNIT item_father        = runSchedule.FirstOrDefault(item => item.ObjectData.uid == scheduleinfo.uid);
                if (item_father != null)
                {   // 스케줄 UI 가 이미 있을 경우.
                    UI_SCHEDULE item      = item_father as UI_SCHEDULE;
                    VNP_SCHEDULE temp_sch = item.ObjectData as VNP_SCHEDULE;
                    if (item != null)
                    {
                        if (temp_sch.uid == scheduleinfo.uid)
                        {
                            item                = new_schedule;
                            for (int j = 0; j < root_schedule.Children.Count; j++)
                            {
                                // Updates every matching child in place through ChagneData, so its
                                // camera children stay attached. For example, updating uid 5 keeps
                                // schedule 5's cameras.
                                if (root_schedule.Children[j].ObjectData.uid == scheduleinfo.uid)
                                {
                                    ((UI_SCHEDULE)root_schedule.Children[j]).ChagneData(scheduleinfo);
                                }
                            }
                        }
                        else
                        {
                            root_schedule.Children.Remove(item);
                        }
                    }
                }
                else
                {   // 스케줄 UI 추가.
                    // An unknown uid, such as 8, is appended as a new empty schedule node.
                    root_schedule.Children.Add(new_schedule);
                }
            }
        }


        /// <summary>
        /// 스케줄 정보 삭제.
        /// </summary>
        /// <param name="scheduleinfo">스케줄 정보.</param>
        public void DeleteScheduleInfo(VNP_BASE_UNIT scheduleinfo)
        {
            // Null input is ignored. Under each root, the first schedule with that uid is removed
            // together with its camera nodes.
            if (scheduleinfo == null)
            {
                return;
            }
            for (int i = 0; i < m_obScheuleInfo.Count; i++)
            {
                UI_SCHEDULE_ROOT root_schedule  = m_obScheuleInfo[i] as UI_SCHEDULE_ROOT;
                ObservableCollection<UI_BASE_UNIT> runSchedule = root_schedule.Children;
                UI_BASE_UNIT item_father        = runSchedule.FirstOrDefault(item => item.ObjectData.uid == scheduleinfo.uid);
                if (item_father != null)
                {
                    root_schedule.Children.Remove(item_father);
                }
            }

            // The deleted schedule may have been selected, so the delete button state is
            // recomputed.
            SelectedItemsChanged();
        }
        #endregion Template
        #region non template
        /// <summary>
        /// Appends to the caller's list without clearing it, so entries already in the list stay.
        /// </summary>
        public void GetSelectedSchedule(ref List<VNP_BASE_UNIT> selectedSchedule)
        {
            IList item_list = tvScheduleList.SelectedItems;
            for (int i = 0; i < item_list.Count; i++)
            {
                object obj = ((FrameworkElement)item_list[i]).DataContext;
                if (obj is UI_SCHEDULE)
                {
                    var temp = ((FrameworkElement)item_list[i]).DataContext as UI_SCHEDULE;
                    selectedSchedule.Add(temp.ObjectData);
                }
            }
        }
        /// <summary>
        /// Same walk as GetSelectedSchedule, but collects the camera data of selected camera nodes.
        /// </summary>
        public void GetSelectedCamera(ref List<VNP_CAMERA> selectedCamera)
        {
            IList item_list = tvScheduleList.SelectedItems;
            for (int i = 0; i < item_list.Count; i++)
            {
                object obj = ((FrameworkElement)item_list[i]).DataContext;
                if (obj is UI_CAMERA)
                {
                    var temp = ((FrameworkElement)item_list[i]).DataContext as UI_CAMERA;
                    selectedCamera.Add(temp.ObjectData as VNP_CAMERA);
                }
            }
        }
        #endregion // non template
        /// <summary>
        /// 트리아이템 선택여부에따른 버튼 활성화
        /// </summary>
        private void SelectedItemsChanged()
        {
            // Only schedule nodes count, so a selection of cameras or the root alone disables
            // delete.
            List<VNP_BASE_UNIT> item_list = new List<VNP_BASE_UNIT>();
            GetSelectedSchedule(ref item_list);
            if (item_list.Count > 0)
            {
                IsEnableDelSchedule = true;
            }
            else
            {
                IsEnableDelSchedule = false;
            }
        }
        #endregion

        #region drag

        private void SP_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Part of INotifyPropertyChanged. RaisePropertyChanged raises it when anything is
        /// subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

}
