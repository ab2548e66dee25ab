/*
 * Drives a recording-setup page that shows disk information, a camera tree and a drive tree. It
 * lets the user allocate or release disks and assign cameras to disks or lift them off. OpenPage
 * attaches main_UIEvent to the MainSystem singleton's UIEvent and requests the disk list, and
 * ClosePage detaches it, so events reach the page only between those two calls. Button handlers do
 * not fill the HDD list or trees themselves; they edit objects and send change or list requests
 * through DataManObj, and the UI_RESPONSE cases in main_UIEvent rebuild or patch the controls. Two
 * flags keep at most one of each disk-space warning window open at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using LangLib_SL;
using DataMan.Enumerations;
using DataMan.Utility;
using DataMan.Structs;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.Common.UIControl;
using SETUP_UI.Common.Main;
using SETUP_UI.Common;
using WebViewer.Utility;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class GaldaNorPage : Page, ISubPage
    {
        /// <summary>
        /// Shared singleton; the page reads disks and cameras from it and sends every change or
        /// list request through its DataManObj.
        /// </summary>
        MainSystem main = MainSystem.Instance();

        /// <summary>
        /// True while the no-more-space warning is showing. It is set before Show and cleared in
        /// the window's Closed handler, so repeated DISK_NO_MORE_SPACE events do not stack windows.
        /// </summary>
        bool _IsOpenDiskNoMoreSpaceWindow;
        /// <summary>
        /// Same guard as above for the minimum-disk-space prompt, cleared in that window's Closed
        /// handler whatever the user chose.
        /// </summary>
        bool _IsOpenMinDiskSpaceInsufficientWindow;

        /// <summary>
        /// Wires the button handlers once and applies the current translations; subscription to
        /// MainSystem events is left to OpenPage.
        /// </summary>
        public GaldaNorPage()
        {
            InitializeComponent();
            btnAllcoation.Click += btnAllcoation_Click;
            btnRelease.Click += btnRelease_Click;
            btnRefresh.Click += btnRefresh_Click;
            btnAssignment.Click += btnAssignment_Click;
            btnLift.Click += btnLift_Click;
            btnAutoAssignment.Click += btnAutoAssignment_Click;
            btnVideoSetting.Click += btnVideoSetting_Click;
            SetLanguage();
        }

        /// <summary>
        /// Applies translated texts to the headings and buttons and asks the HDD list, camera tree
        /// and common settings control to translate their own texts.
        /// </summary>
        public void SetLanguage()
        {
            tbHDDInfomation.Text = MultilingualOperation.GetTransText("HDD Information");
            tbCommonSetting.Text = MultilingualOperation.GetTransText("Common Settings");
            uclHDDInfomation.SetLanguage();
            btnAllcoation.Content = MultilingualOperation.GetTransText("Allocation");
            btnRelease.Content = MultilingualOperation.GetTransText("Release");
            btnRefresh.Content = MultilingualOperation.GetTransText("Refresh");
            uclCameraTree.SetLanguage();
            btnAutoAssignment.Content = MultilingualOperation.GetTransText("Auto Assignement");
            btnVideoSetting.Content = MultilingualOperation.GetTransText("Video profile setup");
            uclCommonSet.SetLanguage();
        }

        /// <summary>
        /// Single entry point for MainSystem responses; it dispatches on e.Description, and e.Data
        /// and e.Cmd carry an id and a sub-event code whose meaning depends on the case.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.ChangeObject_Failed:
                    {
                        // Only failures tagged REMOVED_VIDEO_INPUT_SETTING raise an error window;
                        // other ChangeObject failures are not shown here.
                        if (e.SubDescription == Description.REMOVED_VIDEO_INPUT_SETTING)
                        {
                            WindowManager.ShowErrWindow(e.ResponseCode, e.SubDescription);
                        }
                    }
                    break;
                case UI_RESPONSE.DiskInfoList_OK:
                    {
                        // Break leaves the switch without touching any control when no data
                        // manager is attached.
                        if (main.DataManObj == null)
                            break;
                        List<VNP_BASE_UNIT> diskList = main.DataManObj.GetAllDiskInfos((int)VNPE_LIST_TYPE.EDIT);
                        uclHDDInfomation.SetDiskInfo(diskList);
                        btnRefresh.IsEnabled = true;

                        List<VNP_BASE_UNIT> cameraList = main.GetAllCameras();
                        // Cameras are sorted by index before both trees are filled, so tree order
                        // follows the comparer rather than the order GetAllCameras returns.
                        cameraList.Sort(new Comparison<VNP_BASE_UNIT>(Utility.CompareVNPCAMERAByIndex));
                        uclCameraTree.SetCameraInfo(cameraList);

                        bool firstDisk = false;
                        // The drive tree sets firstDisk while loading the disks, and that flag
                        // alone decides whether the video profile button is enabled.
                        uclDriveTree.SetDiskInfo(diskList, ref firstDisk);
                        uclDriveTree.SetCameraInfo(cameraList);
                        btnVideoSetting.IsEnabled = firstDisk;
                    }
                    break;
                case UI_RESPONSE.ChangeDiskInfo_OK:
                    {
                        // Rebuilds every control exactly as DiskInfoList_OK does, then applies the
                        // single-disk change named by e.Data and e.Cmd on top of it.
                        List<VNP_BASE_UNIT> diskList = main.DataManObj.GetAllDiskInfos((int)VNPE_LIST_TYPE.EDIT);
                        uclHDDInfomation.SetDiskInfo(diskList);
                        btnRefresh.IsEnabled = true;

                        List<VNP_BASE_UNIT> cameraList = main.GetAllCameras();
                        cameraList.Sort(new Comparison<VNP_BASE_UNIT>(Utility.CompareVNPCAMERAByIndex));
                        uclCameraTree.SetCameraInfo(cameraList);

                        bool firstDisk = false;
                        uclDriveTree.SetDiskInfo(diskList, ref firstDisk);
                        uclDriveTree.SetCameraInfo(cameraList);
                        btnVideoSetting.IsEnabled = firstDisk;

                        VNP_DISK_INFO disk = null;
                        // e.Data is unboxed as uint, narrowed to char and converted to a byte;
                        // Convert.ToByte throws OverflowException for values above 255. For
                        // example, Data 68 gives byte 68, which is compared with the first byte of
                        // each disk_name.
                        byte diskName = Convert.ToByte((char)(uint)e.Data);
                        byte disk_status = (byte)e.Cmd;

                        // Linear search for the first disk whose name starts with that byte;
                        // entries are cast with as, so the list is expected to hold VNP_DISK_INFO
                        // objects.
                        for (int i = 0; i < diskList.Count; i++)
                        {
                            var item = diskList[i] as VNP_DISK_INFO;

                            if (item.disk_name[0] == diskName)
                            {
                                disk = item;
                                break;
                            }
                        }

                        // When no disk matches, the controls keep the full rebuild done above;
                        // nothing follows the outer switch, so return and break end the handler
                        // alike.
                        if (disk == null)
                            return;

                        // e.Cmd picks which incremental update is applied; other event codes leave
                        // only the rebuild.
                        switch ((VNPE_EVENT_TYPE)disk_status)
                        {
                            case VNPE_EVENT_TYPE.CHANGED_RECORD_DISK_INFO:
                                uclHDDInfomation.UpdateDiskInfo(disk);
                                bool firstDiskStatusChange = false;
                                uclDriveTree.UpdateDiskInfo(disk, ref firstDiskStatusChange);
                                btnVideoSetting.IsEnabled = firstDiskStatusChange;
                                break;
                            case VNPE_EVENT_TYPE.ADDED_RECORD_DISK_INFO:
                                uclHDDInfomation.AddDiskInfo(disk);
                                bool firstDiskAdd = false;
                                uclDriveTree.AddDiskInfo(disk, ref firstDiskAdd);
                                btnVideoSetting.IsEnabled = firstDiskAdd;
                                break;
                            case VNPE_EVENT_TYPE.REMOVED_RECORD_DISK_INFO:
                                // For removal, both controls receive a fresh VNP_DISK_INFO
                                // carrying only the received first name byte instead of the
                                // matched list entry.
                                VNP_DISK_INFO deleteDisk = new VNP_DISK_INFO();
                                deleteDisk.disk_name[0] = diskName;
                                uclHDDInfomation.DeleteDiskInfo(deleteDisk);
                                uclDriveTree.DeleteDiskInfo(deleteDisk);
                                break;
                        }
                    }
                    break;
                case UI_RESPONSE.CameraChange_OK:
                // Both camera responses share one handler. Only CHANGED_VIDEO_INPUT_SETTING is
                // acted on, refreshing in both trees the object MainSystem holds for the camera
                // uid in e.Data.
                case UI_RESPONSE.CameraChange_Event:
                    {
                        uint cameraId = (uint)e.Data;
                        byte Cmd = (byte)e.Cmd;
                        switch ((VNPE_EVENT_TYPE)Cmd)
                        {
                            case VNPE_EVENT_TYPE.CHANGED_VIDEO_INPUT_SETTING:
                                VNP_CAMERA dataCamera = main.GetObject(cameraId) as VNP_CAMERA;
                                uclCameraTree.UpdateCameraInfo(dataCamera);
                                uclDriveTree.UpdateCameraInfo(dataCamera);
                                break;
                        }
                    }
                    break;
                case UI_RESPONSE.RecordDiskChangeEvent:
                    {
                        // Handled like the camera responses above: e.Data is a camera uid, and
                        // only CHANGED_VIDEO_INPUT_SETTING updates the trees.
                        uint cameraId = (uint)e.Data;
                        byte Cmd = (byte)e.Cmd;
                        switch ((VNPE_EVENT_TYPE)Cmd)
                        {
                            case VNPE_EVENT_TYPE.CHANGED_VIDEO_INPUT_SETTING:
                                VNP_CAMERA dataCamera = main.GetObject(cameraId) as VNP_CAMERA;
                                uclCameraTree.UpdateCameraInfo(dataCamera);
                                uclDriveTree.UpdateCameraInfo(dataCamera);
                                break;
                        }
                    }
                    break;
                case UI_RESPONSE.RecordInfoChange_OK:
                    {
                        // Rereads the record settings into the common settings control.
                        uclCommonSet.Refresh();
                    }
                    break;
                case UI_RESPONSE.DISK_NO_MORE_SPACE:
                    {
                        // A second event while the warning is open is dropped.
                        if (_IsOpenDiskNoMoreSpaceWindow)
                            break;

                        _IsOpenDiskNoMoreSpaceWindow = true;
                        CommonWindow viewWindow = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("There isn't enough disk space."),
                            WindowButtonType = ButtonType.CONFIRM,
                            WindowType = WindowType.WARNING
                        };
                        // Clearing the flag on Closed re-arms the warning for the next event.
                        viewWindow.Closed += (sender2, e2) => { _IsOpenDiskNoMoreSpaceWindow = false; };
                        viewWindow.Show();
                    }
                    break;
                case UI_RESPONSE.MINDISKSPACEINSUFFICIENT:
                    {
                        if (_IsOpenMinDiskSpaceInsufficientWindow)
                            break;

                        _IsOpenMinDiskSpaceInsufficientWindow = true;
                        CommonWindow viewWindow = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("Delete the recording files in order to secure free space. Do you want to continue?"),
                            WindowButtonType = ButtonType.CONFIRM_CANCEL,
                            WindowType = WindowType.WARNING
                        };
                        // Only a confirmed dialog sets forced_del_rec_file to 1 on the record info
                        // taken from the common settings control and sends it as
                        // CHANGED_RECORD_INFO; cancelling sends nothing.
                        viewWindow.Closed += (sender2, e2) =>
                        {
                            _IsOpenMinDiskSpaceInsufficientWindow = false;
                            CommonWindow window = sender2 as CommonWindow;
                            if (window.DialogResult == true && window.DialogResult.HasValue)
                            {
                                VNP_RECORD_INFO record_info = uclCommonSet.GetRecordInfo();
                                record_info.forced_del_rec_file = 1;
                                main.DataManObj.RequestChangeObject((int)VNPE_LIST_TYPE.EDIT, record_info, (byte)VNPE_EVENT_TYPE.CHANGED_RECORD_INFO);
                            }
                        };
                        viewWindow.Show();
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation first. The Closed handler then re-reads the disk list and works on
        /// the entry at the HDD list's selected index, which is only checked against the list
        /// count.
        /// </summary>
        void btnAllcoation_Click(object sender, RoutedEventArgs e)
        {
            CommonWindow viewWindow = new CommonWindow()
            {
                WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                WindowContents = MultilingualOperation.GetTransText("Do you want to set the disk to Allocated?"),
                WindowButtonType = ButtonType.CONFIRM_CANCEL,
                WindowType = WindowType.WARNING
            };
            viewWindow.Closed += (sender2, e2) =>
            {
                CommonWindow window = sender2 as CommonWindow;
                if (window.DialogResult == true && window.DialogResult.HasValue)
                {
                    int selectIndex = uclHDDInfomation.GetSelectedIndex();
                    
                    List<VNP_BASE_UNIT> diskList = main.DataManObj.GetAllDiskInfos((int)VNPE_LIST_TYPE.EDIT);
                    if (diskList.Count > selectIndex)
                    {
                        VNP_DISK_INFO info = diskList[selectIndex] as VNP_DISK_INFO;
                        // The minimum free space text is parsed as a double, truncated to uint and
                        // then multiplied by 1024. For example, "2.5" gives 2 * 1024 = 2048, which
                        // info.free_space must exceed. double.Parse throws on text that is not a
                        // number.
                        uint freespace = (uint)double.Parse(uclCommonSet.tbxFreeSpace.Text) * 1024;

                        if (info.free_space > freespace)
                        {
                            // Disks in WRITTEN status are left unchanged; any other disk gets
                            // ALLOCATE set on the list entry and is sent as
                            // CHANGED_RECORD_DISK_INFO.
                            if (info != null && info.disk_status != (byte)VNPE_DISK_STATUS.WRITTEN)
                            {
                                info.disk_status = (byte)VNPE_DISK_STATUS.ALLOCATE;
                                main.DataManObj.RequestChangeObject((int)VNPE_LIST_TYPE.EDIT, info, (int)VNPE_EVENT_TYPE.CHANGED_RECORD_DISK_INFO);
                            }
                        }
                        else
                        {
                            // When free space is not above the minimum, a warning names the disk
                            // by converting disk_name to a string and substituting it for {0}.
                            new CommonWindow()
                            {
                                WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                                WindowContents = MultilingualOperation.GetTransText("As the free space of disk [{0}] is less than the minimum free space, the disk can't be alllocated.").Replace("{0}", ObjectByteArrayConverter.ByteArrayToString(info.disk_name)),
                                WindowButtonType = ButtonType.CONFIRM,
                                WindowType = WindowType.WARNING
                            }.Show(); 
                        }
                    }
                }
            };
            viewWindow.Show();
        }

        /// <summary>
        /// Follows the same confirm-then-act flow as allocation but has no free-space check: a
        /// non-WRITTEN disk at the selected index is set to UNALLOCATE and sent.
        /// </summary>
        void btnRelease_Click(object sender, RoutedEventArgs e)
        {
            CommonWindow viewWindow = new CommonWindow()
            {
                WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                WindowContents = MultilingualOperation.GetTransText("Do you want to set the disk to Released?"),
                WindowButtonType = ButtonType.CONFIRM_CANCEL,
                WindowType = WindowType.WARNING
            };
            viewWindow.Closed += (sender2, e2) =>
            {
                CommonWindow window = sender2 as CommonWindow;
                if (window.DialogResult == true && window.DialogResult.HasValue)
                {
                    int selectIndex = uclHDDInfomation.GetSelectedIndex();
                    
                    List<VNP_BASE_UNIT> diskList = main.DataManObj.GetAllDiskInfos((int)VNPE_LIST_TYPE.EDIT);
                    if (diskList.Count > selectIndex)
                    {
                        VNP_DISK_INFO info = diskList[selectIndex] as VNP_DISK_INFO;
                        if (info != null && info.disk_status != (byte)VNPE_DISK_STATUS.WRITTEN)
                        {
                            info.disk_status = (byte)VNPE_DISK_STATUS.UNALLOCATE;
                            main.DataManObj.RequestChangeObject((int)VNPE_LIST_TYPE.EDIT, info, (int)VNPE_EVENT_TYPE.CHANGED_RECORD_DISK_INFO);
                        }
                    }
                }
            };
            viewWindow.Show();
        }

        /// <summary>
        /// Requests a fresh disk list for the NVR. The button stays disabled until a
        /// DiskInfoList_OK or ChangeDiskInfo_OK response enables it again.
        /// </summary>
        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            main.DataManObj.RequestDiskInfoList((int)VNPE_LIST_TYPE.EDIT, main.NVR.uid);
            btnRefresh.IsEnabled = false;
        }

        /// <summary>
        /// Adds every selected camera to a selected disk by OR-ing that disk's drive bit into the
        /// camera's disk mask. A warning is shown instead when no camera or no disk is selected.
        /// </summary>
        void btnAssignment_Click(object sender, RoutedEventArgs e)
        {
            List<VNP_CAMERA> Cameras = new List<VNP_CAMERA>();
            List<VNP_DISK_INFO> DiskBases = new List<VNP_DISK_INFO>();

            uclCameraTree.GetSelectedCamera(ref Cameras);
            if (Cameras.Count > 0)
            {
                uclDriveTree.GetSelectedDisk(ref DiskBases);
                if (DiskBases.Count > 0)
                {
                    for (int i = 0; i < Cameras.Count; i++)
                    {
                        // Only the first selected disk is used, even when several are selected.
                        VNP_DISK_INFO disk = DiskBases[0] as VNP_DISK_INFO;
                        VNPE_DRIVE_INDEX diskIndex = main.GetVNPE_DRIVE_INDEXbyDiskName((char)disk.disk_name[0]);
                        // Cameras that already have the bit are skipped, so no request is sent for
                        // them. The check reads the tree's camera, while the change is applied to
                        // the object MainSystem returns for that uid.
                        if ((Cameras[i].disk & (int)diskIndex) == 0)
                        {
                            VNP_CAMERA dataCamera = main.GetObject(Cameras[i].uid) as VNP_CAMERA;
                            dataCamera.disk |= (int)diskIndex;
                            // A mask that turns negative after the OR is set to 0 before the
                            // request is sent.
                            if (dataCamera.disk < 0)
                            {
                                dataCamera.disk = 0;
                            }
                            main.DataManObj.RequestChangeObject((int)VNPE_LIST_TYPE.EDIT, dataCamera, (int)VNPE_EVENT_TYPE.CHANGED_VIDEO_INPUT_SETTING);
                        }
                    }
                }
                else
                {
                    CommonWindow warningWindow = new CommonWindow()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = MultilingualOperation.GetTransText("Select a disk to which you want to assign the camera."),
                        WindowButtonType = ButtonType.CONFIRM,
                        WindowType = WindowType.WARNING
                    };
                    warningWindow.Show();
                }
            }
            else
            {
                CommonWindow warningWindow = new CommonWindow()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText("Select a camera that you want to register with the disk."),
                    WindowButtonType = ButtonType.CONFIRM,
                    WindowType = WindowType.WARNING
                };
                warningWindow.Show();
            }
        }

        /// <summary>
        /// Removes drive bits from the cameras selected in the drive tree and sends one change
        /// request per camera uid.
        /// </summary>
        void btnLift_Click(object sender, RoutedEventArgs e)
        {
            List<UI_BASE_UNIT> items = new List<UI_BASE_UNIT>();
            uclDriveTree.GetSelectedCamera(ref items);

            if (items.Count > 0)
            {
                Dictionary<uint, int> cameraDisks = new Dictionary<uint, int>();
                bool hasSchedule = false;
                // Entries that are not UI_CAMERA are skipped. Several entries with the same uid
                // are merged by OR-ing their CurrentDisk values, so 1 and 4 give 5.
                for (int i = 0; i < items.Count; i++)
                {
                    UI_CAMERA itemBase = items[i] as UI_CAMERA;
                    if (itemBase != null)
                    {
                        if (cameraDisks.ContainsKey(items[i].ObjectData.uid))
                        {
                            cameraDisks[items[i].ObjectData.uid] |= itemBase.CurrentDisk;
                        }
                        else
                        {
                            cameraDisks.Add(items[i].ObjectData.uid, itemBase.CurrentDisk);
                        }
                    }
                }

                foreach (uint cameraId in cameraDisks.Keys)
                {
                    VNP_CAMERA camera = main.GetObject(cameraId) as VNP_CAMERA;
                    // Negative masks and masks smaller than the bits to remove become 0; otherwise
                    // the bits are subtracted, so disk 7 minus 5 gives 2.
                    if (camera.disk < 0)
                    {
                        camera.disk = 0;
                    }
                    else if (camera.disk < cameraDisks[cameraId])
                    {
                        camera.disk = 0;
                    }
                    else
                    {
                        camera.disk = camera.disk - cameraDisks[cameraId];
                    }

                    // Cameras with a schedule_uid above 0 are still changed; they only trigger a
                    // single warning after the loop.
                    if (camera.schedule_uid > 0)
                        hasSchedule = true;

                    main.DataManObj.RequestChangeObject((int)VNPE_LIST_TYPE.EDIT, camera, (int)VNPE_EVENT_TYPE.CHANGED_VIDEO_INPUT_SETTING);
                }

                if (hasSchedule)
                {
                    CommonWindow warningWindow = new CommonWindow()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = MultilingualOperation.GetTransText("The camera disk with schedule settings will be released."),
                        WindowButtonType = ButtonType.CONFIRM,
                        WindowType = WindowType.WARNING
                    };
                    warningWindow.Show();
                }
            }
            else
            {
                CommonWindow warningWindow = new CommonWindow()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText("Select a camera that you want to release from the disk."),
                    WindowButtonType = ButtonType.CONFIRM,
                    WindowType = WindowType.WARNING
                };
                warningWindow.Show();
            }
        }

        /// <summary>
        /// Sends RequestAutoDiskDistribution for the EDIT list with false as its second argument.
        /// </summary>
        void btnAutoAssignment_Click(object sender, RoutedEventArgs e)
        {
            main.DataManObj.RequestAutoDiskDistribution((int)VNPE_LIST_TYPE.EDIT, false);
        }

        void btnVideoSetting_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Subscribes before requesting the disk list, so the handler is attached when the response
        /// is raised. The HDD list and trees are filled from that response, while the common
        /// settings control is refreshed directly here.
        /// </summary>
        public void OpenPage()
        {
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
            main.DataManObj.RequestDiskInfoList((int)VNPE_LIST_TYPE.EDIT, main.NVR.uid);
            List<VNP_BASE_UNIT> diskList = main.DataManObj.GetAllDiskInfos((int)VNPE_LIST_TYPE.EDIT);
            uclCommonSet.Refresh();
        }


        /// <summary>
        /// Removes the handler added in OpenPage; a new delegate instance works because delegate
        /// equality compares target and method. Each OpenPage needs a matching ClosePage, or the
        /// handler stays attached more than once.
        /// </summary>
        public void ClosePage()
        {
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }
    }
}
