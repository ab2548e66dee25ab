/*
 * Shows one grid row per camera slot, where the user sets pre- and post-event recording times for
 * motion, alarm, video loss, intelligent video and audio events. SetMaxCamera must run first to
 * build numbered placeholder rows. SetAllCamera then puts each activated camera into its slot by
 * activate_index and stores the pre-record limit, which decides how many time options every
 * dropdown offers. Each time is stored as the index of the chosen option, so index 0 is "Off" and
 * index 2 is "10sec". Header dropdowns apply one choice to all rows, cell dropdowns to the
 * selected row, and GetAllCameras gathers the edited data of activated cameras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows;

using DataMan.Structs;
using SETUP_UI.RecordingSetup.GaldaNor;
using LangLib_SL;

namespace SETUP_UI.RecordingSetup.Event
{
    public partial class EventGrid : UserControl
    {
        /// <summary>
        /// Backing list of the grid, one entry per camera slot; position i holds the camera whose
        /// activate_index is i + 1.
        /// </summary>
        private ObservableCollection<UI_BASE_UNIT> m_obCamera = new ObservableCollection<UI_BASE_UNIT>();
        /// <summary>
        /// Pre-record limit from the last SetAllCamera call; it stays 0 before that call, so
        /// dropdowns offer only the four options up to "15sec".
        /// </summary>
        private uint MaxValue {get;set;}

        public EventGrid()
        {
            InitializeComponent();

            dgRecEventList.ItemsSource = m_obCamera;

            dgRecEventList.CurrentCellChanged += new EventHandler<EventArgs>(dgRecEventList_CurrentCellChanged);
        }

        /// <summary>
        /// Header positions are fixed: columns 0 to 10 must appear in the XAML in this order, or a
        /// header gets the wrong text.
        /// </summary>
        public void SetLanguage()
        {
            dgRecEventList.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            dgRecEventList.Columns[1].Header = MultilingualOperation.GetTransText("Camera Name");
            dgRecEventList.Columns[2].Header = MultilingualOperation.GetTransText("Motion pre-event");
            dgRecEventList.Columns[3].Header = MultilingualOperation.GetTransText("Motion post-event");
            dgRecEventList.Columns[4].Header = MultilingualOperation.GetTransText("Alarm Pre-event");
            dgRecEventList.Columns[5].Header = MultilingualOperation.GetTransText("Alarm Post-event");
            dgRecEventList.Columns[6].Header = MultilingualOperation.GetTransText("Video Loss Pre-event");
            dgRecEventList.Columns[7].Header = MultilingualOperation.GetTransText("Intelligent Video Pre Event");
            dgRecEventList.Columns[8].Header = MultilingualOperation.GetTransText("Intelligent Video Post Event");
            dgRecEventList.Columns[9].Header = MultilingualOperation.GetTransText("Audio pre-event");
            dgRecEventList.Columns[10].Header = MultilingualOperation.GetTransText("Audio post-event");
        }

        /// <summary>
        /// Opens the cell for editing as soon as the focus moves, so the cell's dropdown template
        /// loads at once; rows whose object uid is 0 are not put into edit mode.
        /// </summary>
        private void dgRecEventList_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dgRecEventList.SelectedItem != null && (dgRecEventList.SelectedItem as UI_CAMERA).ObjectData.uid != 0)
            {
                dgRecEventList.BeginEdit();
            }
        }

        /// <summary>
        /// Clears the grid and adds max_camera_count placeholder rows numbered 1 to
        /// max_camera_count; for example, 4 gives rows No 1 to 4 with activate_index 1 to 4.
        /// </summary>
        public void SetMaxCamera(byte max_camera_count)
        {
            m_obCamera.Clear();
            for (int i = 0; i < max_camera_count; i++)
            {
                VNP_CAMERA camera = new VNP_CAMERA();
                camera.activate_index = (byte)(i + 1);
                UI_CAMERA ui = new UI_CAMERA(camera);
                ui.No = i + 1;
                m_obCamera.Add(ui);
            }
        }
        /// <summary>
        /// Needs SetMaxCamera first: each activated camera replaces the row at activate_index - 1,
        /// so activate_index must be between 1 and the slot count; cameras with is_activated 0
        /// leave their placeholder row unchanged.
        /// </summary>
        public void SetAllCamera(List<VNP_BASE_UNIT> camera_list, uint MaxPreRec)
        {
            uint dev_cnt = 0;
            MaxValue = MaxPreRec;
            for (int i = 0; i < camera_list.Count; i++)
            {
                VNP_CAMERA _camera = camera_list[i] as VNP_CAMERA;
                if (_camera.is_activated != 0)
                {
                    UI_CAMERA ui = new UI_CAMERA(_camera);
                    ui.No = _camera.activate_index;
                    m_obCamera[_camera.activate_index - 1] = ui;
                    dev_cnt++;
                }
            }
            // Rebuilds the shared option list in the grid's resources; the position of each entry
            // is the value stored for that choice.
            Collection col = dgRecEventList.Resources["ComboBoxItemText_PreTime"] as Collection;
            col.Clear();
            col.Add(new ComboBoxItemText() { Text = "Off" });
            col.Add(new ComboBoxItemText() { Text = "5sec" });
            col.Add(new ComboBoxItemText() { Text = "10sec" });
            col.Add(new ComboBoxItemText() { Text = "15sec" });
            // The option count depends on the limit: any other value gives 4 entries, 30 gives 7
            // (up to "30sec"), and 60 gives 10 (up to "1min").
            if (MaxPreRec == 30 || MaxPreRec == 60)
            {
                col.Add(new ComboBoxItemText() { Text = "20sec" });
                col.Add(new ComboBoxItemText() { Text = "25sec" });
                col.Add(new ComboBoxItemText() { Text = "30sec" });
            }
            if (MaxPreRec == 60)
            {
                col.Add(new ComboBoxItemText() { Text = "40sec" });
                col.Add(new ComboBoxItemText() { Text = "50sec" });
                col.Add(new ComboBoxItemText() { Text = "1min" });
            }
        }
        /// <summary>
        /// Refreshes only the nine event times of the row whose uid matches; a missing camera or a
        /// null argument changes nothing.
        /// </summary>
        public void UpdateCamera(VNP_CAMERA update_camera)
        {
            if (update_camera == null)
                return;

            // Matching is by uid, not by slot position, so the camera's slot does not need to be
            // known here.
            UI_CAMERA ui_cam = m_obCamera.FirstOrDefault(item => item.ObjectData.uid == update_camera.uid) as UI_CAMERA;
            if (ui_cam != null)
            {
                // A temporary UI_CAMERA turns the raw camera into the row's property values, which
                // are then copied onto the existing row object so the grid keeps the same item.
                UI_CAMERA _cam_ui = new UI_CAMERA(update_camera);
                ui_cam.Motion_pre = _cam_ui.Motion_pre;
                ui_cam.Motion_post = _cam_ui.Motion_post;
                ui_cam.Alarm_pre = _cam_ui.Alarm_pre;
                ui_cam.Alarm_post = _cam_ui.Alarm_post;
                ui_cam.Vloss_pre = _cam_ui.Vloss_pre;
                ui_cam.Iv_pre = _cam_ui.Iv_pre;
                ui_cam.Iv_post = _cam_ui.Iv_post;
                ui_cam.Ad_post = _cam_ui.Ad_post;
                ui_cam.Ad_pre = _cam_ui.Ad_pre;
            }
        }
        /// <summary>
        /// Adds to ret_list without clearing it first; only rows whose original camera is activated
        /// and has a nonzero activate_index are added, so placeholder rows that were never filled
        /// stay out.
        /// </summary>
        public void GetAllCameras(ref List<VNP_BASE_UNIT> ret_list)
        {
            if (m_obCamera.Count > 0)
            {
                for (int i = 0; i < m_obCamera.Count; i++)
                {
                    UI_CAMERA ui = m_obCamera[i] as UI_CAMERA;

                    VNP_BASE_UNIT orgin_data = ui.ObjectData;
                    VNP_CAMERA cam = orgin_data as VNP_CAMERA;
                    if (cam.is_activated > 0 && cam.activate_index > 0)
                    {
                        // ChangedData carries the user's edits, while ObjectData above is only
                        // read to decide which rows to include.
                        VNP_BASE_UNIT data = ui.ChangedData;
                        ret_list.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// Header dropdown: sets the chosen option index on every row's motion pre-event time.
        /// </summary>
        private void MotionPreHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Motion_pre = Convert.ToByte(cb.SelectedIndex);
                }
                // Resetting to -1 lets the same option be chosen again next time; the change event
                // this raises is skipped by the index check above.
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same pattern as the motion pre-event header, applied to the motion post-event time.
        /// </summary>
        private void MotionPostHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Motion_post = Convert.ToByte(cb.SelectedIndex);
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same pattern, applied to the alarm pre-event time of every row.
        /// </summary>
        private void AlarmPreHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Alarm_pre = Convert.ToByte(cb.SelectedIndex);
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same pattern, applied to the alarm post-event time of every row.
        /// </summary>
        private void AlarmPostHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Alarm_post = Convert.ToByte(cb.SelectedIndex);
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same pattern, applied to the video loss pre-event time of every row.
        /// </summary>
        private void VlossPreHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Vloss_pre = Convert.ToByte(cb.SelectedIndex);
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same pattern, applied to the intelligent video pre-event time of every row.
        /// </summary>
        private void IvPreHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Iv_pre = Convert.ToByte(cb.SelectedIndex);
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Same pattern, applied to the intelligent video post-event time of every row.
        /// </summary>
        private void IvPostHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_BASE_UNIT ui in m_obCamera)
                {
                    UI_CAMERA cam_ui = ui as UI_CAMERA;
                    cam_ui.Iv_post = Convert.ToByte(cb.SelectedIndex);
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Unlike the other headers, this one changes audio pre-event time only on rows where
        /// IsEnabledAD is true; the other rows keep their value.
        /// </summary>
        private void AudioPreHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_CAMERA ui in m_obCamera)
                {
                    if (ui.IsEnabledAD)
                    {
                        ui.Ad_pre = Convert.ToByte(cb.SelectedIndex);
                    }
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Audio post-event counterpart of the handler above, again limited to rows with
        /// IsEnabledAD set.
        /// </summary>
        private void AudioPostHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex >= 0)
            {
                foreach (UI_CAMERA ui in m_obCamera)
                {
                    if (ui.IsEnabledAD)
                    {
                        ui.Ad_post = Convert.ToByte(cb.SelectedIndex);
                    }
                }
                cb.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Opens the list as soon as the editing dropdown appears, so a single click on a cell
        /// shows the choices.
        /// </summary>
        private void cb_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            cb.IsDropDownOpen = true;
        }

        /// <summary>
        /// Writes the dropdown's SelectedIndex to the property of the selected row named by the
        /// dropdown's Tag; a Tag that matches no case writes nothing.
        /// </summary>
        private void cb_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;

            UI_CAMERA _camera = dgRecEventList.SelectedItem as UI_CAMERA;
            switch (cb.Tag as string)
            {
                case "Motion_pre":
                    _camera.Motion_pre = cb.SelectedIndex;
                    break;
                case "Motion_post":
                    _camera.Motion_post = cb.SelectedIndex;
                    break;
                case "Alarm_pre":
                    _camera.Alarm_pre = cb.SelectedIndex;
                    break;
                case "Alarm_post":
                    _camera.Alarm_post = cb.SelectedIndex;
                    break;
                case "Vloss_pre":
                    _camera.Vloss_pre = cb.SelectedIndex;
                    break;
                case "Iv_pre":
                    _camera.Iv_pre = cb.SelectedIndex;
                    break;
                case "Iv_post":
                    _camera.Iv_post = cb.SelectedIndex;
                    break;
                case "Ad_post":
                    _camera.Ad_post = cb.SelectedIndex;
                    break;
                case "Ad_pre":
                    _camera.Ad_pre = cb.SelectedIndex;
                    break;
            }
            // Leaves edit mode once the value has been written to the row, so the cell shows its
            // display template again.
            dgRecEventList.CancelEdit();
        }

        /// <summary>
        /// Builds a new option list each time a dropdown opens, using the same rules as
        /// SetAllCamera, so the choices follow the current MaxValue; for example, MaxValue 30 gives
        /// 7 entries and index 6 is "30sec".
        /// </summary>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            Collection col = new Collection();
            col.Add(new ComboBoxItemText() { Text = "Off" });
            col.Add(new ComboBoxItemText() { Text = "5sec" });
            col.Add(new ComboBoxItemText() { Text = "10sec" });
            col.Add(new ComboBoxItemText() { Text = "15sec" });
            if (MaxValue == 30 || MaxValue == 60)
            {
                col.Add(new ComboBoxItemText() { Text = "20sec" });
                col.Add(new ComboBoxItemText() { Text = "25sec" });
                col.Add(new ComboBoxItemText() { Text = "30sec" });
            }
            if (MaxValue == 60)
            {
                col.Add(new ComboBoxItemText() { Text = "40sec" });
                col.Add(new ComboBoxItemText() { Text = "50sec" });
                col.Add(new ComboBoxItemText() { Text = "1min" });
            }
            cb.ItemsSource = col;

        }


    }
}
