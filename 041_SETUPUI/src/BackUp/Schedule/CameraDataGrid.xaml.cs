/*
 * Shows one row per camera channel so a backup schedule can pick its cameras, with a header check
 * box that selects or clears every active row at once. GetGridDataSource fills the rows from the
 * schedule system's camera list and marks those whose uid appears in the schedule's cam_uid.
 * CheckItemUid and IsChanged then read the selections back. Rows with uid 0 stand for deactivated
 * channels, and the header handlers, header sync and change detection skip them. The header check
 * box is captured only when it loads, so header sync does nothing before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan.Utility;
using DataMan.Structs;
using SETUP_UI.Common.Main;

namespace SETUP_UI.BackUp.Schedule
{
	public partial class CameraDataGrid : UserControl
	{
		/// <summary>
		/// Asked for the camera list on every GetGridDataSource call, so each refresh shows the
		/// current cameras.
		/// </summary>
		ScheduleSystem scheduleSystem = new ScheduleSystem();

		/// <summary>
		/// Set by cbHeaderMotion_Loaded; cbHeaderMotionUpdated checks it for null because it is
		/// unset until the header template loads.
		/// </summary>
		private CheckBox cbTemplateSelect;
		private bool flagClickMode = false;
		private uint[] preUint;

		public CameraDataGrid()
		{
			InitializeComponent();
			SetLanguage();
		}
		public void SetLanguage()
		{
			this.cameraDataGrid.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("Select");
			this.cameraDataGrid.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
		}
		/// <summary>
		/// Stops at the first active row whose check state disagrees with membership in cam_uid.
		/// For example, a selected row with uid 7 and a cam_uid without 7 returns true. Uids in
		/// cam_uid that no row holds are not looked at, and a grid with no list returns false.
		/// </summary>
		public bool IsChanged(VNP_BACKUP_SCHEDULE backupSchedule)
		{
			List<CameraSource> datas = this.cameraDataGrid.ItemsSource as List<CameraSource>;
			if (datas == null)
				return false;

			for (int i = 0; i < datas.Count; i++)
			{
				if (datas[i].CameraUid != 0)
				{
					if (datas[i].IsSelected)
					{
						if (!backupSchedule.cam_uid.Contains<uint>(datas[i].CameraUid))
							return true;	// data changed
					}
					else
					{
						if (backupSchedule.cam_uid.Contains<uint>(datas[i].CameraUid))
							return true;    // data changed
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// A null schedule empties the grid, and a null MainSystem leaves it untouched. Otherwise
		/// row i is matched to sources[i] by position, and rows past the end of sources stay
		/// "Deactivated".
		/// </summary>
		public void GetGridDataSource(VNP_BACKUP_SCHEDULE backupSchedule)
		{
			if (backupSchedule == null)
			{
				this.cameraDataGrid.ItemsSource = null;
				cbHeaderMotionUpdated();
				return;
			}

			MainSystem mainSystem = MainSystem.Instance();

			if (mainSystem == null)
				return;

			if (this.cameraDataGrid.ItemsSource == null)
			{
				this.cameraDataGrid.ItemsSource = new List<CameraSource>();
			}
			
			List<CameraDataGridSource> sources = scheduleSystem.GetCameraSource();
			List<CameraSource> gridSources = this.cameraDataGrid.ItemsSource as List<CameraSource>;
			if (gridSources != null)
			{
				// The row objects are rebuilt only when the count differs from MaxChannel. For
				// example, 8 existing rows with MaxChannel 16 are cleared and replaced by 16 new
				// ones; otherwise the same objects are reused.
				if (gridSources.Count != mainSystem.MaxChannel)
				{
					gridSources.Clear();
					for (int i = 0; i < mainSystem.MaxChannel ; i++)
					{
						gridSources.Insert(i, new CameraSource());
					}
				}

				// Every row is reset first, so names, uids and selections left from the previous
				// schedule cannot carry over into this one.
				for (int i = 0; i < mainSystem.MaxChannel; i++)
				{
					gridSources[i].Index = i + 1;
					gridSources[i].CameraName = "Deactivated";
					gridSources[i].CameraUid = 0;
					gridSources[i].ActivatedIndex = 0;
					gridSources[i].IsSelected = false;
					
					if (sources.Count > i)
					{
						CameraDataGridSource record = sources[i];
						if (record.IsActivation)
						{
							gridSources[i].CameraName = record.CameraName;
							gridSources[i].CameraUid = record.CameraUid;
							gridSources[i].ActivatedIndex = record.CameraIndex;
							
							if(backupSchedule.cam_uid.Contains<uint>(record.CameraUid))
							{
								gridSources[i].IsSelected = true;
							}
						}
					}
					// Called once per row, after all of its fields have their final values.
					gridSources[i].TextUpdate();
				}
			}
			// Brings the header check box in line with the rows just loaded.
			cbHeaderMotionUpdated();
		}
		
		/// <summary>
		/// Yields the uids of the selected rows in grid order.
		/// </summary>
		public uint[] CheckItemUid()
		{
			// Returns an empty array when the grid has no rows.
			var result = from obj in (this.cameraDataGrid.ItemsSource as List<CameraSource>) ?? new List<CameraSource>()
						 where obj.IsSelected == true
						 select obj.CameraUid;
			return result.ToArray();
		}

		/// <summary>
		/// Reads the header's check state after the click and copies it to every active row,
		/// leaving deactivated rows as they are.
		/// </summary>
		private void Header_Click(object sender, RoutedEventArgs e)
		{
			if (this.cameraDataGrid.ItemsSource as List<CameraSource> == null)
				return;

			if (this.cbTemplateSelect.IsChecked == true)
			{
				foreach (CameraSource source in this.cameraDataGrid.ItemsSource as List<CameraSource>)
				{
					if (source.CameraUid != 0)
					{
						source.IsSelected = true;
					}
				}
			}
			else
			{
				foreach (CameraSource source in this.cameraDataGrid.ItemsSource as List<CameraSource>)
				{
					if (source.CameraUid != 0)
					{
						source.IsSelected = false;
					}
				}
			}
		}

		private void Header_Unchecked(object sender, RoutedEventArgs e)
		{
			if (this.cameraDataGrid.ItemsSource as List<CameraSource> != null)
			{
				foreach (CameraSource source in this.cameraDataGrid.ItemsSource as List<CameraSource>)
				{
					if (source.CameraUid != 0)
					{
						source.IsSelected = false;
					}
				}
			}
		}

		private void Header_Checked(object sender, RoutedEventArgs e)
		{
			if (this.cameraDataGrid.ItemsSource as List<CameraSource> != null)
			{
				foreach (CameraSource source in this.cameraDataGrid.ItemsSource as List<CameraSource>)
				{
					if (source.CameraUid != 0)
					{
						source.IsSelected = true;
					}
				}
			}
		}

		/// <summary>
		/// The header ends up checked only if every active row is selected. The first unselected
		/// active row unchecks it and returns. With no active rows the loop finds nothing, so the
		/// header is checked.
		/// </summary>
		private void cbHeaderMotionUpdated()
		{
			if (this.cameraDataGrid == null)
				return;

			List<CameraSource> datas = this.cameraDataGrid.ItemsSource as List<CameraSource>;
			if (datas == null)
				return;

			foreach (CameraSource source in datas)
			{
				if (source.CameraUid != 0)
				{
					if (source.IsSelected == false)
					{
						if (this.cbTemplateSelect != null)
						{
							this.cbTemplateSelect.IsChecked = false;
						}
						return;
					}
				}
			}

			if (this.cbTemplateSelect != null)
			{
				this.cbTemplateSelect.IsChecked = true;
			}
		}

		/// <summary>
		/// Keeps the header check box so other handlers can read and set it.
		/// </summary>
		private void cbHeaderMotion_Loaded(object sender, RoutedEventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			this.cbTemplateSelect = cb;
		}

		/// <summary>
		/// Any row check box click may complete or break "all selected", so the header is
		/// re-synced.
		/// </summary>
		private void cbSelect_Click(object sender, RoutedEventArgs e)
		{
			cbHeaderMotionUpdated();
		}
	}
}
