/*
 * Code-behind for the camera activation page, which moves cameras between a device tree
 * (uc_DeviceView) and an activation grid (uc_CameraDataGrid) and then writes the result to the
 * NVR. Selecting a tree item and clicking Add or Remove change only the grid, and the grid's
 * ChangeButtonEnable event can override both buttons. Apply copies the grid into the NVR object's
 * camera_activate array, sends a change request, and disables the buttons while it waits.
 * main_UIEvent handles the reply, rebuilding the grid and re-enabling the controls. It receives UI
 * events only between OpenPage and ClosePage, so those calls must be paired.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonClassLibrary.CommonWindow;
using DataMan.Structs;
using SETUP_UI.Common;
using SETUP_UI.Common.CommonControl;
using SETUP_UI.Common.Main;
using SETUP_UI.HardwareSetup.Activation.ViewModel;
using System.Linq;

namespace SETUP_UI.HardwareSetup.Activation
{
    public partial class ActivationPage : Page, ISubPage
    {
        #region [Dependency property]
        /// <summary>
        /// The default "Camera Activation" is shown until SetLanguage replaces it with the
        /// translated text.
        /// </summary>
        public static readonly DependencyProperty CameraActivationNameProperty =
            DependencyProperty.Register("CameraActivationName", typeof(string), typeof(ActivationPage), new PropertyMetadata("Camera Activation"));

        public string CameraActivationName
        {
            get { return (string)GetValue(CameraActivationNameProperty); }
            set
            {
                SetValue(CameraActivationNameProperty, value);
            }
        }
        #endregion

        #region [private fields]

        private readonly ActivationSystem activtionSystem = ActivationSystem.Instance();
        private readonly MainSystem mainSystem = MainSystem.Instance();

        /// <summary>
        /// Set by DeviceView_Changed for every selected tree item, including items that are not
        /// cameras.
        /// </summary>
        private UInt32 selectItemUid;

        private string selectItemName = string.Empty;
        private bool isActiveAddEnable;
        private bool isActiveRemoveEnable;

        #endregion


        #region [constructor]

        public ActivationPage()
        {
            InitializeComponent();

            // Control handlers are wired once per page instance here, while the MainSystem UI
            // event is hooked in OpenPage so it can be removed when the page closes.
            this.uc_DeviceView.ChangedRegisterTreeItem += DeviceView_Changed;
            uc_DeviceView.ChangeButtonEnable += ChangeButtonEnable;
            btn_ActiveAdd.Click += btn_ActiveAdd_Click;
            btn_ActiveRemove.Click += btn_ActiveRemove_Click;
            btn_Apply.Click += btn_Apply_Click;
            btn_Down.Click += btn_Down_Click;
            btn_Up.Click += btn_Up_Click;


        }
        #endregion
        #region [private methods]
        /// <summary>
        /// An NVR change (an OK reply or an event) rebuilds the grid and tree from fresh data,
        /// re-enables Apply, Up and Down, and ends the wait begun in btn_Apply_Click. Add and
        /// Remove stay disabled until a selection or the grid's ChangeButtonEnable event turns them
        /// back on. A camera change only refreshes the tree.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.NvrChange_OK:
                case UI_RESPONSE.NvrChange_Event:
                    this.uc_CameraDataGrid.CreateActiveCamera();
                    this.uc_DeviceView.SetChangeCameraInfo();
                    this.btn_Apply.IsEnabled = true;
                    this.btn_Down.IsEnabled = true;
                    this.btn_Up.IsEnabled = true;
                    this.mainSystem.WaitEnd(); ;
                    break;
                case UI_RESPONSE.CameraChange_OK:
                case UI_RESPONSE.CameraChange_Event:
                    this.uc_DeviceView.SetChangeCameraInfo();
                    break;
                default:
                    break;
            }
        }

        #region [event handling]

        /// <summary>
        /// deviceView 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceView_Changed(object sender, ChangedRegisterTreeItemEventArg e)
        {

            selectItemName = e.TreeItemName;
            selectItemUid = e.TreeItemUid;
            if (e.TreeItemType == "Camera")
            {
                // If the check returns true for the camera's name, Add is disabled; otherwise Add
                // is enabled.
                var flag = this.activtionSystem.ActivateCameraCheck(selectItemName);

                if (flag)
                {
                    this.btn_ActiveAdd.IsEnabled = false;
                }
                else
                {
                    this.btn_ActiveAdd.IsEnabled = true;
                }
            }
            else
            {
                // For a non-camera item, only a message is shown and the Add button keeps its
                // previous state.
                WindowManager.ShowWindow(ButtonType.OK, WindowType.MessageBox, "Please select a camera to activate.");
            }
        }

        private void ChangeButtonEnable(object sender, ChangeButtonEnableEventArg e)
        {
            this.btn_ActiveAdd.IsEnabled = e.AddButtonStatus;
            this.btn_ActiveRemove.IsEnabled = e.RemoveButtonStatus;
        }

        /// <summary>
        /// Up buttonClick핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Up_Click(object sender, RoutedEventArgs e)
        {
            // Up passes 1 and Down passes 2 to the same grid method.
            this.uc_CameraDataGrid.SelectCameraIndexChanged(1);
        }

        /// <summary>
        /// Down buttonClick핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Down_Click(object sender, RoutedEventArgs e)
        {
            this.uc_CameraDataGrid.SelectCameraIndexChanged(2);
        }

        /// <summary>
        /// 카메라 추가 버튼 비짓 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ActiveAdd_Click(object sender, RoutedEventArgs e)
        {
            // addFlag turns true if at least one selected item is accepted by the grid. The
            // "already exists" message appears only when every selected item was rejected.
            bool addFlag = false;

            if (this.uc_DeviceView.ObjectList.SelectedItems.Count > 0)
            {
                foreach (ListBoxItem item in this.uc_DeviceView.ObjectList.SelectedItems)
                {
                    var tmp = item.Content as TreeItem;
                    if (this.uc_CameraDataGrid.AddActivateDevice(tmp.ObjectName, tmp.ObjectUid))
                    {
                        addFlag = true;
                    }
                }

            }
            else
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.MessageBox, "Please select a camera to activate.");
                return;
            }

            if (!addFlag)
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.MessageBox, "The same item already exists.");
            }
            else
            {
                if (!this.btn_ActiveRemove.IsEnabled)
                {
                    this.btn_ActiveRemove.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 카메라 제거
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ActiveRemove_Click(object sender, RoutedEventArgs e)
        {
            // The query keeps the CameraUid of each selected row whose uid converts to a positive
            // integer. For example, "12" is kept and "0" is skipped. The query is deferred, so it
            // runs again for Count() and ToList().
            var check = this.uc_CameraDataGrid.cameradataGrid.SelectedItems.Cast<CameraDataSource>().Select(obj => new { obj, uid = obj.CameraUid }).Where(b => Convert.ToInt32(b.uid) > 0).Select(b => b.uid);

            if (check.Count() > 0)
            {

                // ToList takes a snapshot of the uids before any row is deleted, so changes to
                // SelectedItems during deletion do not affect this loop.
                foreach (var item in check.ToList() )
                {
                    this.uc_CameraDataGrid.DeleteActivateDevice(item);
                }

                if (!this.btn_ActiveAdd.IsEnabled)
                {
                    this.btn_ActiveAdd.IsEnabled = true;
                }
            }
            else
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.MessageBox, "Please select a camera to deactivate.");
            }
        }

        /// <summary>
        /// 즉각용
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // The wait indicator stays up until main_UIEvent receives an NVR change reply and
            // calls WaitEnd.
            this.mainSystem.WaitStart();
            var itemCollection = this.uc_CameraDataGrid.ActivateCamera();

            var changeObj = this.mainSystem.GetObject(9u) as VNP_NVR;

            // Each channel index reads the grid row at the same position, so the collection needs
            // at least MaxChannel entries. A "Deactivated" row with uid "0" clears the slot, a
            // "reserved" row leaves the NVR's current value in place, and any other row stores its
            // parsed uid. For example, uid "17" becomes camera_activate[i] = 17.
            for (var i = 0; i < mainSystem.MaxChannel; i++)
            {
                if (itemCollection[i].CameraName == "Deactivated" && itemCollection[i].CameraUid == "0")
                {
                    changeObj.camera_activate[i] = 0;
                }
                else if (itemCollection[i].CameraName == "reserved")
                {
                    continue;
                }
                else
                {
                    changeObj.camera_activate[i] = Convert.ToUInt32(itemCollection[i].CameraUid);
                }
            }

            // All editing controls are disabled so the grid cannot change while the request is
            // pending. main_UIEvent re-enables Apply, Up and Down.
            this.btn_ActiveAdd.IsEnabled = false;
            this.btn_ActiveRemove.IsEnabled = false;
            this.btn_Apply.IsEnabled = false;
            this.btn_Down.IsEnabled = false;
            this.btn_Up.IsEnabled = false;

            this.mainSystem.DataManObj.RequestChangeObject(0x00000002, changeObj, (byte)29);


        }

        #endregion


        #region [ISubPage Implements]

		/// <summary>
        /// 페이지가 활성화 될때
        /// </summary>
        public void OpenPage()
        {
            this.SetLanguage();

            // ClosePage removes this handler using a new delegate instance. That works because
            // delegates compare equal when their target and method match.
            this.mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);

            this.uc_CameraDataGrid.CreateActiveCamera();
            this.uc_DeviceView.SetChangeCameraInfo();
        }



        public void ClosePage()
        {
            this.mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }


        public void SetLanguage()
        {
            this.tbCameraActivationTitle.Text = LangLib_SL.MultilingualOperation.GetTransText("Camera Activation");
            this.btn_Apply.Content = LangLib_SL.MultilingualOperation.GetTransText("Apply");

            // The header indexes assume the grid's first two columns are the number and camera
            // columns.
            this.uc_CameraDataGrid.cameradataGrid.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            this.uc_CameraDataGrid.cameradataGrid.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera");

            // The translated template must keep its {0} placeholder, because the count from
            // ActiveCameraIndex is formatted into it.
            this.tbActivateCameraMsg.Text = string.Format(LangLib_SL.MultilingualOperation.GetTransText("Total number of cameras to activate: {0}"),activtionSystem.ActiveCameraIndex());
            this.tb_umberofcameras.Text = "";


            // Writes through the dependency property, so anything bound to CameraActivationName
            // picks up the translated title.
            this.CameraActivationName = LangLib_SL.MultilingualOperation.GetTransText("Camera Activation");
        }
        #endregion

        #endregion
    }
}
