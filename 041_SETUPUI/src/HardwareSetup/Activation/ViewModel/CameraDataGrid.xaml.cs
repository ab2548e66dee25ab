/*
 * Shows one grid row per NVR channel, up to MainSystem.MaxChannel, each holding the name and uid
 * of the camera activated on that channel, read from the NVR's camera_activate table through the
 * MainSystem singleton. CreateActiveCamera binds a fresh collection to the grid. The rename, add,
 * delete, read and move methods then cast ItemsSource back to
 * ObservableCollection<CameraDataSource>, so they rely on that binding already being in place.
 * Moving a selection up or down swaps names and uids between fixed rows instead of reordering the
 * collection, so each row's ItemNo keeps naming its channel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using System.Linq;
using DataMan.Utility;


namespace SETUP_UI.HardwareSetup.Activation.ViewModel
{
    public partial class CameraDataGrid : System.Windows.Controls.UserControl
    {
        #region Member Variable
        /// <summary>
        /// Rows newly selected in the most recent selection change, refilled by
        /// cameradataGrid_SelectionChanged.
        /// </summary>
        private ObservableCollection<CameraDataSource> SItems = new ObservableCollection<CameraDataSource>();
        /// <summary>
        /// Live reference to the grid's SelectedItems, set on the first selection change and read
        /// by SelectItmes.
        /// </summary>
        IList items;
        ActivationSystem activationSystem = ActivationSystem.Instance();
        /// <summary>
        /// Source of the NVR object, the channel count and uid-to-object lookups for every method
        /// here.
        /// </summary>
        MainSystem mainSystem = MainSystem.Instance();
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CameraDataGrid()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent because cameradataGrid is created there and is
            // not yet set before that call.
            this.cameradataGrid.SelectionChanged += new SelectionChangedEventHandler(cameradataGrid_SelectionChanged);


        }

        /// <summary>
        /// 엑티베이션 되는 카메라 들을 만들어 낸다
        /// </summary>
        public ObservableCollection<CameraDataSource> CreateActiveCameraSource()
        {
            // Builds the same rows as CreateActiveCamera but only returns them, without touching
            // the grid; returns an empty collection if the NVR object cannot be found.
            ObservableCollection<CameraDataSource> CameraDataSources = new ObservableCollection<CameraDataSource>();
            VNP_NVR nvr = (mainSystem.GetObject((uint)mainSystem.NVR.uid) as VNP_NVR);

            if (nvr == null)
            {
                return new ObservableCollection<CameraDataSource>();
            }


            // camera_activate is indexed by channel and must hold at least MaxChannel entries. A
            // uid of 0 marks an empty channel, and that row keeps CameraDataSource's default name
            // and uid.
            for (int i = 0; i < (mainSystem.MaxChannel); i++)
            {
                uint uid = nvr.camera_activate[i];
                CameraDataSource item = new CameraDataSource();
 
                item.ItemNo = (i + 1).ToString();

                if (uid > 0)
                {
                    VNP_CAMERA camera = mainSystem.GetObject(uid) as VNP_CAMERA;
                    if (camera != null)
                    {
                        item.CameraName = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                        item.CameraUid = uid.ToString();
                    }
                    else
                    {
                        // A non-zero uid that does not resolve to a camera is labelled "reserved"
                        // with no uid, and the move logic treats such rows as fixed in place.
                        item.CameraName = "reserved";
                    }
                }
                
                CameraDataSources.Add(item);  
            }

            return CameraDataSources;
        }

        public void CreateActiveCamera()
        {
            VNP_NVR nvr = (mainSystem.GetObject((uint)mainSystem.NVR.uid) as VNP_NVR);

            if (nvr == null)
            {
                // With no NVR object, the grid keeps whatever ItemsSource it already had.
                return;
            }

            ObservableCollection<CameraDataSource> CameraDataSources = new ObservableCollection<CameraDataSource>();

            // Bound before filling, so each Add below raises CollectionChanged and the grid shows
            // rows as they are appended.
            cameradataGrid.ItemsSource = CameraDataSources;

            for (int i = 0; i < (mainSystem.MaxChannel); i++)
            {
                uint uid = nvr.camera_activate[i];
                CameraDataSource item = new CameraDataSource();

                item.ItemNo = (i + 1).ToString();

                if (uid > 0)
                {
                    VNP_CAMERA camera = mainSystem.GetObject(uid) as VNP_CAMERA;
                    if (camera != null)
                    {
                        item.CameraName = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                        item.CameraUid = uid.ToString();
                    }
                    else
                    {
                        item.CameraName = "reserved";
                    }
                }

                CameraDataSources.Add(item);
            }
        }

        public void ChangeActiveCameraSource(uint uid)
        {
            // The NVR's own uid is never a grid row, so renames of the NVR are ignored.
            if (uid == mainSystem.NVR.uid)
            {
                return;
            }

            ObservableCollection<CameraDataSource> items = (ObservableCollection<CameraDataSource>)cameradataGrid.ItemsSource;

            // CameraUid is stored as text, so uids are compared as strings. The Any check
            // guarantees that First below finds a row, and only the first matching row is renamed.
            if (items.Any(obj => obj.CameraUid == uid.ToString()))
            {
                VNP_CAMERA camera = (mainSystem.GetObject(uid) as VNP_CAMERA);
                if (camera != null)
                {
                    CameraDataSource item = items.First(obj => obj.CameraUid == uid.ToString());
                    if (item != null)
                    {
                        item.CameraName = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                    }
                }
            }
        }

        public ObservableCollection<CameraDataSource> ActivateCamera()
        {
            // Returns the bound collection itself, so changes a caller makes to it show up in the
            // grid.
            return (ObservableCollection<CameraDataSource>)cameradataGrid.ItemsSource;
        }

        public bool AddActivateDevice(string cameraName, uint uid)
        {
            ObservableCollection<CameraDataSource> items = (ObservableCollection<CameraDataSource>)cameradataGrid.ItemsSource;

            // Returns false without changing anything when the uid already occupies a row.
            if (items.Any(obj => obj.CameraUid == uid.ToString()))
            {
                return false;
            }
            else
            {
                // Takes the first free slot, meaning a row with exactly the name "Deactivated" and
                // uid "0", as DeleteActivateDevice leaves it. With no free slot nothing changes,
                // yet true is still returned, so true only means the uid was not already present.
                CameraDataSource item = items.FirstOrDefault(obj => obj.CameraName == "Deactivated" && obj.CameraUid == "0");
                if (item != null)
                {
                    item.CameraName = cameraName;
                    item.CameraUid = uid.ToString();
                    item.TextUpdate();
                }
                return true;
            }          
        }

        public void DeleteActivateDevice(string uid)
        {
            ObservableCollection<CameraDataSource> items = (ObservableCollection<CameraDataSource>)cameradataGrid.ItemsSource;
            // Only the first row matching the uid is freed. It is reset to the "Deactivated"/"0"
            // pair that AddActivateDevice looks for.
            if (items.Any(obj => obj.CameraUid == uid))
            {
                CameraDataSource item = items.First(obj => obj.CameraUid == uid);
                if (item != null)
                {
                    item.CameraName = "Deactivated";
                    item.CameraUid = "0";
                    item.TextUpdate();
                }
            }
            else
            {
                // An unknown uid, including an empty one, brings up an OK dialog instead of
                // changing any row.
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.Ok, CommonClassLibrary.CommonWindow.WindowType.Normal, "Please select a camera to deactivate.");
            }
        }
       

        public void SelectCameraIndexChanged(int mode)
        {
            ObservableCollection<CameraDataSource> items = cameradataGrid.ItemsSource as ObservableCollection<CameraDataSource>;
            List<int> selectedIndexItemList = new List<int>();

            // With nothing selected, neither direction moves anything.
            if (this.cameradataGrid.SelectedItems.Count <= 0)
            {
                return;
            }
            
            if (mode == (int)ActivationEnum.CAMERA_SELECT_UP)
            {
                // SelectedItems is in selection order, not grid order, so the selected indices
                // are sorted to find the moved range.
                List<int> selectedIndexList = this.cameradataGrid.SelectedItems.Cast<CameraDataSource>().Select(obj => items.IndexOf(obj)).OrderBy(index => index).ToList();
                int selectedFirstIndex = selectedIndexList[0];
                int selectedSecondIndex = selectedIndexList[selectedIndexList.Count - 1];
                // If the topmost selected row is already at index 0, the whole move is refused,
                // not just that row.
                if (selectedFirstIndex == 0)
                {
                    return;
                }

                // Rows are processed top to bottom, so a contiguous block shifts as a unit. For
                // example, with rows 1 and 2 selected, row 1 swaps with 0, then row 2 swaps with
                // the row 1 just vacated, and the block ends at rows 0 and 1.
                for (int i = selectedFirstIndex; i <= selectedSecondIndex; i++)
                {
                    // Unselected rows inside the range stay in place.
                    if (!selectedIndexList.Contains(i))
                    {
                        continue;
                    }

                    int divideIndex = i - 1;

                    CameraDataSource sourceTop = items[divideIndex] as CameraDataSource;
                    CameraDataSource sourceBottom = items[i] as CameraDataSource;
                    // A selected "reserved" row never moves.
                    if (sourceBottom.CameraName == "reserved")
                    {
                        continue;
                    }

                    // Reserved rows are jumped over. For example, moving row 3 up with row 2
                    // reserved walks to row 1 and swaps rows 3 and 1, leaving row 2 where it was;
                    // if only reserved rows lie above, this row is skipped.
                    while (sourceTop.CameraName == "reserved")
                    {
                        divideIndex--;
                        if (divideIndex < 0)
                        {
                            break;
                        }
                        sourceTop = items[divideIndex] as CameraDataSource;
                    }

                    if (divideIndex < 0)
                    {
                        continue;
                    }

                    // Only name and uid are exchanged, and ItemNo stays with the row position.
                    string cameraName = sourceBottom.CameraName;
                    string cameraUid = sourceBottom.CameraUid;

                    sourceBottom.CameraName = sourceTop.CameraName;
                    sourceBottom.CameraUid = sourceTop.CameraUid;

                    sourceTop.CameraName = cameraName;
                    sourceTop.CameraUid = cameraUid;

                    // The destination index is recorded so that the moved content, not the old
                    // rows, ends up selected afterwards.
                    selectedIndexItemList.Add(divideIndex);

                    if (sourceTop != null && sourceBottom != null)
                    {
                        sourceTop.TextUpdate();
                        sourceBottom.TextUpdate();
                    }
                }

                // The selection is rebuilt from the destination indices, so rows that could not
                // move drop out of it.
                this.cameradataGrid.SelectedItems.Clear();
                foreach (int item in selectedIndexItemList)
                {
                    this.cameradataGrid.SelectedItems.Add(items[item]);
                }

                // Scrolls only when at least one row was reselected; if every selected row was
                // blocked, SelectedItems is empty here.
                if (this.cameradataGrid.SelectedItems.Count > 0)
                {
                    this.cameradataGrid.ScrollIntoView(this.cameradataGrid.SelectedItems[0], this.cameradataGrid.Columns[0]);
                }
            }
            else if (mode == (int)ActivationEnum.CAMERA_SELECT_DOWN)
            {
                List<int> selectedIndexList = this.cameradataGrid.SelectedItems.Cast<CameraDataSource>().Select(obj => items.IndexOf(obj)).OrderBy(index => index).ToList();
                int selectedFirstIndex = selectedIndexList[0];
                int selectedSecondIndex = selectedIndexList[selectedIndexList.Count - 1];
                // If the bottom selected row is already the last row, the whole move is refused.
                if (selectedSecondIndex == items.Count - 1)
                {
                    return;
                }

                // Processed bottom to top so a contiguous block shifts down as a unit. Unlike the
                // upward branch, every row between the first and last selected is handled here,
                // selected or not.
                for (int i = selectedSecondIndex; i >= selectedFirstIndex; i--)
                {
                    int divideIndex = i + 1;

                    CameraDataSource sourceTop = items[i] as CameraDataSource;
                    CameraDataSource sourceBottom = items[divideIndex] as CameraDataSource;
                    // A "reserved" row in the range stays put.
                    if (sourceTop.CameraName == "reserved")
                    {
                        continue;
                    }

                    // Reserved rows below are jumped over, the same way as in the upward branch.
                    // If the grid ends first, this row is skipped.
                    while (sourceBottom.CameraName == "reserved")
                    {
                        divideIndex++;
                        if (divideIndex >= items.Count)
                        {
                            break;
                        }
                        sourceBottom = items[divideIndex] as CameraDataSource;
                    }

                    if (divideIndex >= items.Count)
                    {
                        continue;
                    }

                    string cameraName = sourceTop.CameraName;
                    string cameraUid = sourceTop.CameraUid;

                    sourceTop.CameraName = sourceBottom.CameraName;
                    sourceTop.CameraUid = sourceBottom.CameraUid;

                    sourceBottom.CameraName = cameraName;
                    sourceBottom.CameraUid = cameraUid;

                    // The destination index is recorded for reselecting after the loop.
                    selectedIndexItemList.Add(divideIndex);

                    if (sourceTop != null && sourceBottom != null)
                    {
                        sourceBottom.TextUpdate();
                        sourceTop.TextUpdate();
                    }
                }

                this.cameradataGrid.SelectedItems.Clear();
                foreach (int item in selectedIndexItemList)
                {
                    this.cameradataGrid.SelectedItems.Add(items[item]);
                }

                if (this.cameradataGrid.SelectedItems.Count > 0)
                {
                    this.cameradataGrid.ScrollIntoView(this.cameradataGrid.SelectedItems[this.cameradataGrid.SelectedItems.Count - 1], this.cameradataGrid.Columns[0]);
                }
            }
        }
       

        #region User Event
        private void cameradataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SItems is emptied on every change and then holds only the rows added by this change,
            // not the whole selection.
            this.SItems.Clear();
            // Stores the live SelectedItems list, so items always reflects the grid's current
            // selection.
            items = cameradataGrid.SelectedItems;

            foreach (CameraDataSource item in e.AddedItems)
            {
                CameraDataSource ev = new CameraDataSource();
                ev = (CameraDataSource)item;

                this.SItems.Add((CameraDataSource)ev);
            }
        }
        #endregion

        #region SelectEvent
        private ObservableCollection<CameraDataSource> SelectItmes()
        {

            ObservableCollection<CameraDataSource> test = new ObservableCollection<CameraDataSource>();
            // Requires at least one SelectionChanged to have run first, since items stays null
            // until then. The result is a snapshot copy of the selection at call time.
            foreach (CameraDataSource ev in this.items)
            {
                test.Add(ev);
            }

            return test;
        }
        #endregion






    }
}
