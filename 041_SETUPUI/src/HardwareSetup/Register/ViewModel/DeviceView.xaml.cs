/*
 * Shows the NVR, its recorder devices and their cameras as a three-level WPF tree, and reports the
 * chosen node to listeners through ChangedRegisterTreeItem. OpenPage and CreateCameraInfo read the
 * NVR, devices and cameras from MainSystem and pass them to SetObjectItem. SetObjectItem rebuilds
 * the tree, orders devices and cameras by camera ActiveIndex, and reselects the remembered node.
 * The remembered selection lives in static fields, so every DeviceView instance shares it and it
 * survives each rebuild. ChangeCameraInfo patches one node in place when the core reports a
 * change, or removes it and falls back to the NVR when the object is gone; ItemStatus picks each
 * node's icon from the unit's type and status bits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using DataMan;
using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;
using SETUP_UI.Common;
using SETUP_UI.Common.CommonControl;
using SETUP_UI.Common.Main;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    /// <summary>
    /// Device Tree View 
    /// </summary>
    public partial class DeviceView : UserControl
    {
        #region Events and Properties

        /// <summary>
        /// Raised with the name, uid and type of the node that became current. It fires from the
        /// tree's own selection, from SelectedItemRoot, and when ChangeCameraInfo drops a deleted
        /// object and falls back to the NVR; the type string is "Root", "Device" or "Camera".
        /// </summary>
        public event ChangedRegisterTreeItemEventHanlder ChangedRegisterTreeItem;

        /// <summary>
        /// Reads a static field, so every DeviceView instance reports the same uid; 0 means no node
        /// has been chosen yet.
        /// </summary>
        public uint SelectedItemUid
        {
            get { return preSelectedItemUid; }
        }

        /// <summary>
        /// SetObjectItem and the root paths store "Root", "Device" or "Camera" here. The selection
        /// handler instead stores the header's ObjectType, which is "NVR" for the root.
        /// </summary>
        public string SelectedItemType
        {
            get { return preSelectedItemType; }
        }

        /// <summary>
        /// Singleton that supplies the NVR, the camera list and, in ChangeCameraInfo, the current
        /// state of one object by uid.
        /// </summary>
        private MainSystem mainSystem = MainSystem.Instance();

        /// <summary>
        /// Static selection memory shared by all instances. SetObjectItem reads it to decide which
        /// rebuilt node to select, so it must be set before a rebuild (as CreateCameraInfo does)
        /// for that node to come back selected.
        /// </summary>
        private static uint preSelectedItemUid = 0;
        private static string preSelectedItemName = "";
        private static string preSelectedItemType = "";

        #endregion

        #region Constructor
        
        public DeviceView()
        {
            // InitializeComponent has to run first because it creates treeObjectList, which the
            // next line subscribes to.
            InitializeComponent();

            treeObjectList.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(treeObjectList_SelectedItemChanged);

        }

        #endregion

        #region TreeView Item Selecte Event Handler

        /// <summary>
        /// Selected Item changed event handler
        /// </summary>
        private void treeObjectList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // With no selection there is nothing to report, so the stored selection and listeners
            // are left untouched.
            if (treeObjectList.SelectedItem == null)
            {
                return;
            }
            // Nodes are the TreeViewItems built by SetObjectItem, each with a TreeItem header
            // carrying uid, name and type, and a Tag naming its level.
            TreeItem selectedItem = (treeObjectList.SelectedItem as TreeViewItem).Header as TreeItem;
            TreeViewItem tr = treeObjectList.SelectedItem as TreeViewItem;
            if (selectedItem != null && tr !=null)
            {
                // The selection is stored before the event is raised, so a handler reading
                // SelectedItemUid or SelectedItemType already sees the new node.
                preSelectedItemUid = selectedItem.ObjectUid;
                preSelectedItemName = selectedItem.ObjectName;
                preSelectedItemType = selectedItem.ObjectType;
                ChangedRegisterTreeItemEventArg arg = new ChangedRegisterTreeItemEventArg();
                arg.TreeItemName = selectedItem.ObjectName;
                arg.TreeItemUid = selectedItem.ObjectUid;
                // The event's type comes from the node's Tag, which is "Root" for the root,
                // whereas preSelectedItemType above took ObjectType.
                arg.TreeItemType = tr.Tag.ToString();
                if (ChangedRegisterTreeItem != null)
                {
                    ChangedRegisterTreeItem(this, arg);
                }
            }
        }

        #endregion

        #region Get Tree Item Data

        /// <summary>
        /// Get Device
        /// </summary>
        public List<TreeItemData> GetTreeItemDevice()
        {
            List<TreeItemData> deviceList = new List<TreeItemData>();
            // Without a DataMan object an empty list is returned rather than null, so callers can
            // read Count.
            if (mainSystem.DataManObj != null)
            {
                // Only recorder-type devices are fetched, and the foreach casts each entry to
                // VNP_DEVICE.
                List<VNP_BASE_UNIT> sdeviceitemList = mainSystem.DataManObj.GetAllDevices(ENVP_DEVICE.VNPE_DEVICE_TYPE_RECODER);
                foreach (VNP_DEVICE item in sdeviceitemList)
                {
                    TreeItemData itemdata = new TreeItemData(item);
                    deviceList.Add(itemdata);
                }
                return deviceList;
            }
            else
                return new List<TreeItemData>();
        }

        /// <summary>
        /// Get Camera
        /// </summary>
        public List<TreeItemData> GetTreeItemCamera()
        {
            // Returns null rather than an empty list when MainSystem or its camera list is
            // missing; SetObjectItem checks for a null list when it reconciles the selection.
            if (mainSystem == null)
            {
                return null;
            }
            List<VNP_BASE_UNIT> cameraList = mainSystem.GetAllCameras();
            if (cameraList == null)
            {
                return null;
            }
            List<TreeItemData> deviceList = new List<TreeItemData>();
            // The loop runs over a ToList copy and casts each entry to VNP_CAMERA.
            List<VNP_BASE_UNIT> cameraList2 = cameraList.ToList<VNP_BASE_UNIT>();
            foreach (VNP_CAMERA item in cameraList2)
            {
                TreeItemData itemdata = new TreeItemData(item);
                deviceList.Add(itemdata);
            }
            return deviceList;
        }

        /// <summary>
        /// Get NVR
        /// </summary>
        public TreeItemData GetTreeItemNVR()
        {
            // ObjectData is set to the NVR unit, which SetObjectItem passes on to CreateTreeItem
            // so that ItemStatus can choose the root icon from it.
            TreeItemData item = new TreeItemData(mainSystem.NVR);
            item.ObjectData = mainSystem.NVR;
            return item;
        }

        #endregion

        #region Core Integration Methods

        /// <summary>
        /// Rebuilds the whole tree and selects the node with the given uid. The uid is written to
        /// the static selection before SetObjectItem runs, because SetObjectItem selects whichever
        /// node matches it. If the uid is neither the NVR nor any device or camera, and devices
        /// exist, SetObjectItem falls back to the last device.
        /// </summary>
        public void CreateCameraInfo(uint uid)
        {
            treeObjectList.Items.Clear();
            TreeItemData nvrdata = GetTreeItemNVR();
            List<TreeItemData> devicedata = GetTreeItemDevice();
            List<TreeItemData> camerdata = GetTreeItemCamera();
            preSelectedItemUid = uid;
            SetObjectItem(nvrdata, devicedata, camerdata);
        }
        
        /// <summary>
        /// Changed tree view item from core callback function
        /// </summary>
        /// <param name="uid">Object's uid</param>
        public void ChangeCameraInfo(uint uid)
        {
            // TreePcontrol is the node whose header gets refreshed, and TreeControl is the node
            // removed when the object is gone; for device and camera matches both point at the
            // same node.
            TreeViewItem TreePcontrol = null;
            TreeViewItem TreeControl = null;
            // Walks root, then device, then camera. A root match is only checked inside the device
            // loop, so it needs at least one device child, and TreeControl then becomes that first
            // device.
            foreach (TreeViewItem item in treeObjectList.Items)
            {
                foreach (TreeViewItem item1 in item.Items)
                {
                    if ((item.Header as TreeItem).ObjectUid == uid)
                    {
                        TreePcontrol = item;
                        TreeControl = item1;
                        // A break leaves only the innermost loop, so the search carries on through
                        // the remaining outer nodes.
                        break;
                    }
                    else if ((item1.Header as TreeItem).ObjectUid == uid)
                    {
                        TreePcontrol = item1;
                        TreeControl = item1;
                        break;
                    }
                    else
                    {
                        // A camera match points TreeControl at the camera node itself, so removing
                        // a deleted camera leaves its device node and other cameras in place.
                        foreach (TreeViewItem item2 in item1.Items)
                        {
                            if ((item2.Header as TreeItem).ObjectUid == uid)
                            {
                                TreePcontrol = item2;
                                TreeControl = item2;
                                break;
                            }
                        }
                    }
                }
            }
            if (TreePcontrol != null && TreeControl != null)
            {
                // A null result means the core no longer has the object, and that decides between
                // refreshing the node and removing it.
                VNP_BASE_UNIT nItem = mainSystem.GetObject(uid);
                if (nItem != null)
                {
                    TreeItem item = TreePcontrol.Header as TreeItem;
                    // The unit stores its name as a byte array, which is converted to a string for
                    // the header; the icon is recomputed from the current status bits.
                    item.ObjectName = ObjectByteArrayConverter.ByteArrayToString(nItem.name);
                    item.ImagePath = ItemStatus(nItem);
                }
                else
                {
                    // Removing a device node takes its camera children with it.
                    TreeViewItem parentItem = TreeControl.Parent as TreeViewItem;
                    parentItem.Items.Remove(TreeControl);
                    //Cause: The object is removed by Core. So register tree device is null
                    Common.Common common = Common.Common.Instance();
                    // Selection falls back to the NVR as reported by Common. Only the stored
                    // selection and the listeners change here; no tree node's IsSelected flag is
                    // set.
                    TreeItemData itemdata = common.GetTreeItemNVR();
                    preSelectedItemUid = itemdata.Object_uid;
                    preSelectedItemName = itemdata.ObjectName;
                    preSelectedItemType = "Root";
                    //"Root" = nvr, "Device" = device, "Camera" = camera
                    ChangedRegisterTreeItemEventArg arg = new ChangedRegisterTreeItemEventArg();
                    arg.TreeItemName = preSelectedItemName;
                    arg.TreeItemUid = preSelectedItemUid;
                    arg.TreeItemType = preSelectedItemType;
                    if (ChangedRegisterTreeItem != null)
                    {
                        ChangedRegisterTreeItem(this, arg);
                    }
                }

                // Forces a layout pass so the renamed, re-iconed or removed node shows at once.
                treeObjectList.UpdateLayout();
            }
        }

        /// <summary>
        /// Create object data to tree view 
        /// </summary>
        private void SetObjectItem(TreeItemData nvr, List<TreeItemData> deviceList, List<TreeItemData> cameraList)
        {
            #region Setting Previous Selected Item Tree
            // Reconciles the stored uid with the new data before building. A uid of 0 becomes the
            // NVR uid. A nonzero uid other than the NVR's is kept if a device or camera still has
            // it, and otherwise replaced by the last device's uid. With an empty device list the
            // uid is kept as is, and no node ends up selected.
            if (preSelectedItemUid == 0)
            {
                if (nvr != null)
                {
                    preSelectedItemUid = nvr.Object_uid;
                }
                else
                {
                    // Without an NVR there is no root to hang anything on, so the selection is
                    // reset and nothing is built.
                    preSelectedItemUid = 0;
                    return;
                }
            }
            else if (preSelectedItemUid != nvr.Object_uid)
            {
                if(deviceList.Count >0)
                    if (!deviceList.Any((obj => obj.Object_uid == preSelectedItemUid)))
                    {
                        if (cameraList == null || !cameraList.Any((obj => obj.Object_uid == preSelectedItemUid)))
                        {
                            // Example: the stored uid belonged to a camera that was just deleted,
                            // and devices D1 and D2 remain in that order; the stored uid becomes
                            // D2's. The list is still in the order GetAllDevices returned.
                            preSelectedItemUid = deviceList.Last().Object_uid;
                        }
                    }
            }
            #endregion
            // Everything below rebuilds from scratch, and any exception is logged and leaves the
            // tree as far as it got.
            treeObjectList.Items.Clear();
            try
            {
                #region Cretate Tree
                //Create Nvr Data
                if (preSelectedItemUid <= 0)
                {
                    preSelectedItemUid = nvr.Object_uid;
                }
                TreeViewItem nvritem;
                TreeViewItem HeaderItem = new TreeViewItem();
                // The root header gets type "NVR" in the TreeItem but "Root" as its Tag; the Tag
                // is what the selection handler reports.
                HeaderItem.Header = CreateTreeItem(nvr.ObjectName, "NVR", nvr.Object_uid, nvr.Object_p_uid,nvr.ObjectData);
                HeaderItem.Tag = "Root";
                HeaderItem.Name = nvr.Object_uid.ToString();
                nvritem = HeaderItem;
                // When the stored uid is the root, the node is marked selected, and the stored
                // name and type are refreshed from the new data.
                if (preSelectedItemUid == nvr.Object_uid)
                {
                    nvritem.IsSelected = true;
                    preSelectedItemUid = nvr.Object_uid;
                    preSelectedItemName = nvr.ObjectName;
                    preSelectedItemType = "Root";
                }
                
                nvritem.IsExpanded = true;//expand event
                treeObjectList.Items.Add(nvritem);
                // Devices are only listed when they have cameras, so with no devices or no cameras
                // the tree ends at the root.
                if (deviceList.Count == 0 || cameraList.Count == 0)
                {
                    return;
                }
                #region Create Device Tree
                // Sort device and with active index camera
                cameraList = cameraList.OrderBy(camera => camera.ActiveIndex).ToList<TreeItemData>();
                // Joins each device with each of its cameras that has a nonzero ActiveIndex. A
                // device appears once per such camera, ordered by that camera's index, and devices
                // with no cameras drop out of both joins.
                List<TreeItemData> SortDeviceTreeItemData =
                (from device in deviceList
                 join camera in cameraList
                     on device.Object_uid equals camera.Object_p_uid
                     where camera.ActiveIndex != 0
                     orderby camera.ActiveIndex ascending
                     select device).ToList<TreeItemData>();
                // Devices of cameras with ActiveIndex 0, in device-list order, appended after the
                // indexed ones.
                List<TreeItemData> nonSortDeviceList =
              (from device in deviceList
               join camera in cameraList
                   on device.Object_uid equals camera.Object_p_uid
                   where camera.ActiveIndex == 0
                   select device).ToList<TreeItemData>();
                // Example, with the device list ordered A, B, C: A has cameras with indices 3 and
                // 0, B one with index 1, C one with 0. The combined list is B, A, A, C, and the
                // dedupe below keeps B, A, C.
                deviceList.Clear();
                deviceList.AddRange(SortDeviceTreeItemData);
                deviceList.AddRange(nonSortDeviceList);
                // Keep Distinct device obj
                List<uint> isExistedDevice = new List<uint>();
                foreach (TreeItemData devicedata in deviceList)
                {
                    #region Only Camera connected device
                    if (isExistedDevice.Contains(devicedata.Object_uid) == false)
                    {
                        isExistedDevice.Add(devicedata.Object_uid);
                        IEnumerable<TreeItemData> childcamlist = cameraList.Where(obj => obj.Object_p_uid == devicedata.Object_uid);
                        if (childcamlist.Count<TreeItemData>() > 0)
                        {
                            TreeViewItem tembounditem;
                            TreeViewItem item = new TreeViewItem();
                            item.Header = CreateTreeItem(devicedata.ObjectName, "Device", devicedata.Object_uid, devicedata.Object_p_uid, devicedata.ObjectData);
                            item.Tag = "Device";
                            item.Name = devicedata.Object_uid.ToString();
                            // HeaderItem is reused here for the current device node; the ForEach
                            // lambdas below add to it before the next device replaces it.
                            HeaderItem = item;
                            if (preSelectedItemUid == devicedata.Object_uid)
                            {
                                HeaderItem.IsSelected = true;
                                preSelectedItemUid = devicedata.Object_uid;
                                preSelectedItemName = devicedata.ObjectName;
                                preSelectedItemType = "Device";
                            }
                            HeaderItem.IsExpanded = true; //Expand Event
                            nvritem.Items.Add(HeaderItem);
                            // Cameras with ActiveIndex above 0 are collected separately and added
                            // first, each group in cameraList's ascending order. Example: cameras
                            // with indices 0, 2, 1 end up as 1, 2, 0.
                            List<TreeViewItem> normalItemCollection = new List<TreeViewItem>();
                            List<TreeViewItem> sortItemCollection = new List<TreeViewItem>();
                            // Add Camera items
                            foreach (TreeItemData cameradata in cameraList)
                            {
                                if (cameradata.Object_p_uid == devicedata.Object_uid)
                                {
                                    TreeViewItem item1 = new TreeViewItem();
                                    item1.Header = CreateTreeItem(cameradata.ObjectName, "Camera", cameradata.Object_uid, cameradata.Object_p_uid, cameradata.ObjectData);
                                    item1.Tag = "Camera";
                                    item1.IsSelected = (preSelectedItemUid == cameradata.Object_uid) ? true : false;
                                    item1.Name = cameradata.Object_uid.ToString();
                                    tembounditem = item1;
                                    // Same selection bookkeeping as for the root and the devices,
                                    // so the stored name and type follow the camera's current
                                    // data.
                                    if (preSelectedItemUid == cameradata.Object_uid)
                                    {
                                        tembounditem.IsSelected = true;
                                        preSelectedItemUid = cameradata.Object_uid;
                                        preSelectedItemName = cameradata.ObjectName;
                                        preSelectedItemType = "Camera";
                                    }
                                    if (cameradata.ActiveIndex > 0)
                                    {
                                        sortItemCollection.Add(tembounditem);
                                    }
                                    else
                                    {
                                        normalItemCollection.Add(tembounditem);
                                    }
                                }
                            }
                            if (sortItemCollection.Count > 0)
                            {
                                sortItemCollection.ForEach(obj => HeaderItem.Items.Add(obj));
                            }
                            if (normalItemCollection.Count > 0)
                            {
                                normalItemCollection.ForEach(obj => HeaderItem.Items.Add(obj));
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // Logs the base exception's stack trace and the full exception. Nothing is
                // rethrown, so the tree keeps the nodes added so far.
                NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex), new object[0]);
            }
        }

        /// <summary>
        /// Header model for one node. Name concatenates name and uid with no separator, so "Cam1"
        /// and 12 give "Cam112". ImagePath is null for unit types that ItemStatus has no icon for.
        /// </summary>
        private TreeItem CreateTreeItem(string ObjectName, string type, uint ObjectUid, uint Objectpuid, VNP_BASE_UNIT unit)
        {
            return new TreeItem()
            {
                Name = ObjectName + ObjectUid ,
                ObjectName = ObjectName,
                ObjectUid = ObjectUid,
                ObjectPuid = Objectpuid,
                ObjectType = type,
                ImagePath = ItemStatus(unit)
            };
        }

        /// <summary>
        /// Maps a unit's type and status bit flags to an icon loaded from the Images resources of
        /// the SETUP_UI assembly. Each listed non-camera type uses the ONLINE bit alone to pick a
        /// _con or _dis icon. Any type not listed returns null without loading anything.
        /// </summary>
        private BitmapImage ItemStatus(VNP_BASE_UNIT unit)
        {
            string imagename = string.Empty;

            switch ((VNPE_DEVICE_TYPE)unit.type)
            {
                #region Raid Storage
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_RAID_STORAGE:
                    if ((unit.status & (int)UnitStatus.ONLINE) != 0)
                    {
                        imagename = "icon_storage_con.png";
                    }
                    else
                    {
                        imagename = "icon_storage_dis.png";
                    }
                    break;
                #endregion
                #region ED Device
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_EVENTDETECTOR:
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_PSEUD_EVENTDETECTOR:
                    if ((unit.status & (int)UnitStatus.ONLINE) != 0)
                    {
                        imagename = "icon_ed_con.png";
                    }
                    else
                    {
                        imagename = "icon_ed_dis.png";
                    }
                    break;
                #endregion
                #region Recorder Device
                // Recorders reuse the ED icons.
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_RECODER:
                    if ((unit.status & (int)UnitStatus.ONLINE) != 0)
                    {
                        imagename = "icon_ed_con.png";
                    }
                    else
                    {
                        imagename = "icon_ed_dis.png";
                    }
                    break;
                #endregion
                #region NCD Device
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_NETWORKCAMERADECODER:
                    if ((unit.status & (int)UnitStatus.ONLINE) != 0)
                    {
                        imagename = "icon_ncd_con.png";
                    }
                    else
                    {
                        imagename = "icon_ncd_dis.png";
                    }
                    break;
                #endregion
                #region Camera
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_CAMERA:
                    // The unit is cast to VNP_CAMERA to reach the camera-only fields.
                    VNP_CAMERA cam = unit as VNP_CAMERA;
                    // Units with bit value 32 set in unit_cap and a ptz_cap other than 256 use the
                    // icon_camera_p* names. All others go through the same tree of choices with
                    // the icon_camera_* names.
                    if ((cam.unit_cap & 32) != 0 && cam.ptz_cap != 256)
                    {
                        // Online with covert_on 0 leads to the recording, event and activation
                        // choices; offline or covert cameras fall to the else branch, which looks
                        // only at is_activated.
                        if ((cam.status & (int)UnitStatus.ONLINE) != 0 && cam.covert_on == 0)
                        {
                            if ((cam.status & (int)UnitStatus.RECORDING) != 0)
                            {
                                // Any of the seven event bits counts as an event. Example: with
                                // ONLINE, RECORDING and MOTIONDETECTED set and covert_on 0, this
                                // family gives icon_camera_pcsm.png and the other gives
                                // icon_camera_csm.png.
                                if ((cam.status & (int)UnitStatus.MOTIONDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.MOTIONDETECT_LAMP) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_ALARM) != 0 ||
                                    (cam.status & (int)UnitStatus.SENSORDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.VA_EVENT_CONDITION) != 0 ||
                                    (cam.status & (int)UnitStatus.UI_EVENT_OCCURED) != 0 || 
                                    (cam.status & (int)UnitStatus.EVENTCAM_TAMPERING) != 0)
                                {
                                    imagename = "icon_camera_pcsm.png";
                                }
                                else
                                {
                                    imagename = "icon_camera_pcm.png";
                                }
                            }
                            else
                            {
                                if ((cam.status & (int)UnitStatus.MOTIONDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.MOTIONDETECT_LAMP) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_ALARM) != 0 ||
                                    (cam.status & (int)UnitStatus.SENSORDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.VA_EVENT_CONDITION) != 0 ||
                                    (cam.status & (int)UnitStatus.UI_EVENT_OCCURED) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_TAMPERING) != 0)
                                {
                                    imagename = "icon_camera_pcs.png";
                                }
                                else
                                {
                                    // With no recording and no event bit, is_activated equal to 1
                                    // picks the icon ending in a, and any other value picks the
                                    // one ending in d.
                                    if (cam.is_activated == 1)
                                    {
                                        imagename = "icon_camera_pca.png";
                                    }
                                    else
                                    {
                                        imagename = "icon_camera_pcd.png";
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (cam.is_activated == 1)
                            {
                                imagename = "icon_camera_pda.png";
                            }
                            else
                            {
                                imagename = "icon_camera_pdd.png";
                            }
                        }

                    }
                    else
                    {
                        // Same decisions as the branch above, producing the icon_camera_* names.
                        if ((cam.status & (int)UnitStatus.ONLINE) != 0 && cam.covert_on == 0)
                        {
                            if ((cam.status & (int)UnitStatus.RECORDING) != 0)
                            {
                                if ((cam.status & (int)UnitStatus.MOTIONDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.MOTIONDETECT_LAMP) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_ALARM) != 0 ||
                                    (cam.status & (int)UnitStatus.SENSORDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.VA_EVENT_CONDITION) != 0 ||
                                    (cam.status & (int)UnitStatus.UI_EVENT_OCCURED) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_TAMPERING) != 0)
                                {
                                    imagename = "icon_camera_csm.png";
                                }
                                else
                                {
                                    imagename = "icon_camera_cm.png";
                                }
                            }
                            else
                            {
                                if ((cam.status & (int)UnitStatus.MOTIONDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.MOTIONDETECT_LAMP) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_ALARM) != 0 ||
                                    (cam.status & (int)UnitStatus.SENSORDETECTED) != 0 ||
                                    (cam.status & (int)UnitStatus.VA_EVENT_CONDITION) != 0 ||
                                    (cam.status & (int)UnitStatus.UI_EVENT_OCCURED) != 0 ||
                                    (cam.status & (int)UnitStatus.EVENTCAM_TAMPERING) != 0)
                                {
                                    imagename = "icon_camera_cs.png";
                                }
                                else
                                {
                                    if (cam.is_activated == 1)
                                    {
                                        imagename = "icon_camera_ca.png";
                                    }
                                    else
                                    {
                                        imagename = "icon_camera_cd.png";
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (cam.is_activated == 1)
                            {
                                imagename = "icon_camera_da.png";
                            }
                            else
                            {
                                imagename = "icon_camera_dd.png";
                            }
                        }
                    }
                    break;
                #endregion
                default:
                    return null;
            }
            
            // Relative resource path into the SETUP_UI assembly; for example, an online RAID
            // storage gives "SETUP_UI;component/Images/icon_storage_con.png".
            string uri = string.Format("SETUP_UI;component/Images/{0}", imagename);
            // The resource is read through Application.GetResourceStream, and its stream becomes
            // the source of a new bitmap.
            StreamResourceInfo sri = Application.GetResourceStream(new Uri(uri, UriKind.RelativeOrAbsolute));

            BitmapImage bitmap = new BitmapImage();
            bitmap.SetSource(sri.Stream);

            return bitmap;
        }

        #endregion

        #region Open Page

        /// <summary>
        /// Open Page
        /// </summary>
        public void OpenPage()
        {
            // Rebuilds without touching the stored uid, so the node selected before is reselected,
            // even if another instance chose it, since the fields are static. Exceptions from
            // reading the data or building are swallowed, leaving the tree in whatever state it
            // reached.
            try
            {
                treeObjectList.Items.Clear();
                TreeItemData nvrdata = GetTreeItemNVR();
                List<TreeItemData> devicedata = GetTreeItemDevice();
                List<TreeItemData> camerdata = GetTreeItemCamera();
                SetObjectItem(nvrdata, devicedata, camerdata);
            }
            catch
            {
            }
        }

        private void ClosePage()
        {
        }

        #endregion

        #region Selected NVR Item 
        /// <summary>
        /// Select Root Item in the Device Tree
        /// </summary>
        public void SelectedItemRoot()
        {
            // Switches the stored selection to the NVR and notifies listeners. No tree node's
            // IsSelected flag is set here, so the visible highlight does not move.
            Common.Common common = Common.Common.Instance();
            TreeItemData itemdata = common.GetTreeItemNVR();
            preSelectedItemUid = itemdata.Object_uid;
            preSelectedItemName = itemdata.ObjectName;
            preSelectedItemType = "Root";
            //"Root" = nvr, "Device" = device, "Camera" = camera
            ChangedRegisterTreeItemEventArg arg = new ChangedRegisterTreeItemEventArg();
            arg.TreeItemName = preSelectedItemName;
            arg.TreeItemUid = preSelectedItemUid;
            arg.TreeItemType = preSelectedItemType;
            if (ChangedRegisterTreeItem != null)
            {
                ChangedRegisterTreeItem(this, arg);
            }
        }

        private void SelectedItem()
        {
            // Re-announces the stored selection. A uid of 0 means nothing has been chosen, so no
            // event is raised.
            if (preSelectedItemUid > 0)
            {
                ChangedRegisterTreeItemEventArg arg = new ChangedRegisterTreeItemEventArg();
                arg.TreeItemName = preSelectedItemName;
                arg.TreeItemUid = preSelectedItemUid;
                arg.TreeItemType = preSelectedItemType;
                if (ChangedRegisterTreeItem != null)
                {
                    ChangedRegisterTreeItem(this, arg);
                }
            }
        }

        #endregion
        
    }
}
