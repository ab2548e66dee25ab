/*
 * Lists cameras with a nonzero activate_index in a tree, ordered by activate index. Callers can
 * refresh one camera, read the selected camera, re-sort by name or by index, and search by text.
 * SetCameraInfo rebuilds m_obCameraList, the collection the tree is bound to, and the other
 * methods read it or rewrite it in place. The search walks the list in its current order and moves
 * the tree selection to the next hit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DataMan.Structs;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using CommonClassLibrary.CommonWindow;
using DataMan;

using LangLib_SL;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
  public partial class CameraTreeView
  {
    private ObservableCollection<UI_BASE_UNIT> m_obCameraList = new ObservableCollection<UI_BASE_UNIT>();

    public CameraTreeView()
    {
      InitializeComponent();

      this.treeCameraList.ItemsSource = m_obCameraList;
    }

    public void SetCameraInfo( List<VNP_BASE_UNIT> camera_list )
    {
      m_obCameraList.Clear();

      for (int i = 0; i < camera_list.Count; i++)
      {
        VNP_CAMERA camera = camera_list[i] as VNP_CAMERA;
        if (camera.activate_index > 0)
        {
            UI_CAMERA camera_data = new UI_CAMERA(camera);
            m_obCameraList.Add(camera_data);
        }
      }

      // A freshly built list is shown in activate index order.
      this.MySort(TREEVIEW_SORT.ACVITE_INDEX);
    }

    /// <summary>
    /// Replaces the first entry with the same uid by a new UI_CAMERA wrapper, so the tree gets a
    /// replace notification for that item. A null camera or no match changes nothing.
    /// </summary>
    public void UpdateCameraInfo(VNP_CAMERA update_camera)
    {
        if (update_camera == null)
            return;

        for (int i = 0; i < m_obCameraList.Count; i++)
        {
            UI_CAMERA ui_camera = m_obCameraList[i] as UI_CAMERA;
            UI_CAMERA new_camera = new UI_CAMERA(update_camera);

            if (ui_camera.ObjectData.uid == update_camera.uid)
            {
                m_obCameraList[i] = new_camera;
                return;
            }
        }
    }

    public void GetSelectedCamera(ref List<VNP_CAMERA> selectedCamera)
    {
        if (this.treeCameraList.SelectedItem is UI_CAMERA)
        {
            UI_CAMERA selectedNode = (UI_CAMERA)this.treeCameraList.SelectedItem;
            selectedCamera.Add((VNP_CAMERA)selectedNode.ObjectData);
        }
    }

    /// <summary>
    ///  TreeView에 트리를 정렬한다.
    /// </summary>
    public void MySort(TREEVIEW_SORT sort)
    {
      IOrderedEnumerable<UI_BASE_UNIT> sort_list = null;
      switch (sort)
      {
        case TREEVIEW_SORT.NAME:
            sort_list = m_obCameraList.OrderBy(item => item.ObjectData, new CompareVNPName());
          break;
        case TREEVIEW_SORT.ACVITE_INDEX:
            sort_list = m_obCameraList.OrderBy(item => item.ObjectData, new CompareActivateIndex());
          break;
      } //  switch

      // OrderBy reads the whole source before yielding its first item, so writing each item back
      // over m_obCameraList by index rearranges the list without losing entries.
      int Count = 0;
      foreach (UI_BASE_UNIT item in sort_list)
      {
        m_obCameraList[Count++] = item;
      }
    } //  MySort

    /// <summary>
    ///  찾을 문자열
    /// </summary>
    /// <param name="find_str">문자열</param>
    /// <param name="IsMatchCase">대소문자 구별 여부</param>
    /// <param name="IsDown">true = 아래로 찾기, false : 위로 찾기</param>
    public void FindObject(string find_str, bool IsMatchCase = false, bool IsDown = true)
    {
      // The search starts just past the selected item, never tests that item itself, and does not
      // wrap. For example, with A, B, C and B selected, searching down skips A, B turns
      // SelectedSet on, and C is tested first. With nothing selected, the search starts at the
      // first item, or at the last when searching up.
      bool SelectedSet = false;
      bool IsSelected;
      bool result = false;
      StringComparison comparison = StringComparison.OrdinalIgnoreCase;

      if (treeCameraList.SelectedItem == null)
        SelectedSet = true;

      if (IsMatchCase)
        comparison = StringComparison.Ordinal;
      else
        comparison = StringComparison.OrdinalIgnoreCase;

      if (IsDown)
      {
        for (int i = 0; i < m_obCameraList.Count; i++)
        {
          IsSelected = TreeViewWorkarounds.ContainerFromItem(this.treeCameraList, m_obCameraList[i]).IsSelected;
          if (SelectedSet)
          {
            UI_CAMERA camera = m_obCameraList[i] as UI_CAMERA;
            // A hit is a substring of the camera name or the drive name. Case matters only when
            // IsMatchCase is true.
            if (camera.ObjName.IndexOf(find_str, comparison) >= 0 || camera.DriveName.IndexOf(find_str, comparison) >= 0)
            {
                TreeViewWorkarounds.ContainerFromItem(this.treeCameraList, m_obCameraList[i]).IsSelected = true;
              result = true;
              break;
            }
          }

          if (IsSelected)
            SelectedSet = true;
        }//  for
      }
      else
      {
        for (int i = m_obCameraList.Count - 1; i >= 0; i--)
        {
          IsSelected = TreeViewWorkarounds.ContainerFromItem(this.treeCameraList, m_obCameraList[i]).IsSelected;
          if (SelectedSet)
          {
            UI_CAMERA camera = m_obCameraList[i] as UI_CAMERA;
            if (camera.ObjName.IndexOf(find_str, comparison) >= 0 || camera.DriveName.IndexOf(find_str, comparison) >= 0)
            {
                TreeViewWorkarounds.ContainerFromItem(this.treeCameraList, m_obCameraList[i]).IsSelected = true;
              result = true;
              break;
            }
          }

          if (IsSelected)
            SelectedSet = true;
        }//  for
      }//  if

      // With no hit, an error box shows the translated not-found message with find_str filled in,
      // and the selection stays as it was.
      if (!result)
      {
        CommonWindow win = new CommonWindow();
        win.WindowTitle = "BribeNex ware";
        string str = MultilingualOperation.GetTransText("Cannot find '{0}'.");
        win.WindowContents = string.Format(str, find_str);
        win.WindowButtonType = ButtonType.OK;
        win.WindowType = WindowType.ERROR;
        win.Show();
      }
    }
  }
}
