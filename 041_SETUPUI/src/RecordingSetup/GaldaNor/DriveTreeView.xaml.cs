/*
 * Shows each active disk as a tree root with the cameras assigned to it as children, held in
 * m_obDiskInfo, which also backs the "SortSource" collection view. Disk roots come from
 * SetDiskInfo, AddDiskInfo, UpdateDiskInfo and DeleteDiskInfo. SetCameraInfo and UpdateCameraInfo
 * test each camera's disk bit mask against each root's drive index, so one camera may appear under
 * several disks. Cameras attach only to roots already present, so disks must be loaded first.
 * Dropping selected cameras on a disk rewrites each camera's mask and sends a change request
 * through main.DataManObj without editing m_obDiskInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

using WebViewer.Controls;

using DataMan;
using DataMan.Enumerations;
using DataMan.Structs;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.PlayBack;

using LangLib_SL;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class DriveTreeView : UserControl
    {
        /// <summary>
        /// Shared singleton used to map disk names to drive indexes, look up camera objects and
        /// send change requests.
        /// </summary>
        private MainSystem main = MainSystem.Instance();
        /// <summary>
        /// Tree roots; each UI_DISK_INFO's Children hold the UI_CAMERA nodes for that disk. Methods
        /// below rewrite it in place instead of replacing it, because the collection view resource
        /// points at this instance.
        /// </summary>
        private ObservableCollection<UI_BASE_UNIT> m_obDiskInfo = new ObservableCollection<UI_BASE_UNIT>();
        /// <summary>
        /// Drive index of the parent disk of the first selected camera, recorded when a drag
        /// starts.
        /// </summary>
        private VNPE_DRIVE_INDEX dragitem_index;

        public DriveTreeView()
        {
            // Must run first, since the resource lookup and the drag target and tree fields used
            // below come from the loaded XAML.
            InitializeComponent();

            (this.Resources["SortSource"] as CollectionViewSource).Source = m_obDiskInfo;

            // These handlers stay attached until Dispose removes them.
            treeDriveListDragDrop.ItemDragStarting += treeDriveListDragDrop_ItemDragStarting;
            treeDriveListDragDrop.ItemDragCompleted += treeDriveListDragDrop_ItemDragCompleted;
        }

        /// <summary>
        /// Undoes the two subscriptions made in the constructor; nothing in this class calls it.
        /// </summary>
        public void Dispose()
        {
            treeDriveListDragDrop.ItemDragStarting -= treeDriveListDragDrop_ItemDragStarting;
            treeDriveListDragDrop.ItemDragCompleted -= treeDriveListDragDrop_ItemDragCompleted;
        }

        #region DragDrop
        /// <summary>
        /// Allows a drag when the first selected item is a camera and cancels it when a lone disk
        /// is selected. A disk listed first among several selected items matches neither branch, so
        /// that drag is neither cancelled nor given a source drive.
        /// </summary>
        private void treeDriveListDragDrop_ItemDragStarting(object sender, ItemDragEventArgs e)
        {
            TreeViewDragDropTarget target = sender as TreeViewDragDropTarget;
            MultiSelectTreeView treeItem = target.Content as MultiSelectTreeView;

            // With nothing selected it returns before IsItemDragandDrop is set.
            if (treeItem.SelectedItems.Count == 0)
                return;

            // Selected entries are treated as TreeViewItem rows whose Header carries the data
            // node.
            TreeViewItem selectTreeViewItem = treeItem.SelectedItems[0] as TreeViewItem;

            if (treeItem.SelectedItems.Count == 1 && selectTreeViewItem.Header is UI_DISK_INFO)
            {
                e.Cancel = true;
                e.Handled = true;
            }
            else if (selectTreeViewItem.Header is UI_CAMERA)
            {
                e.Cancel = false;
                e.Handled = false;

                TreeViewItem parent = TreeViewExtensions.GetParentTreeViewItem(selectTreeViewItem);
                // The first character of the parent disk's name is mapped to that disk's drive
                // index.
                dragitem_index = main.GetVNPE_DRIVE_INDEXbyDiskName((char)(((UI_DISK_INFO)parent.Header).ObjectData as VNP_DISK_INFO).disk_name[0]);
            }

            // Set even when the drag was cancelled above.
            treeDriveList.IsItemDragandDrop = true;
        }

        /// <summary>
        /// Hit-tests at the mouse position for the row under the pointer, and only a disk row
        /// accepts the drop; a camera row changes nothing. When no row is hit at all, the early
        /// return also skips the deselection at the end.
        /// </summary>
        private void treeDriveListDragDrop_ItemDragCompleted(object sender, ItemDragEventArgs e)
        {
            IEnumerable<UIElement> uiElements = VisualTreeHelper.FindElementsInHostCoordinates(treeDriveList.MousePosition, treeDriveList);

            if (uiElements != null)
            {
                TreeViewItem item = uiElements.Where(v => v is TreeViewItem).OfType<TreeViewItem>().FirstOrDefault();

                if (item == null)
                    return;

                UI_DISK_INFO curentRoot = (item as TreeViewItem).Header as UI_DISK_INFO;

                if (curentRoot != null)
                {
                    List<UI_BASE_UNIT> places = new List<UI_BASE_UNIT>();
                    // Gathers every selected camera node, not only the one the drag began on.
                    GetSelectedCamera(ref places);

                    for (int i = 0; i < places.Count; ++i)
                    {
                        // Recomputed for each camera although it depends only on the drop target.
                        VNP_DISK_INFO diskinfo = curentRoot.ObjectData as VNP_DISK_INFO;
                        VNPE_DRIVE_INDEX dst_drive_index = main.GetVNPE_DRIVE_INDEXbyDiskName((char)diskinfo.disk_name[0]);

                        UI_CAMERA ui_camera = places[i] as UI_CAMERA;

                        // The change is made on the object main holds for this uid, not on the
                        // tree node's own data.
                        VNP_CAMERA camera = main.GetObject(places[i].ObjectData.uid) as VNP_CAMERA;
                        // Clears the source disk bit, then sets the destination bit. With
                        // single-bit indexes, mask 0b0110 and CurrentDisk 0b0010 give 0b0100, and
                        // OR with destination 0b1000 gives 0b1100. Subtraction acts as a clear
                        // because CurrentDisk is only ever set to a drive index that matched the
                        // mask.
                        camera.disk -= ui_camera.CurrentDisk;
                        camera.disk |= (int)dst_drive_index;


                        // The request is tagged with the DISK change type; the tree nodes
                        // themselves are left as they are here.
                        main.DataManObj.RequestChangeObject((byte)TREE_TYPE.CAMERA, camera, (byte)CAMERA_DATA_CHANGE_TYPE.DISK);
                    }
                }
            }

            // Runs whether or not the hit row was a disk.
            treeDriveList.SetDeSelectedAllItems();
        }
        #endregion

        #region public func
        /// <summary>
        /// Rebuilds the roots from scratch, keeping only entries with disk_status 1 and dropping a
        /// later entry whose ObjName matches one already added. The ref flag is only ever switched
        /// on: bandwidth is checked just for disks with display_option 1, and once the flag is true
        /// no further checks run.
        /// </summary>
        public void SetDiskInfo(List<VNP_BASE_UNIT> disk_info_list, ref bool btnVideoSettingIsEnable)
        {
            // Any camera children go with the old roots, so cameras must be attached again by
            // SetCameraInfo.
            m_obDiskInfo.Clear();

            for (int i = 0; i < disk_info_list.Count; ++i)
            {
                VNP_DISK_INFO di = disk_info_list[i] as VNP_DISK_INFO;
                if (di.disk_status == 1)
                {
                    UI_DISK_INFO diskinfo = new UI_DISK_INFO();
                    diskinfo.ObjectData = di;

                    if (!btnVideoSettingIsEnable && di.display_option == 1)
                        btnVideoSettingIsEnable = CheckHDDOverwrite(di.write_bandwidth);

                    if (m_obDiskInfo.FirstOrDefault(item => ((UI_DISK_INFO)item).ObjName == diskinfo.ObjName) == null)
                        m_obDiskInfo.Add(diskinfo);
                }
            }

            // Layout is updated before expanding so the newly added roots are realized when
            // ExpandAll opens them.
            treeDriveList.UpdateLayout();
            treeDriveList.ExpandAll();
        }

        /// <summary>
        /// Appends without the disk_status or duplicate-name checks that SetDiskInfo applies.
        /// </summary>
        public void AddDiskInfo(VNP_DISK_INFO add_disk, ref bool btnVideoSettingIsEnable)
        {
            UI_DISK_INFO diskinfo = new UI_DISK_INFO();
            diskinfo.ObjectData = add_disk;

            m_obDiskInfo.Add(diskinfo);

            if (!btnVideoSettingIsEnable && add_disk.display_option == 1)
                btnVideoSettingIsEnable = CheckHDDOverwrite(add_disk.write_bandwidth);
        }

        /// <summary>
        /// Matches roots by drive index: an update with disk_status 1 refreshes the matching root,
        /// any other status removes it, and an active disk with no matching root is appended and
        /// expanded.
        /// </summary>
        public void UpdateDiskInfo(VNP_DISK_INFO update_disk, ref bool btnVideoSettingIsEnable)
        {
            bool hasItem = false;
            for (int i = 0; i < m_obDiskInfo.Count; ++i)
            {
                UI_DISK_INFO item = m_obDiskInfo[i] as UI_DISK_INFO;
                VNP_DISK_INFO disk = item.ObjectData as VNP_DISK_INFO;
                VNPE_DRIVE_INDEX disk_drive_id = main.GetVNPE_DRIVE_INDEXbyDiskName((char)disk.disk_name[0]);
                VNPE_DRIVE_INDEX add_disk_id = main.GetVNPE_DRIVE_INDEXbyDiskName((char)update_disk.disk_name[0]);

                // Sits inside the loop, so with no roots the check never runs, even though the
                // disk is then added below.
                if (!btnVideoSettingIsEnable && update_disk.display_option == 1)
                    btnVideoSettingIsEnable = CheckHDDOverwrite(update_disk.write_bandwidth);

                if (disk_drive_id == add_disk_id)
                {
                    hasItem = true;

                    // SetData refreshes the existing node object instead of swapping in a new one.
                    if (update_disk.disk_status == 1)
                        (m_obDiskInfo[i] as UI_DISK_INFO).SetData(update_disk);
                    else
                        m_obDiskInfo.RemoveAt(i);
                }
            }

            if (hasItem == false && update_disk.disk_status == 1)
            {
                UI_DISK_INFO diskinfo = new UI_DISK_INFO();
                diskinfo.ObjectData = update_disk;

                m_obDiskInfo.Add(diskinfo);
                treeDriveList.UpdateLayout();
                // ExpandPath receives the root just appended.
                treeDriveList.ExpandPath(m_obDiskInfo[m_obDiskInfo.Count - 1]);
            }   
        }

        /// <summary>
        /// Removes every root whose drive index equals delete_disk's, comparing indexes rather than
        /// object identity.
        /// </summary>
        public void DeleteDiskInfo(VNP_DISK_INFO delete_disk)
        {
            for (int i = 0; i < m_obDiskInfo.Count; ++i)
            {
                UI_DISK_INFO item = m_obDiskInfo[i] as UI_DISK_INFO;
                VNP_DISK_INFO disk = item.ObjectData as VNP_DISK_INFO;
                VNPE_DRIVE_INDEX disk_drive_id = main.GetVNPE_DRIVE_INDEXbyDiskName((char)disk.disk_name[0]);
                VNPE_DRIVE_INDEX delete_disk_id = main.GetVNPE_DRIVE_INDEXbyDiskName((char)delete_disk.disk_name[0]);

                if (disk_drive_id == delete_disk_id)
                {
                    m_obDiskInfo.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Adds camera nodes to the existing roots without clearing earlier children. Cameras with
        /// activate_index or disk mask of zero or below are skipped. With single-bit indexes, a
        /// mask of 0b0101 places the camera under the roots indexed 0b0001 and 0b0100.
        /// </summary>
        public void SetCameraInfo(List<VNP_BASE_UNIT> camera_list)
        {
            for (int i = 0; i < camera_list.Count; ++i)
            {
                VNP_CAMERA camera = camera_list[i] as VNP_CAMERA;

                if (camera.activate_index <= 0)
                    continue;

                if (camera.disk <= 0)
                    continue;

                for (int j = 0; j < m_obDiskInfo.Count; ++j)
                {
                    // A fresh node per root, so each copy records the disk it sits under in
                    // CurrentDisk, which the drop handler later clears from the mask.
                    UI_CAMERA ui_camera = new UI_CAMERA(camera);

                    UI_DISK_INFO item = m_obDiskInfo[j] as UI_DISK_INFO;
                    VNP_DISK_INFO disk = item.ObjectData as VNP_DISK_INFO;
                    VNPE_DRIVE_INDEX disk_drive_id = main.GetVNPE_DRIVE_INDEXbyDiskName((char)disk.disk_name[0]);

                    if ((camera.disk & (int)disk_drive_id) != 0)
                    {
                        ui_camera.CurrentDisk = (int)disk_drive_id;
                        item.Children.Add(ui_camera);
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles one camera against every root: if present and the mask still covers that
        /// disk, the node is replaced by a new one; if present but no longer covered, it is
        /// removed; if absent and covered, it is inserted. A null camera is ignored.
        /// </summary>
        public void UpdateCameraInfo(VNP_CAMERA update_camera)
        {
            if (update_camera == null)
                return;

            for (int i = 0; i < m_obDiskInfo.Count; ++i)
            {
                // Built per root so each copy carries its own CurrentDisk.
                UI_CAMERA ui_update_camera = new UI_CAMERA(update_camera);

                UI_DISK_INFO item = m_obDiskInfo[i] as UI_DISK_INFO;
                VNP_DISK_INFO disk = item.ObjectData as VNP_DISK_INFO;
                VNPE_DRIVE_INDEX listdisk_drive_id = main.GetVNPE_DRIVE_INDEXbyDiskName((char)disk.disk_name[0]);

                UI_BASE_UNIT ui_camera = item.Children.FirstOrDefault(item2 => item2.ObjectData.uid == ui_update_camera.ObjectData.uid);

                if (ui_camera != null)//같은 카메라가 tree에 존재할 경우
                {
                    UI_CAMERA exist_camera = ui_camera as UI_CAMERA;

                    if ((update_camera.disk & (int)listdisk_drive_id) != 0)//update camera가 현재 드라이브에 속해있을 경우(update)
                    {
                        for (int j = 0; j < item.Children.Count; ++j)
                        {
                            UI_BASE_UNIT ui_child_camera = item.Children[j];
                            if (ui_child_camera.ObjectData.uid == ui_update_camera.ObjectData.uid)
                            {
								// Selection is tested before replacement so a camera that was
								// selected gets its selection put back on the new node's
								// container.
								if (IsDriveTreeSelectedItem(ui_update_camera))
								{
									ui_update_camera.CurrentDisk = (int)listdisk_drive_id;
									item.Children[j] = ui_update_camera;
									treeDriveList.SetSelectItem(SETUP_UI.Common.TreeViewWorkarounds.ContainerFromItem(treeDriveList, ui_update_camera));
								}
								else
								{
									ui_update_camera.CurrentDisk = (int)listdisk_drive_id;
									item.Children[j] = ui_update_camera;
								}
                            }
                        }
                    }
                    else//update camera가 현재 드라이브에 속해있지 않을 경우(delete)
                        item.Children.Remove(exist_camera);
                }
                else//update camera가 Tree에 존재하지 않을 경우(insert)
                {
                    if ((update_camera.disk & (int)listdisk_drive_id) != 0)//update camera가 현재 드라이브에 속해있을 경우(insert)
                    {
                        ui_update_camera.CurrentDisk = (int)listdisk_drive_id;
                        item.Insert(ui_update_camera);
                        // The freshly inserted item may not have a container yet, for example
                        // under a collapsed drive.
                        var insertedContainer = TreeViewWorkarounds.ContainerFromItem(treeDriveList, ui_update_camera);
                        if (insertedContainer != null)
                            insertedContainer.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by uid against the DataContext of each selected row, so a newly built node
        /// counts as selected when an older node with the same uid is.
        /// </summary>
        private bool IsDriveTreeSelectedItem(UI_CAMERA camerainfo)
        {
            System.Collections.IList items = treeDriveList.SelectedItems;

            for (int i = 0; i < items.Count; ++i)
            {
                object content = ((TreeViewItem)items[i]).DataContext;

                if (content is UI_CAMERA)
                {
                    UI_CAMERA camera = ((TreeViewItem)items[i]).DataContext as UI_CAMERA;
                    if (camera.ObjectData.uid == camerainfo.ObjectData.uid)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads SelectedItem, the single current item, so it adds at most one camera;
        /// GetSelectedCameras below walks the whole multi-selection. Both append to the given list
        /// without clearing it.
        /// </summary>
        public void GetSelectedCamera(ref List<VNP_CAMERA> selectedCamera)
        {
            if (treeDriveList.SelectedItem is UI_CAMERA)
            {
                UI_CAMERA si = (UI_CAMERA)treeDriveList.SelectedItem;                
                selectedCamera.Add((VNP_CAMERA)si.ObjectData);
            }
        }
        public void GetSelectedCameras(ref List<VNP_CAMERA> selectedCamera)
        {
            System.Collections.IList items = treeDriveList.SelectedItems;

            for (int i = 0; i < items.Count; ++i)
            {
                object content = ((TreeViewItem)items[i]).DataContext;

                if (content is UI_CAMERA)
                {
                    UI_CAMERA camera = ((TreeViewItem)items[i]).DataContext as UI_CAMERA;
                    selectedCamera.Add((VNP_CAMERA)camera.ObjectData);
                }
            }
        }

        //UI_CAMERA로 가져옴
        public void GetSelectedCamera(ref List<UI_BASE_UNIT> selectedCamera)
        {
            // Same walk as GetSelectedCameras but yields the tree nodes themselves, which the drop
            // handler needs for their CurrentDisk.
            System.Collections.IList items = treeDriveList.SelectedItems;

            for (int i = 0; i < items.Count; ++i)
            {
                object content = ((TreeViewItem)items[i]).DataContext;

                if (content is UI_CAMERA)
                {
                    UI_CAMERA camera = ((TreeViewItem)items[i]).DataContext as UI_CAMERA;
                    selectedCamera.Add(camera);
                }
            }
        }

        /// <summary>
        /// Collects the disk data of every selected root row into the given list; camera rows are
        /// skipped.
        /// </summary>
        public void GetSelectedDisk(ref List<VNP_DISK_INFO> selectedCamera)
        {
            System.Collections.IList items = treeDriveList.SelectedItems;

            for (int i = 0; i < items.Count; ++i)
            {
                object content = ((TreeViewItem)items[i]).DataContext;

                if (content is UI_DISK_INFO)
                {
                    UI_DISK_INFO diskinfo = ((TreeViewItem)items[i]).DataContext as UI_DISK_INFO;
                    selectedCamera.Add((VNP_DISK_INFO)diskinfo.ObjectData);
                }
            }
        }

        /// <summary>
        /// Sorts in place by writing back through the indexer, keeping the bound collection
        /// instance. Writing back while iterating sortedTable works because OrderBy reads its whole
        /// source before yielding the first element. A sort value other than the two handled leaves
        /// the tree unchanged.
        /// </summary>
        public void MySort(TREEVIEW_SORT sort)
        {
            IEnumerable<UI_BASE_UNIT> sortedTable = null;
            switch (sort)
            {
                case TREEVIEW_SORT.NAME:
                    // Roots by name first, then each root's children by name.
                    sortedTable = m_obDiskInfo.OrderBy(item => item.ObjectData, new CompareVNPName());
                    int order = 0;
                    foreach (UI_BASE_UNIT item in sortedTable)
                        m_obDiskInfo[order++] = item;

                    for (int i = 0; i < m_obDiskInfo.Count; ++i)
                    {
                        sortedTable = m_obDiskInfo[i].Children.OrderBy(item => item.ObjectData, new CompareVNPName());
                        int order2 = 0;
                        foreach (UI_BASE_UNIT item in sortedTable)
                            m_obDiskInfo[i].Children[order2++] = item;
                    }
                    break;
                case TREEVIEW_SORT.ACVITE_INDEX:
                    // Children are ordered first; roots are then ordered by their smallest child
                    // activate_index, which does not depend on child order.
                    for (int i = 0; i < m_obDiskInfo.Count; ++i)
                    {
                        sortedTable = m_obDiskInfo[i].Children.OrderBy(item => item.ObjectData, new CompareActivateIndex());
                        int childOrder = 0;
                        foreach (UI_BASE_UNIT item in sortedTable)
                            m_obDiskInfo[i].Children[childOrder++] = item;
                    }
                    sortedTable = m_obDiskInfo.OrderBy(item => item, new CompareChildrenActivateIndex());
                    int diskOrder = 0;
                    foreach (UI_BASE_UNIT item in sortedTable)
                        m_obDiskInfo[diskOrder++] = item;
                    break;
            }

        }

        /// <summary>
        /// Finds the next disk or camera whose name contains find_str, starting after the selected
        /// row, or at the top when nothing is selected. With IsDown false no search runs and the
        /// not-found message is shown.
        /// </summary>
        public void FindObject(string find_str, bool IsMatchCase = false, bool IsDown = true)
        {
            bool is_start_search = false;
            bool isselected;
            bool isfinded = false;
            StringComparison strComparison = StringComparison.OrdinalIgnoreCase;

            if (treeDriveList.SelectedItem == null)
            {
                is_start_search = true;
            }

            if (IsMatchCase)
                strComparison = StringComparison.Ordinal;
            else
                strComparison = StringComparison.OrdinalIgnoreCase;

            if (IsDown)
            {
                for (int i = 0; i < m_obDiskInfo.Count; ++i)
                {
                    // is_start_search turns on only after the selected row itself is passed, so
                    // the selected row never matches; with camera B selected, searching "B" finds
                    // the next match after it.
                    if (is_start_search)
                    {
                        UI_DISK_INFO diskitem = m_obDiskInfo[i] as UI_DISK_INFO;
                        if (diskitem.ObjName.IndexOf(find_str, strComparison) >= 0)
                        {
                            TreeViewWorkarounds.ContainerFromItem(treeDriveList, m_obDiskInfo[i]).IsSelected = true;
                            isfinded = true;
                            return;
                        }
                    }
                    // Root containers are used without a null check; child containers below are
                    // checked because a collapsed root may not have created them.
                    isselected = TreeViewWorkarounds.ContainerFromItem(treeDriveList, m_obDiskInfo[i]).IsSelected;
                    if (isselected)
                        is_start_search = true;

                    for (int j = 0; j < m_obDiskInfo[i].Children.Count; ++j)
                    {
                        if (is_start_search)
                        {
                            UI_CAMERA cameraitem = m_obDiskInfo[i].Children[j] as UI_CAMERA;
                            if (cameraitem.ObjName.IndexOf(find_str, strComparison) >= 0)
                            {
                                // A match under a collapsed disk only expands that disk and
                                // returns, so repeating the search selects the camera once its row
                                // exists.
                                if (!TreeViewWorkarounds.ContainerFromItem(treeDriveList, m_obDiskInfo[i]).IsExpanded)
                                {
                                    TreeViewWorkarounds.ContainerFromItem(treeDriveList, m_obDiskInfo[i]).IsExpanded = true;
                                }
                                else
                                {
                                    TreeViewWorkarounds.ContainerFromItem(treeDriveList, m_obDiskInfo[i].Children[j]).IsSelected = true;
                                }
                                isfinded = true;
                                return;
                            }
                        }
                        var childContainer = TreeViewWorkarounds.ContainerFromItem(treeDriveList, m_obDiskInfo[i].Children[j]);
                        isselected = childContainer != null && childContainer.IsSelected;
                        if (isselected)
                            is_start_search = true;
                    }
                }
            }
            // Also reached when matches exist only before the selected row, since the walk does
            // not wrap to the top.
            if (!isfinded)
            {
                CommonClassLibrary.CommonWindow.CommonWindow cmw = new CommonClassLibrary.CommonWindow.CommonWindow();
                cmw.WindowTitle = "BribeNex ware";
                // The format text is looked up as a translation key and then filled with find_str.
                string con = LangLib_SL.MultilingualOperation.GetTransText("Cannot find '{0}'.");
                cmw.WindowContents = String.Format(con, find_str);
                cmw.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OK;
                cmw.WindowType = CommonClassLibrary.CommonWindow.WindowType.Error;
                cmw.Show();
            }
        }
        #endregion

        #region Buttons
        #region HDD Size
        /// <summary>
        /// Divides by 1024 and returns true only when the result is strictly above 125; 131072
        /// gives 128, true, while 128000 gives exactly 125, false.
        /// </summary>
        private bool CheckHDDOverwrite(uint write_bandwidth)
        {
            bool isOverwrite = false;
            double result_bandwidth = (double)(write_bandwidth) / 1024;
            isOverwrite = result_bandwidth > (double)125 ? true : false;
            return isOverwrite;
        }

        #endregion
        #endregion
    }
}
