/*
 * Shows one grid row per camera slot for editing each camera's normal and event recording frame
 * type, fps and retention period, either per cell or for all rows at once through column-header
 * combo boxes. SetMaxCamera must run first to fill numbered placeholder rows. SetAllCamera then
 * overwrites the slots of activated cameras, the Update methods copy new settings into the
 * matching row, and GetAllCamera reads the edits back out. Adding or replacing rows in m_obCamera
 * updates the grid bound to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DataMan.Structs;
using SETUP_UI.RecordingSetup.GaldaNor;

using LangLib_SL;

namespace SETUP_UI.RecordingSetup.Camera
{
  public partial class CameraDataGrid : UserControl
  {
    /// <summary>
    /// Grid rows. After SetAllCamera, slot i holds the camera whose activate_index is i + 1.
    /// </summary>
    private ObservableCollection<UI_BASE_UNIT> m_obCamera = new ObservableCollection<UI_BASE_UNIT>();

    public CameraDataGrid()
    {
      InitializeComponent();

      dgRecCamera.ItemsSource = m_obCamera;

      // Moving to a cell puts it straight into edit mode, so the combo editor appears without a
      // second click.
      dgRecCamera.CurrentCellChanged += new EventHandler<EventArgs>(dgRecCamera_CurrentCellChanged);

      this.SetLanguage();
    }

    /// <summary>
    /// Column indexes follow the grid's column order. Each header is looked up in the translation
    /// table, so calling this again retitles the columns.
    /// </summary>
    public void SetLanguage()
    {
        this.dgRecCamera.Columns[0].Header = MultilingualOperation.GetTransText("No.");
        this.dgRecCamera.Columns[1].Header = MultilingualOperation.GetTransText("Camera Name");
        this.dgRecCamera.Columns[2].Header = MultilingualOperation.GetTransText("Normal MPEG");
        this.dgRecCamera.Columns[3].Header = MultilingualOperation.GetTransText("Normal MJPEG");
        this.dgRecCamera.Columns[4].Header = MultilingualOperation.GetTransText("Event MPEG");
        this.dgRecCamera.Columns[5].Header = MultilingualOperation.GetTransText("Event MJPEG");
        this.dgRecCamera.Columns[6].Header = MultilingualOperation.GetTransText("Expected retention");
        this.dgRecCamera.Columns[7].Header = MultilingualOperation.GetTransText("Retention period");
    }

    void dgRecCamera_CurrentCellChanged(object sender, EventArgs e)
    {
      // Rows whose camera uid is 0 are not put into edit mode. The cast expects every row to be a
      // UI_CAMERA.
      if (this.dgRecCamera.SelectedItem != null)
      {
          if ((dgRecCamera.SelectedItem as UI_CAMERA).ObjectData.uid != 0)
          {
              this.dgRecCamera.BeginEdit();
          }
      }
    }

    /// <summary>
    ///  GraidView의 전체 개수를 변경해준다.
    /// </summary>
    /// <param name="max_camera_count"> Camera의 전체 개수 </param>
    public void SetMaxCamera(byte max_camera_count)
    {
      // Drops all earlier rows. For example, a count of 3 gives rows No 1, 2 and 3 over new
      // cameras with activate_index 1, 2 and 3.
      m_obCamera.Clear();

      for (int i = 0; i < max_camera_count; i++)
      {
        var camera = new VNP_CAMERA() { activate_index = (byte)(i + 1) };
        UI_CAMERA new_camera = new UI_CAMERA(camera);
        new_camera.No = i + 1;
        m_obCamera.Add(new_camera);
      }
    }

    public void SetAllCamera(List<VNP_BASE_UNIT> camera_list)
    {
        // Needs SetMaxCamera to have made at least activate_index rows, since each activated
        // camera replaces the row at activate_index - 1. For example, activate_index 5 lands in
        // the fifth row. Cameras with is_activated 0 leave their placeholder row untouched.
        for (int i = 0; i < camera_list.Count; i++)
        {
            VNP_CAMERA camera = camera_list[i] as VNP_CAMERA;

            if (camera.is_activated != 0)
            {
                UI_CAMERA camera_data = new UI_CAMERA(camera);
                camera_data.No = camera.activate_index;
                m_obCamera[camera.activate_index - 1] = camera_data;
            }
        }
    }

    public void UpdateCamera(VNP_CAMERA update_camera)
    {
        if (update_camera == null)
            return;

        // Takes the first row with the same uid and copies the five recording settings onto it,
        // keeping the existing row object. Wrapping update_camera in a UI_CAMERA gives the values
        // in the row's own form. A null camera or no match changes nothing.
        UI_BASE_UNIT item = m_obCamera.FirstOrDefault(new Func<UI_BASE_UNIT, bool>(unit => unit.ObjectData.uid == update_camera.uid));

        if (item != null)
        {
            UI_CAMERA ui_camera = item as UI_CAMERA;
            UI_CAMERA new_camera = new UI_CAMERA(update_camera);
            ui_camera.Normal_rec_frame_type = new_camera.Normal_rec_frame_type;
            ui_camera.Normal_rec_fps = new_camera.Normal_rec_fps;
            ui_camera.Event_rec_frame_type = new_camera.Event_rec_frame_type;
            ui_camera.Event_rec_fps = new_camera.Event_rec_fps;
            ui_camera.Rec_autodel_duration = new_camera.Rec_autodel_duration;
        }
    }

    public void UpdateCamera_EXP_Hour(VNP_CAMERA update_camera, uint exp_hours)
    {
        if (update_camera == null)
            return;

        // Same copy as UpdateCamera, plus the expected retention, which comes from exp_hours and
        // not from update_camera.
        UI_BASE_UNIT item = m_obCamera.FirstOrDefault(new Func<UI_BASE_UNIT, bool>(unit => unit.ObjectData.uid == update_camera.uid));

        if (item != null)
        {
            UI_CAMERA ui_camera = item as UI_CAMERA;
            UI_CAMERA new_camera = new UI_CAMERA(update_camera);
            ui_camera.Normal_rec_frame_type = new_camera.Normal_rec_frame_type;
            ui_camera.Normal_rec_fps = new_camera.Normal_rec_fps;
            ui_camera.Event_rec_frame_type = new_camera.Event_rec_frame_type;
            ui_camera.Event_rec_fps = new_camera.Event_rec_fps;
            ui_camera.Rec_autodel_duration = new_camera.Rec_autodel_duration;
            ui_camera.Rec_retention_able_duration = exp_hours;
        }
    }

    /// <summary>
    /// Appends to ret_list without clearing it. A row is taken when its stored camera has
    /// is_activated and activate_index both above 0. What gets added is ChangedData, which carries
    /// the grid edits.
    /// </summary>
    public void GetAllCamera(ref List<VNP_BASE_UNIT> ret_list)
    {
      if (m_obCamera.Count > 0)
      {
        for (int i = 0; i < m_obCamera.Count; i++)
        {
          UI_CAMERA camera = m_obCamera[i] as UI_CAMERA;

          VNP_CAMERA original_camera = camera.ObjectData as VNP_CAMERA;
          if (original_camera.is_activated > 0 &&
            original_camera.activate_index > 0)
          {
            VNP_BASE_UNIT changed = camera.ChangedData;

            ret_list.Add(changed);
          }
        }
      }
    }

    /// <summary>
    /// The chosen index becomes the normal frame type of every row. Resetting SelectedIndex to -1
    /// lets the same choice be picked again, and the SelectionChanged raised by that reset is
    /// skipped by the &gt;= 0 check.
    /// </summary>
    private void NormalMPEGHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;

      if (cb.SelectedIndex >= 0)
      {
        UI_CAMERA temp_camera = null;
        foreach (UI_BASE_UNIT item in m_obCamera)
        {
          temp_camera = item as UI_CAMERA;
          temp_camera.Normal_rec_frame_type = Convert.ToByte(cb.SelectedIndex);
        }

        cb.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Same pattern, applied to the normal fps of every row.
    /// </summary>
    private void NormalMJPEGHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;

      if (cb.SelectedIndex >= 0)
      {
        UI_CAMERA temp_camera = null;
        foreach (UI_BASE_UNIT item in m_obCamera)
        {
          temp_camera = item as UI_CAMERA;
          temp_camera.Normal_rec_fps = Convert.ToByte(cb.SelectedIndex);
        }

        cb.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Same pattern for the event frame type.
    /// </summary>
    private void EventMPEGHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;

      if (cb.SelectedIndex >= 0)
      {
        UI_CAMERA temp_camera = null;
        foreach (UI_BASE_UNIT item in m_obCamera)
        {
          temp_camera = item as UI_CAMERA;
          temp_camera.Event_rec_frame_type = Convert.ToByte(cb.SelectedIndex);
        }
        cb.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Same pattern for the event fps.
    /// </summary>
    private void EventMJPEGHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;

      if (cb.SelectedIndex >= 0)
      {
        UI_CAMERA temp_camera = null;
        foreach (UI_BASE_UNIT item in m_obCamera)
        {
          temp_camera = item as UI_CAMERA;
          temp_camera.Event_rec_fps = Convert.ToByte(cb.SelectedIndex);
        }
        cb.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Same pattern for the retention period, stored as a ushort auto-delete duration.
    /// </summary>
    private void RetentionPeiodHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;

      if (cb.SelectedIndex >= 0)
      {
        UI_CAMERA temp_camera = null;
        foreach (UI_BASE_UNIT item in m_obCamera)
        {
          temp_camera = item as UI_CAMERA;
          temp_camera.Rec_autodel_duration = Convert.ToUInt16(cb.SelectedIndex);
        }

        cb.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Opens the editor combo's list as soon as it loads, so entering edit mode shows the choices
    /// at once.
    /// </summary>
    private void cb_Loaded(object sender, RoutedEventArgs e)
    {
      ComboBox cb = (ComboBox)sender;
      cb.IsDropDownOpen = true;
    }

    private void cb_DropDownClosed(object sender, EventArgs e)
    {
      ComboBox cb = (ComboBox)sender;
      UI_CAMERA ui_camera = this.dgRecCamera.SelectedItem as UI_CAMERA;

      // Tag names the property this editor combo writes, since all editing columns share this
      // handler; closing with no selection leaves SelectedIndex at -1, and then no property is
      // written.
      if (cb.SelectedIndex >= 0)
      switch ((string)cb.Tag)
      {
        case "Normal_rec_frame_type":
          ui_camera.Normal_rec_frame_type = (byte)cb.SelectedIndex;
          break;
        case "Normal_rec_fps":
          ui_camera.Normal_rec_fps = (byte)cb.SelectedIndex;
          break;
        case "Event_rec_frame_type":
          ui_camera.Event_rec_frame_type = (byte)cb.SelectedIndex;
          break;
        case "Event_rec_fps":
          ui_camera.Event_rec_fps = (byte)cb.SelectedIndex;
          break;
        case "Rec_autodel_duration":
          ui_camera.Rec_autodel_duration = (ushort)cb.SelectedIndex;
          break;
      }

      // Leaves edit mode after the value has been written directly to the row, whether or not a
      // choice was made.
      this.dgRecCamera.CancelEdit();
    }
  }
}
