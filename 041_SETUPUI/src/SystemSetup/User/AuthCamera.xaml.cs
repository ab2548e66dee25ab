/*
 * Shows every camera as a checkbox, ticks the ones already authorized for the group that
 * SelectedUID resolves to, and on Apply sends the ticked camera uids back through DataManObj.
 * SelectedUID must be set before the window loads, because both the Loaded handler and
 * OKButton_Click resolve it through the shared MainSystem instance. Each checkbox stores its
 * camera uid as a string in Tag, and OKButton_Click parses that back into a uint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using LangLib_SL;
using DataMan.Structs;
using DataMan.Utility;
using DataMan;
using SETUP_UI.Common.Main;

namespace SETUP_UI.SystemSetup.User
{
    public partial class AuthCamera : ChildWindow
    {
        /// <summary>
        /// Uid of the object whose camera permissions are edited. When it resolves to no object,
        /// loading and applying both stop early.
        /// </summary>
        public uint SelectedUID { get; set; }

        MainSystem mainSystem = MainSystem.Instance();

        public AuthCamera()
        {
            InitializeComponent();
            this.Loaded += AuthCamera_Loaded;
            btnAllSelect.Click += btnAllSelect_Click;
            this.Closed += new EventHandler(AuthCamera_Closed);
            SetLanguage();
        }

        public void SetLanguage()
        {
            this.Title = MultilingualOperation.GetTransText("Camera use permission");
            OKButton.Content = MultilingualOperation.GetTransText("Apply");
            CancelButton.Content = MultilingualOperation.GetTransText("Close");
            btnAllSelect.Content = MultilingualOperation.GetTransText("Select All");
        }

        void AuthCamera_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the whole list and sets every box to one value. If any box is unchecked, all
        /// become checked; otherwise all become unchecked. For example, with 5 items and 3 checked,
        /// 5 &gt; 3 gives true, and with all 5 checked every box is cleared.
        /// </summary>
        void btnAllSelect_Click(object sender, RoutedEventArgs e)
        {
            var selected = lbAuthCamera.Items.Where(obj => (obj as CheckBox).IsChecked == true);
            
            bool bValue = lbAuthCamera.Items.Count > selected.Count() ? true : false;

            List<VNP_BASE_UNIT> collections = mainSystem.GetAllCameras();
            // Cameras with a nonzero activate_index come first in ascending order, followed by
            // those at 0. For example, indexes 3,0,1,0 give 1,3,0,0. OrderBy is stable, so the
            // zero-index cameras keep their original relative order.
            List<VNP_BASE_UNIT> active_cams = collections.Where(camera => ((camera as VNP_CAMERA).activate_index != 0)).OrderBy(camera => (camera as VNP_CAMERA).activate_index).ToList();
            List<VNP_BASE_UNIT> inactive_cams = collections.Where(camera => ((camera as VNP_CAMERA).activate_index == 0)).OrderBy(camera => (camera as VNP_CAMERA).activate_index).ToList();

            collections.Clear();
            collections.AddRange(active_cams);
            collections.AddRange(inactive_cams);

            lbAuthCamera.Items.Clear();
            collections.ForEach(camera =>
            {
                lbAuthCamera.Items.Add(new CheckBox() { Content = ObjectByteArrayConverter.ByteArrayToString(camera.name), Tag = camera.uid.ToString(), IsChecked = bValue });
            });
            
        }

        private void AuthCamera_Loaded(object sender, RoutedEventArgs e)
        {
            VNP_BASE_UNIT selectedObject = mainSystem.GetObject(SelectedUID);

            if (selectedObject == null)
                return;

            // For an object of type 34 its own uid is the group uid; for any other type the
            // parent's uid is used.
            uint groupuid = selectedObject.type == 34 ? selectedObject.uid : selectedObject.parent_l_uid;

            List<uint> authcamuid = mainSystem.DataManObj.GetAllAuthCamera(2, groupuid);
            // A null permission list leaves the list box unfilled, so Apply would then save an
            // empty selection.
            if(authcamuid == null)
            {
                return;
            }

            List<VNP_BASE_UNIT> collections = mainSystem.GetAllCameras();
            List<VNP_BASE_UNIT> active_cams = collections.Where(camera => ((camera as VNP_CAMERA).activate_index != 0)).OrderBy(camera => (camera as VNP_CAMERA).activate_index).ToList();
            List<VNP_BASE_UNIT> inactive_cams = collections.Where(camera => ((camera as VNP_CAMERA).activate_index == 0)).OrderBy(camera => (camera as VNP_CAMERA).activate_index).ToList();

            collections.Clear();
            collections.AddRange(active_cams);
            collections.AddRange(inactive_cams);

            lbAuthCamera.Items.Clear();

            foreach (VNP_BASE_UNIT item in collections)
            {
                CheckBox chk = new CheckBox() { Content = ObjectByteArrayConverter.ByteArrayToString(item.name), Tag = item.uid.ToString()};

                // A camera is ticked only when its uid appears among the group's authorized camera
                // uids.
                chk.IsChecked = authcamuid.Contains(item.uid) ? true : false;

                ToolTipService.SetToolTip(chk, ObjectByteArrayConverter.ByteArrayToString(item.name));

                lbAuthCamera.Items.Add(chk);
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            VNP_BASE_UNIT vnpBase = mainSystem.GetObject(SelectedUID);

            if (vnpBase == null)
                return;

            // For type 33 the parent object is used instead. The result is then treated as a
            // VNP_USER.
            if (vnpBase.type == 33)
                vnpBase = mainSystem.GetObject(vnpBase.parent_l_uid);

            int iCount = 0;

            List<uint> lauthcam = new List<uint>();

            VNP_USER vnpUser = vnpBase as VNP_USER;
            
            foreach (CheckBox item in lbAuthCamera.Items)
            {
                if (item.IsChecked == true)
                {
                    lauthcam.Add(Convert.ToUInt32(item.Tag));
                    iCount++;
                }
            }

            // The count kept on the user always matches the number of uids sent in the following
            // request.
            vnpUser.auth_cam_count = (uint)iCount;
 
            mainSystem.DataManObj.RequestChangeUserGroup(2, vnpUser, lauthcam);

            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
