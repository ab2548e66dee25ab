/*
 * Shows MainSystem's cameras as rows in a ListBox and reports selection and add/remove button
 * state to its owner through events. When the control loads, or when SetChangeCameraInfo is
 * called, GetTreeItemCamera wraps each camera in a TreeItemData. SetObjectItem then puts active
 * cameras first and either rebuilds the ListBox rows or updates the existing TreeItems in place.
 * ItemStatus chooses a status icon from a unit's type and status bits and loads it as an embedded
 * image. A click in the list raises ChangedRegisterTreeItem for the TreeItem under the pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using System.Collections.Generic;
using DataMan.Enumerations;
using DataMan.Structs;
using System.Linq;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using SETUP_UI.Common.CommonControl;


namespace SETUP_UI.HardwareSetup.Activation.ViewModel
{
    public partial class DeviceView : UserControl
    {
        /// <summary>
        /// Shared MainSystem instance that supplies the camera list.
        /// </summary>
        private MainSystem mainSystem = MainSystem.Instance();
        public DeviceView()
        {
            InitializeComponent();
            // The list is filled once the control has loaded, not in the constructor.
            this.Loaded += new RoutedEventHandler(DeviceView_Loaded);
        }
        /// <summary>
        /// Reorders the caller's list in place, then syncs the ListBox to it. Cameras with a
        /// nonzero ActiveIndex come first in ascending order, followed by those with ActiveIndex 0.
        /// For example, indices [0, 3, 1, 0] become [1, 3, 0, 0].
        /// </summary>
        private void SetObjectItem(List<TreeItemData> cameraList)
        {
            List<TreeItemData> ItemsSource = cameraList.Where(camera => camera.ActiveIndex != 0).OrderBy(camera => camera.ActiveIndex).ToList();
            // Every element here has ActiveIndex 0, and OrderBy is stable, so these cameras keep
            // their original relative order.
            List<TreeItemData> LocalSource = cameraList.Where(camera => camera.ActiveIndex == 0).OrderBy(camera => camera.ActiveIndex).ToList();
            // Both filtered lists were already materialized by ToList, so clearing the source list
            // does not empty them.
            cameraList.Clear();
            cameraList.AddRange(ItemsSource);
            cameraList.AddRange(LocalSource);
            // A different count means cameras were added or removed, so every row is rebuilt. With
            // an equal count, rows are matched by position and updated in place, which keeps the
            // existing ListBoxItem controls.
            if (cameraList.Count != ObjectList.Items.Count)
            {
                ObjectList.Items.Clear();
                foreach (TreeItemData camera in cameraList)
                {
                    // The "Camera" tag is the text that SelectedItemChanged reports as the item
                    // type.
                    ListBoxItem listboxitem = new ListBoxItem() { Content = CreateTreeItem(camera.ObjectName, camera.Object_uid, camera.Object_p_uid, camera.ObjectData), Tag = "Camera" };
                    ObjectList.Items.Add(listboxitem);
                }
            }
            else
            {
                // Matching is by position: row i takes sorted camera i, so a camera can show up in
                // a different row after reordering.
                for (int index = 0; index < ObjectList.Items.Count; index++)
                {
                    var listBoxItem = ObjectList.Items[index] as ListBoxItem;
                    TreeItem item = listBoxItem.Content as TreeItem;
                    item.ActiveIndex = cameraList[index].ActiveIndex;
                    item.ObjectUid = cameraList[index].Object_uid;
                    item.ObjectName = cameraList[index].ObjectName;
                    item.ObjectStatus = cameraList[index].ObjectStatus;
                    item.ObjectPuid = cameraList[index].Object_p_uid;
                    item.ObjectDisk = cameraList[index].ObjectDisk;
                    // The icon is reloaded from resources for every row on each update.
                    item.ImagePath = ItemStatus(cameraList[index].ObjectData);
                }
                ObjectList.UpdateLayout();
            }
            // Button states are: only active cameras gives add off and remove on; only ActiveIndex
            // 0 gives add on and remove off; a mix gives both on. An empty list raises no event,
            // and the buttons keep their previous state.
            if (cameraList.Count != 0 && LocalSource.Count == 0)
            {
                ChangeButtonEnableEventArg e= new ChangeButtonEnableEventArg();
                e.AddButtonStatus = false;
                e.RemoveButtonStatus = true;
                ChangeButtonEnable(this, e);
            }
            else if(cameraList.Count != 0 && ItemsSource.Count == 0)
            {
                ChangeButtonEnableEventArg e= new ChangeButtonEnableEventArg();
                e.AddButtonStatus = true;
                e.RemoveButtonStatus = false;
                ChangeButtonEnable(this, e);
            }
            else if (cameraList.Count != 0)
            {
                ChangeButtonEnableEventArg e= new ChangeButtonEnableEventArg();
                e.AddButtonStatus = true;
                e.RemoveButtonStatus = true;
                ChangeButtonEnable(this, e);
            }
        }

        /// <summary>
        /// Builds one row control. Name joins the name and uid, so "Cam1" with uid 7 gives "Cam17".
        /// ActiveIndex, status and disk are not set here; only the in-place update path in
        /// SetObjectItem assigns them.
        /// </summary>
        private TreeItem CreateTreeItem(string ObjectName, uint ObjectUid, uint Objectpuid, VNP_BASE_UNIT unit)
        {
            TreeItem item = new TreeItem()
            {
                Name = ObjectName + ObjectUid,
                ObjectName = ObjectName,
                ObjectUid = ObjectUid,
                ObjectPuid = Objectpuid,
                ImagePath = ItemStatus(unit)
            };
            return item;
        }
        /// <summary>
        /// Maps a unit to an icon image using its type and status bits. The five handled types get
        /// an icon; any other type returns null.
        /// </summary>
        private BitmapImage ItemStatus(VNP_BASE_UNIT unit)
        {
            string propertyName = string.Empty;
            // Each non-camera case tests one connected bit from a status enumeration. LOCAL and
            // NVR share a case and use the same icons as DEVICE.
            switch ((VNPE_DEVICE_TYPE)unit.type)
            {
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_SERVER:
                    if ((unit.status & (int)VNPE_STORAGE_STATUS.VNPE_STORAGE_STATUS_CONNECTED) != 0)
                        propertyName = "icon_storage_con.png";
                    else
                        propertyName = "icon_storage_dis.png";
                    break;
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_LOCAL:
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_NVR:
                    if ((unit.status & (int)VNPE_LOCAL_STATUS.VNPE_LOCAL_STATUS_CONNECTED) != 0)
                        propertyName = "icon_ed_con.png";
                    else
                        propertyName = "icon_ed_dis.png";
                    break;
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_DEVICE:
                    if ((unit.status & (int)VNPE_DEVICE_STATUS.VNPE_DEVICE_STATUS_CONNECTED) != 0)
                        propertyName = "icon_ed_con.png";
                    else
                        propertyName = "icon_ed_dis.png";
                    break;
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_CLIENT:
                    // Client units are tested with VNPE_CLIENT_STATUS_CONNECTED, taken from the
                    // device status enumeration.
                    if ((unit.status & (int)VNPE_DEVICE_STATUS.VNPE_CLIENT_STATUS_CONNECTED) != 0)
                        propertyName = "icon_ncd_con.png";
                    else
                        propertyName = "icon_ncd_dis.png";

                    break;
                case VNPE_DEVICE_TYPE.VNPE_DEVICE_TYPE_CAMERA:
                    VNP_CAMERA camera = unit as VNP_CAMERA;
                    // Cameras that have the PTZ capability bit and a ptz_cap not exactly equal to
                    // ABS get the "pc"/"pd" icons, and all others get the plain "c"/"d" icons.
                    // Both branches then apply the same rules: connected and not covert plus
                    // recording gives "sm" with an alarm flag or "m" without one; connected and
                    // not recording gives "s" with an alarm flag, else "a" or "d" by activation.
                    if (((camera.unit_cap & (int)VNPE_DEVICE_CAPABILITY.VNPE_DEVICE_CAPABILITY_PTZ) != 0) && (camera.ptz_cap != (int)VNPE_PTZ_CAPABILITY.VNPE_PTZ_CAPABILITY_ABS))
                    {
                        // A nonzero covert_on is treated like a disconnected camera, so the icon
                        // shows only the activation state.
                        if (((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_CONNECTED) != 0) && (camera.covert_on == 0))
                        {
                            if ((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_RECORDING) != 0)
                            {
                                // Any one of these seven event or fault flags picks the same alarm
                                // icon; the flags are not told apart.
                                if ((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_MOTION) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_VIDEO_LOST) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_TAMPERING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_STABLE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ENOUGH_ARCHIVE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_ARCHIVE_WRITING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ALLOWED_CODEC) != 0)
                                {
                                    propertyName = "icon_camera_pcsm.png";
                                }
                                else
                                    propertyName = "icon_camera_pcm.png";
                            }
                            else
                            {
                                if ((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_MOTION) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_VIDEO_LOST) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_TAMPERING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_STABLE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ENOUGH_ARCHIVE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_ARCHIVE_WRITING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ALLOWED_CODEC) != 0)
                                {
                                    propertyName = "icon_camera_pcs.png";
                                }
                                else
                                {
                                    // is_activated must equal exactly 1; any other value gives the
                                    // deactivated icon.
                                    if (camera.is_activated==1)
                                        propertyName = "icon_camera_pca.png";
                                    else
                                        propertyName = "icon_camera_pcd.png";
                                }
                            }
                        }
                        else
                        {
                            if (camera.is_activated == 1)
                                propertyName = "icon_camera_pda.png";
                            else
                                propertyName = "icon_camera_pdd.png";
                        }
                    }
                    else
                    {
                        // Same rules as the PTZ branch, but with the plain camera icons.
                        if (((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_CONNECTED) != 0) && (camera.covert_on == 0))
                        {
                            if ((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_RECORDING) != 0)
                            {
                                if ((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_MOTION) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_VIDEO_LOST) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_TAMPERING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_STABLE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ENOUGH_ARCHIVE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_ARCHIVE_WRITING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ALLOWED_CODEC) != 0)
                                {
                                    propertyName = "icon_camera_csm.png";
                                }
                                else
                                    propertyName = "icon_camera_cm.png";
                            }
                            else
                            {
                                if ((camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_MOTION) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_VIDEO_LOST) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_DETECTING_TAMPERING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_STABLE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ENOUGH_ARCHIVE) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_ARCHIVE_WRITING) != 0 ||
                                    (camera.status & (int)VNPE_CAMERA_STATUS.VNPE_CAMERA_STATUS_NOT_ALLOWED_CODEC) != 0)
                                {
                                    propertyName = "icon_camera_cs.png";
                                }
                                else
                                {
                                    if (camera.is_activated == 1)
                                        propertyName = "icon_camera_ca.png";
                                    else
                                        propertyName = "icon_camera_cd.png";
                                }
                            }
                        }
                        else
                        {
                            if (camera.is_activated == 1)
                                propertyName = "icon_camera_da.png";
                            else
                                propertyName = "icon_camera_dd.png";
                        }
                    }
                    break;
                default:
                    return null;
    }

            // Builds a pack-relative URI into this assembly's Images folder, for example
            // "SETUP_UI;component/Images/icon_ed_con.png".
            string resourceName = string.Format("SETUP_UI;component/Images/{0}", propertyName);
            // GetResourceStream returns null if no resource has this name.
            StreamResourceInfo ImageInfo = Application.GetResourceStream(new Uri(resourceName, UriKind.Relative));
            BitmapImage source = new BitmapImage();
            source.SetSource(ImageInfo.Stream);
            return source;
        }
        /// <summary>
        /// Returns null when MainSystem or its camera list is null; otherwise returns one
        /// TreeItemData per unit. An empty result makes SetObjectItem clear the ListBox only if it
        /// still had rows.
        /// </summary>
        public List<TreeItemData> GetTreeItemCamera()
        {
            if (mainSystem == null) return null;
            List<VNP_BASE_UNIT> itemsList = mainSystem.GetAllCameras();
            if (itemsList == null) return null;

            List<TreeItemData> itemdata = new List<TreeItemData>();
            List<VNP_BASE_UNIT> camerasList = itemsList.ToList();

            // The foreach casts each unit to VNP_CAMERA, so a unit of any other class throws
            // InvalidCastException.
            foreach (VNP_CAMERA camera in camerasList)
            {
                TreeItemData item = new TreeItemData(camera);
                itemdata.Add(item);
            }
            return itemdata;
        }


        /// <summary>
        /// Refresh entry point for the owner that does the same work as the Loaded handler; a null
        /// camera list leaves the ListBox unchanged.
        /// </summary>
        public void SetChangeCameraInfo()
        {
            List<TreeItemData> itemdata = GetTreeItemCamera();

            if (itemdata!=null)
                this.SetObjectItem(itemdata);
        }
        /// <summary>
        /// load complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceView_Loaded(object sender, RoutedEventArgs e)
        {
            List<TreeItemData> itemdata = GetTreeItemCamera();

            if (itemdata!=null)
                this.SetObjectItem(itemdata);
        }

        #region Event
        /// <summary>
        /// Raised with the clicked row's name, uid and tag text.
        /// </summary>
        public event ChangedRegisterTreeItemEventHanlder ChangedRegisterTreeItem;
        /// <summary>
        /// Raised from SetObjectItem with the add and remove enabled flags.
        /// </summary>
        public event ChangeButtonEnableEventHandler ChangeButtonEnable;
        #endregion
        /// <summary>
        /// Selected Item Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedItemChanged(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point, taken relative to the whole host by GetPosition(null),
            // against ObjectList to get the elements under the pointer.
            IEnumerable<UIElement> arr = System.Windows.Media.VisualTreeHelper.FindElementsInHostCoordinates(e.GetPosition(null), ObjectList);
            if (arr != null)
            {
                TreeItem item = arr.Where(c => c is TreeItem).OfType<TreeItem>().FirstOrDefault();
                ListBoxItem listittem = arr.Where(v => v is ListBoxItem).OfType<ListBoxItem>().FirstOrDefault();

                // A TreeItem and a ListBoxItem must both be under the pointer, so clicks on empty
                // list space raise nothing.
                if (item != null && listittem != null)
                {
                    ChangedRegisterTreeItemEventArg args = new ChangedRegisterTreeItemEventArg();
                    args.TreeItemName = item.ObjectName;
                    args.TreeItemUid = item.ObjectUid;
                    // Every row built by SetObjectItem has the tag "Camera".
                    args.TreeItemType = listittem.Tag.ToString();
                    if (ChangedRegisterTreeItem != null)
                        ChangedRegisterTreeItem(this, args);
                }
            }
        }

    }
}
