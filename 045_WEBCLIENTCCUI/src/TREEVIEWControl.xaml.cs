/*
 * Shows cameras as rows of TileIconItem in a list control and passes each row's select,
 * double-click, drag, drop and search-box events on to this control's own events, depending on the
 * current UI_MODE. SetCameraInfo rebuilds the rows from a new list, restores the earlier selection
 * and checked cameras, and wires every row's events back to handlers here. It also fills two
 * public arrays that map a row position to a tile ID and a camera ID. SequenceStart and
 * SequenceStop set a flag that makes most user-driven handlers return early. Many UI updates are
 * queued through the Dispatcher, so they land after the calling method returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.SearchControls;
using WEB_CLIENT_CC.GTileContainer;

namespace WEB_CLIENT_CC_UI
{
    public partial class TREEVIEWControl : UserControl
    {
        /// <summary>
        /// Upper bound on checked search boxes; camera_SearchCheck unchecks the row that pushes
        /// _selectCount past it, so the 65th check is cleared.
        /// </summary>
        private const int MAX_SELECTCOUNT = 64;
        private UI_MODE _mode;
        /// <summary>
        /// Count of checked search boxes. It is reset to zero by SetCameraInfo and SetMode, and
        /// camera_SearchUncheck keeps it from going below zero.
        /// </summary>
        private byte _selectCount;
        /// <summary>
        /// Set by SequenceStart and cleared by SequenceStop; while it is true, selection changes,
        /// drags, drops, double-clicks and live-mode selects are ignored.
        /// </summary>
        private bool _Sequencing;
        private bool _IsConnect;

        /// <summary>
        /// The Mode CLR property below reads and writes _mode directly, not through GetValue or
        /// SetValue on this registration.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(UI_MODE), typeof(TREEVIEWControl), null);

        /// <summary>
        /// Changes both layout and state: LIVE and SEARCH clear the selection and every search box,
        /// and they turn hit testing on. Any other mode only stores the value. Unlike SetMode, it
        /// neither resets _selectCount nor passes the mode on to the rows.
        /// </summary>
        public UI_MODE Mode
        {
            get { return _mode; }
            set
            {
                switch (value)
                {
                    case UI_MODE.MODE_LIVE:
                        {
                            IsHitTestVisible = true;
                            this.Height = 250;
                            SP_SEARCH.Visibility = System.Windows.Visibility.Collapsed;
                            TV_CHLIST.Height = 250;
                            SetSelectIndex(-1);
                            SetAllSearching(false);
                        }
                        break;
                    case UI_MODE.MODE_SEARCH:
                        {
                            IsHitTestVisible = true;
                            // Search mode makes the control 60 taller than live mode, which leaves
                            // room for the visible SP_SEARCH panel above a 290-high list.
                            this.Height = 310;
                            SP_SEARCH.Visibility = System.Windows.Visibility.Visible;
                            TV_CHLIST.Height = 290;
                            SetSelectIndex(-1);
                            SetAllSearching(false);
                            // _mode still holds the previous mode at this point, so the Unchecked
                            // handler's search-mode test sees the old value; the rows were already
                            // cleared just above.
                            CB_SEARCHALL.IsChecked = false;
                        }
                        break;
                }
                // Stored after the switch, so the calls above run while the previous mode is still
                // current.
                _mode = value;
            }
        }

        public double CustomHeight
        {
            get { return this.Height; }
            // Keeps the control and its list the same height.
            set { this.Height = TV_CHLIST.Height = value; }
        }

        #region Event 선언부
        public event CameraSelected SetupCameraSelect;
        public event CameraSelected LiveCameraSelect;
        public event LiveChannelSelected LiveChannelSelect;
        public event Dragging Drag;
        public event Droped Drop;
        #endregion

        /// <summary>
        /// Index i holds the tile ID of the camera at row i, filled by SetCameraInfo; 0 means the
        /// camera has no TileInfo.
        /// </summary>
        public int[] m_nTreeIndex2TileId;
        /// <summary>
        /// Index i holds the camera ID at row i, written by SetCameraStatus on the Dispatcher.
        /// </summary>
        public int[] m_nTreeIndex2CameraID;
        /// <summary>
        /// Only SetCameraInfo takes this lock, so only concurrent refreshes of the list are
        /// serialized.
        /// </summary>
        private object _lock = new object();


        public TREEVIEWControl()
        {
            InitializeComponent();

            this.TV_CHLIST.SelectionChanged += new SelectionChangedEventHandler(TV_CHLIST_SelectionChanged);
            this.CB_SEARCHALL.Checked += new RoutedEventHandler(CB_SEARCHALL_Checked);
            this.CB_SEARCHALL.Unchecked += new RoutedEventHandler(CB_SEARCHALL_Unchecked);
            this.TV_CHLIST.ItemContainerStyle = (System.Windows.Style)Resources["ListBoxItemStyle1"];

            // The control ignores input until the Mode setter chooses LIVE or SEARCH.
            IsHitTestVisible = false;
        }

        void CB_SEARCHALL_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_mode == UI_MODE.MODE_SEARCH)
                SetAllSearching(false);
        }

        void CB_SEARCHALL_Checked(object sender, RoutedEventArgs e)
        {
            if (_mode == UI_MODE.MODE_SEARCH)
                SetAllSearching(true);
        }

        void TV_CHLIST_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_Sequencing)
                return;

            switch (_mode)
            {
                case UI_MODE.MODE_LIVE:
                    break;
                case UI_MODE.MODE_SETUP:
                    break;
                case UI_MODE.MODE_SEARCH:
                    break;
            }
        }

        /// <summary>
        /// Saves the selected row and the IDs of the checked cameras before clearing the list, then
        /// re-adds the items, wires their events to this control, and puts the selection and checks
        /// back by camera ID. In live mode it also refreshes the tile markers and the row-to-camera
        /// map.
        /// </summary>
        public void SetCameraInfo(List<TileIconItem> List)
        {
            lock (_lock)
            {
                int selectindex = 0;
                uint[] selectcameraid;
                _selectCount = 0;

                selectindex = TV_CHLIST.SelectedIndex;
                selectcameraid = GetSelectCameraIDs();

                int checkcount = TV_CHLIST.Items.Count;
                // The two maps are reallocated together only when the camera count changes; for
                // example, going from 8 to 8 cameras keeps the arrays and overwrites the tile IDs.
                if (m_nTreeIndex2TileId == null || m_nTreeIndex2TileId.Length != List.Count)
                {
                    m_nTreeIndex2TileId = new int[List.Count];
                    m_nTreeIndex2CameraID = new int[List.Count];
                }
                uint index = 0;
                // Walks the new list, so each slot in m_nTreeIndex2TileId holds the tile of the
                // camera at that position after the refresh; the index check stops it writing
                // past an array sized to the new list.
                foreach (TileIconItem item in List)
                {
                    if (List.Count <= index)
                        break;
                    TileInfo info = TileInfos.Instance.GetTileInfoToCameraID(item.CameraID);
                    if (info != null)
                        m_nTreeIndex2TileId[index] = info._tileID;
                    else
                        m_nTreeIndex2TileId[index] = 0;
                    ++index;
                }

                this.TV_CHLIST.Items.Clear();

                foreach (TileIconItem item in List)
                {
                    TV_CHLIST.Items.Add(item);
                }

                foreach (TileIconItem item in TV_CHLIST.Items)
                {
                    item.SearchCheck += new SearchChecked(camera_SearchCheck);
                    item.SearchUncheck += new SearchUnchecked(camera_SearchUncheck);
                    item.Select += new Selected(camera_Select);
                    item.LiveDoubleClick += new LiveDoubleClicked(camera_LiveDoubleClick);
                    item.Drop += new Droped(camera_DragAndDrop);
                    item.Drag += new Dragging(camera_Drag);
                    item.TextWidthChange += new TextWidthChanged(camera_TextWidthChange);
                }

                try
                {
                    // An earlier selection is restored by position, so after a reorder the same
                    // row number may hold a different camera.
                    if (selectindex >= 0)
                        TV_CHLIST.SelectedIndex = selectindex;
                    else
                    {
                        bool reported = false;
                        foreach (TileIconItem item in List)
                        {
                            // Picks the first camera whose status is outside the listed offline,
                            // no-record, disabled, reconnect and other excluded states, and
                            // reports it as the setup selection.
                            if (item.CameraStatus != TreeStatus.STATUS_OFFLINE &&
                                item.CameraStatus != TreeStatus.STATUS_NORECORD &&
                                item.CameraStatus != TreeStatus.STATUS_DISABLED &&
                                item.CameraStatus != TreeStatus.STATUS_RECONNECT &&
                                item.CameraStatus != TreeStatus.STATUS_13 &&
                                item.CameraStatus != TreeStatus.STATUS_14 &&
                                item.CameraStatus != TreeStatus.STATUS_NONE)
                            {
                                if (SetupCameraSelect != null)
                                    SetupCameraSelect(this, item.CameraID);
                                reported = true;
                                break;
                            }
                        }
                        // This call runs only when no camera was reported, and it is not guarded
                        // against a null event; with no subscriber it throws, and the catch below
                        // then selects the first row.
                        if (!reported)
                            SetupCameraSelect(this, 0);
                    }

                }
                catch
                {
                    // Reached when any step in the try block throws, including the unguarded event
                    // call; it falls back to the first row when the list has rows.
                    if (TV_CHLIST.Items.Count != 0)
                        TV_CHLIST.SelectedIndex = 0;
                }
                // Search checks are matched by camera ID, so a camera that is not in the new list
                // simply loses its check.
                foreach (uint item in selectcameraid)
                    SetSelectCamera(item);

                if (_mode == UI_MODE.MODE_LIVE)
                    SetCameraStatus();
            }
        }

        /// <summary>
        /// Gives every row the same width: the widest TotalWidth, or the list width minus 6 when
        /// that is wider. For example, with rows of 120 and 180 and a list 250 wide, 180 is below
        /// 250, so every row becomes 244; with a list 150 wide, every row becomes 180.
        /// </summary>
        private void camera_TextWidthChange(object sender, double totalwidth)
        {
            double Maxwidth = 0;
            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (Maxwidth < item.TotalWidth)
                    Maxwidth = item.TotalWidth;
            }

            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (Maxwidth < TV_CHLIST.Width)
                    Maxwidth = TV_CHLIST.Width -6;
                item.Width = Maxwidth;
            }
        }

        public void ChangeGroupAuth(List<uint> authList)
        {
            // Collects the rows whose camera is not in authList before removing any, so the Items
            // collection is not changed while the query walks it.
            List<object> removelist =
                TV_CHLIST.Items.Where(camera => 
                    !authList.Contains((uint)(camera as TileIconItem).CameraID)
                ).ToList();

            for (int i = 0; i < removelist.Count; i++)
            {
                TV_CHLIST.Items.Remove(removelist[i]);
            }

            // Rows were removed, so the tile markers and the row-to-camera map are rebuilt for the
            // new positions.
            SetCameraStatus();
        }

        /// <summary>
        /// Updates only the first row with a matching camera ID.
        /// </summary>
        public void SetOneCameraInfo(CCameraObject cameraobject)
        {
            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (item.CameraID == cameraobject.cameraID)
                {
                    item.SetCameraInfo(cameraobject);
                    break;
                }
            }
        }

        /// <summary>
        /// CameraObject의 cameraID를 기준으로 _SearchBox를 설정한다.
        /// </summary>
        /// <param name="cameraID">설정할 카메라 ID</param>
        private void SetSelectCamera(uint cameraID)
        {
            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (item.CameraID == cameraID)
                {
                    item.SetSearchBox(true);
                }
            }
        }

        /// <summary>
        /// Moves the list selection, unlike SetSelectCamera, which only ticks the row's search box.
        /// </summary>
        public void SetSelectCamera2(uint cameraID)
        {
            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (item.CameraID == cameraID)
                {
                    TV_CHLIST.SelectedItem = item;
                    break;
                }
            }
        }

        private void camera_Drag(object sender, MouseEventArgs e)
        {
            if (_Sequencing)
                return;

            TV_CHLIST.SelectedItem = sender;

            if (Drag != null)
                Drag(this, e);
        }

        /// <summary>
        /// With non-null args, selecting the dropped row is queued on the Dispatcher, so Drop is
        /// raised before the selection changes; with null args the selection is left as it is.
        /// </summary>
        private void camera_DragAndDrop(object sender, MouseButtonEventArgs e)
        {
            if (_Sequencing)
                return;

            if (e != null)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    TV_CHLIST.SelectedItem = sender;
                });
            }

            if (Drop != null)
                Drop(this, e);
        }

        /// <summary>
        /// The row is selected in every mode, but LiveChannelSelect is raised only in live mode.
        /// </summary>
        private void camera_LiveDoubleClick(object sender)
        {
            if (_Sequencing)
                return;

            TV_CHLIST.SelectedItem = sender;

            if (_mode == UI_MODE.MODE_LIVE)
            {
                TileIconItem item = sender as TileIconItem;
                if (LiveChannelSelect != null)
                    LiveChannelSelect(this, item.CameraID);
            }
        }

        /// <summary>
        /// The sequencing guard applies only in live mode; in setup mode SetupCameraSelect is
        /// raised even during a sequence, and search mode raises nothing.
        /// </summary>
        private void camera_Select(object sender)
        {
            int select = (sender as TileIconItem).CameraID;

            if (_mode == UI_MODE.MODE_LIVE)
            {
                if (_Sequencing)
                    return;

                if (LiveCameraSelect != null)
                    LiveCameraSelect(this, select);
            }
            else if(_mode == UI_MODE.MODE_SETUP)
            {
                if (SetupCameraSelect != null)
                    SetupCameraSelect(this, select);
            }
        }

        private void camera_SearchUncheck(object sender)
        {
            if (_selectCount > 0)
                _selectCount--;
        }

        private void camera_SearchCheck(object sender)
        {
            _selectCount++;
            if (_selectCount > MAX_SELECTCOUNT)
            {
                TileIconItem item = sender as TileIconItem;
                item.SetSearchBox(false);
            }
        }

        /// <summary>
        /// Unlike the Mode setter, this changes no layout or hit testing; it stores the mode,
        /// clears the check count, and queues passing the mode to every row.
        /// </summary>
        public void SetMode(UI_MODE mode)
        {
            _mode = mode;
            _selectCount = 0;
            Dispatcher.BeginInvoke(() =>
            {
                foreach (TileIconItem item in TV_CHLIST.Items)
                {
                    item.SetMode(mode);
                }
            });
        }

        /// <summary>
        /// Takes a 1-based row number, so 3 selects the third row at index 2; -1 or an empty list
        /// clears the selection.
        /// </summary>
        private void SetSelectIndex(int index)
        {
            if (TV_CHLIST.Items.Count <= 0 || index == -1)
                TV_CHLIST.SelectedIndex = -1;
            else
                TV_CHLIST.SelectedIndex = index -1;
        }

        /// <summary>
        /// Check를 한 CameraObject 들의 index들을 uint형 배열로 반환한다.
        /// </summary>
        /// <returns>Index</returns>
        public uint[] GetSelectCameraIndex()
        {
            // Positions are 1-based to match SetSelectIndex and GetSelectIndex; checked first and
            // third rows give {1, 3}.
            List<uint> indexList = new List<uint>();
            uint index = 1;
            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (item.GetSelected())
                    indexList.Add(index);
                ++index;
            }
            return indexList.ToArray();
        }

        public uint[] GetSelectCameraIDs()
        {
            List<uint> cameraIDs = new List<uint>();
            foreach (TileIconItem item in TV_CHLIST.Items)
            {
                if (item.GetSelected())
                    cameraIDs.Add((uint)item.CameraID);
            }

            return cameraIDs.ToArray();
        }

        public void SetCameraStatus()
        {
            int index = 1;

            // The TileInfo lookup and the map writes run later on the Dispatcher, so callers see
            // the updated state only after this returns.
            Dispatcher.BeginInvoke(() =>
            {
                foreach (TileIconItem item in TV_CHLIST.Items)
                {
                    TileInfo info = TileInfos.Instance.GetTileInfoToCameraID(item.CameraID);
                    if (info != null)
                    {
                        // A zero _showtileID on the shared TileInfo is replaced with _tileID, so
                        // the row's marker falls back to its own tile.
                        if (info._showtileID == 0)
                            info._showtileID = info._tileID;
                        item.SetTIleActivate(info._showtileID, info._click);
                    }
                    else
                        item.SetTIleActivate(0, false);

                    // Writes only while the row number fits the array; with an array of 3 and 5
                    // rows, slots 0 to 2 are filled and rows 4 and 5 are skipped.
                    if (m_nTreeIndex2CameraID.Length >= index)
                        m_nTreeIndex2CameraID[index - 1] = item.CameraID;
                    index++;
                }
            });
        }

        public int GetSelectIndex()
        {
            // Returns a 1-based row number, so 0 means no row is selected.
            return this.TV_CHLIST.SelectedIndex+1;
        }

        public int GetSelectCameraID()
        {
            // -1 means no row is selected.
            if (TV_CHLIST == null || TV_CHLIST.SelectedItem == null)
                return -1;
            return (TV_CHLIST.SelectedItem as TileIconItem).CameraID;
        }

        public void SequenceStart()
        {
            _Sequencing = true;
        }

        public void SequenceStop()
        {
            _Sequencing = false;
        }

        private void SetAllSearching(bool IsCheck)
        {
            foreach (TileIconItem item in this.TV_CHLIST.Items)
            {
                item.SetSearchBox(IsCheck);
            }
        }

        public void Disconnect()
        {
            _IsConnect = false;

            Dispatcher.BeginInvoke(() =>
            {
                this.TV_CHLIST.IsEnabled = false;
                this.CB_SEARCHALL.IsEnabled = false;
            });
        }

        public void Connect()
        {
            _IsConnect = true;

            Dispatcher.BeginInvoke(() =>
            {
                this.TV_CHLIST.IsEnabled = true;
                this.CB_SEARCHALL.IsEnabled = true;
            });
            // This runs at once, while re-enabling the controls is still queued on the Dispatcher.
            CB_SEARCHALL.IsChecked = false;
            SetAllSearching(false);
        }

        /// <summary>
        /// Acts only in live mode and runs on the caller's thread, unlike DeviceEventConfirm; every
        /// row with the matching ID is updated, not only the first.
        /// </summary>
        public void DeviceEventHappen(int cameraID, int type)
        {
            if (_mode == UI_MODE.MODE_LIVE)
            {
                foreach (TileIconItem item in this.TV_CHLIST.Items)
                {
                    if (item.CameraID == cameraID)
                    {
                        item.EventHappen(type);
                    }
                }
            }
        }

        public void DeviceEventConfirm(int cameraID, int type)
        {
            Dispatcher.BeginInvoke(() =>
                {
                    foreach (TileIconItem item in this.TV_CHLIST.Items)
                    {
                        if (item.CameraID == cameraID)
                        {
                            item.EventConfirm(type);
                        }
                    }
                });
        }

        public void AllDeviceEventConfirm()
        {
            Dispatcher.BeginInvoke(() =>
                {
                    foreach (TileIconItem item in this.TV_CHLIST.Items)
                    {
                        item.AllEventConfirm();
                    }
                });
        }

        /// <summary>
        /// Scrolls so that the row with cameraID is at the top, using its row position as the
        /// vertical offset; for example, the third row gives an offset of 2. With no match, the
        /// offset equals the row count.
        /// </summary>
        public void PrevNextSeq(int cameraID)
        {
            ScrollViewer scv = TV_CHLIST.GetScrollHost();
            if (scv == null)
                return;

            double startpos = 0;

            Dispatcher.BeginInvoke(() =>
            {
                foreach (TileIconItem item in this.TV_CHLIST.Items)
                {
                    if (item.CameraID == cameraID)
                    {
                        break;
                    }
                    ++startpos;
                }

                scv.ScrollToVerticalOffset(startpos);
            });
        }
    }
}
