/*
 * Lists backup schedules in a data grid, keeps one schedule selected across reloads, and reports
 * the selection and the row count through its events. OpenPage subscribes to the main system's UI
 * events and loads the grid, and ClosePage unsubscribes, so the two are meant to be called in
 * pairs. When the main system reports that a schedule was created, changed or deleted, the list is
 * reloaded from the schedule system and a row is chosen: the new or changed uid, or for a delete
 * the old row position. The Add button opens a separate window, and Delete confirms and then asks
 * the main system to remove the selected object.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common;
using System.Collections.ObjectModel;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using CommonClassLibrary.CommonWindow;
using DataCommand;

namespace SETUP_UI.BackUp.Schedule
{
	public partial class ScheduleDataGrid : UserControl
	{
		/// <summary>
		/// Listeners get the newly selected uid and the uid selected before;
		/// SetScheduleDataGridSource always passes 0 as the previous uid.
		/// </summary>
		public event ChangedSchduleItemEventHandler ChangedSchduleItemEvnet;
		public event SetDataGridSourceEventHandler SetDataGridSourceEvent;
		public event DataCountCheckCountEventHandler DataCountCheckCount;

		private MainSystem mainSystem = MainSystem.Instance();
		private ScheduleSystem scheduleSystem = ScheduleSystem.Instance();

		/// <summary>
		/// Set to true once a non-null source has been bound and never set back to false here, so
		/// it stays true after the first successful load.
		/// </summary>
		bool IsGetDataSource = false;
		/// <summary>
		/// Uid of the selected schedule, with 0 meaning none; being static, every instance of this
		/// control shares it and it outlives ClosePage.
		/// </summary>
		static uint preSelectUid = 0;

		public ScheduleDataGrid()
		{
			InitializeComponent();
			scheduleDataGrid.SelectionChanged += new SelectionChangedEventHandler(scheduleDataGrid_SelectionChanged);
			btn_Add.Click += new RoutedEventHandler(btn_Add_Click);
			btn_Delete.Click += new RoutedEventHandler(btn_Delete_Click);

			SetLanguage();
		}

		public void SetLanguage()
		{
			scheduleDataGrid.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
			scheduleDataGrid.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Name");
			btn_Add.Content = LangLib_SL.MultilingualOperation.GetTransText("Add");
			btn_Delete.Content = LangLib_SL.MultilingualOperation.GetTransText("Delete");
		}

		public void OpenPage()
		{
			// A second OpenPage without a ClosePage in between adds another subscription, and
			// every response would then be handled twice.
			mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
			SetScheduleDataGridSource(scheduleSystem.GetScheduleSource());
		}

		public void ClosePage()
		{
			// A new delegate to the same instance method compares equal to the one added in
			// OpenPage, so this removes that subscription.
			mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
		}

		/// <summary>
		/// Binds the collection, announces whether a source was set, restores the selection by uid,
		/// announces the selection, then reports the row count and sets the Delete button.
		/// </summary>
		private void SetScheduleDataGridSource(ObservableCollection<ScheduleDataGridSource> scheduleDataGridSourceCollection)
		{
			// Read before rebinding because assigning ItemsSource can clear the grid's selection;
			// it is only the fallback when the remembered uid is gone.
			int preScheduleIndex = scheduleDataGrid.SelectedIndex;
			scheduleDataGrid.ItemsSource = scheduleDataGridSourceCollection;
			if (scheduleDataGrid.ItemsSource != null)
				IsGetDataSource = true;

			if (SetDataGridSourceEvent != null)
				SetDataGridSourceEvent(this, new SetDataGridSourceEventArg { IsSetData = IsGetDataSource });

			if (scheduleDataGridSourceCollection.Count > 0)
			{
                // With nothing remembered, the first row becomes the selection.
                if (preSelectUid == 0)
                    preSelectUid = scheduleDataGridSourceCollection[0].Scheduleuid;

                var selectItem = scheduleDataGridSourceCollection.FirstOrDefault(obj => obj.Scheduleuid == preSelectUid);
                // Fallback by position: an old index of 4 with 3 rows left clamps to 2, an old
                // index of -1 becomes 0, and that row's uid is then remembered.
                if (selectItem == null)
                {
                    if (preScheduleIndex >= scheduleDataGridSourceCollection.Count)
                        preScheduleIndex = scheduleDataGridSourceCollection.Count - 1;
                    if (preScheduleIndex < 0)
                        preScheduleIndex = 0;

                    preSelectUid = scheduleDataGridSourceCollection[preScheduleIndex].Scheduleuid;
                    scheduleDataGrid.SelectedIndex = preScheduleIndex;
                }
                else
                    scheduleDataGrid.SelectedIndex = scheduleDataGridSourceCollection.IndexOf(selectItem);

                // Setting SelectedIndex above can already have raised SelectionChanged, so
                // listeners may receive this selection twice.
                ChangedSchduleItemEvnet(this, new ChangedSchduleItemEventArg { ScheduleUid = preSelectUid, PreScheduleUid = 0 });
			}

			if (DataCountCheckCount != null)
			{
				DataCountCheckCountEventArg arg = new DataCountCheckCountEventArg();
				ObservableCollection<ScheduleDataGridSource> data = scheduleDataGrid.ItemsSource as ObservableCollection<ScheduleDataGridSource>;
                if (data == null)
                    arg.DataCount = 0;
                else
                    arg.DataCount = data.Count;

                DataCountCheckCount(this, arg);

                // Delete is enabled only when at least one row exists.
                if (data.Count > 0)
                    btn_Delete.IsEnabled = true;
                else
                    btn_Delete.IsEnabled = false;
			}
		}

		/// <summary>
		/// Handles a created schedule by storing its uid first, so the reload selects the new row;
		/// the lookup then requires that uid to be in the reloaded list.
		/// </summary>
		private void InsertBackupScheduleData(uint uid)
		{
			preSelectUid = uid;
			SetScheduleDataGridSource(scheduleSystem.GetScheduleSource());
			ObservableCollection<ScheduleDataGridSource> data = scheduleDataGrid.ItemsSource as ObservableCollection<ScheduleDataGridSource>;

           ScheduleDataGridSource selectItem = data.First(obj => obj.Scheduleuid == preSelectUid);
           scheduleDataGrid.SelectedIndex = data.IndexOf(selectItem);

			if (DataCountCheckCount != null)
			{
				DataCountCheckCountEventArg arg = new DataCountCheckCountEventArg();
				arg.DataCount = data == null ? 0 : data.Count;
				DataCountCheckCount(this, arg);
			}

            btn_Delete.IsEnabled = data == null || data.Count <= 0 ? false : true;
		}

		/// <summary>
		/// Same flow as for a created schedule, using the uid of the changed schedule so it stays
		/// selected after the reload.
		/// </summary>
		private void UpdateBakcupScheduleData(VNP_BACKUP_SCHEDULE backupSchedule)
		{
			preSelectUid = backupSchedule.uid;
			SetScheduleDataGridSource(scheduleSystem.GetScheduleSource());
			ObservableCollection<ScheduleDataGridSource> data = scheduleDataGrid.ItemsSource as ObservableCollection<ScheduleDataGridSource>;

            ScheduleDataGridSource selectItem = data.First(obj => obj.Scheduleuid == preSelectUid);
            scheduleDataGrid.SelectedIndex = data.IndexOf(selectItem);

			if (DataCountCheckCount != null)
			{
				DataCountCheckCountEventArg arg = new DataCountCheckCountEventArg();
				arg.DataCount = data == null ? 0 : data.Count;
				DataCountCheckCount(this, arg);
			}

            btn_Delete.IsEnabled = data == null || data.Count <= 0 ? false : true;
		}

		private void DeleteBackupScheduleData(uint backupScheduleUid)
		{
            // Captured before the reload, so the choice of row follows the position that was
            // selected and not a uid.
            int preIndex = scheduleDataGrid.SelectedIndex;
            SetScheduleDataGridSource(scheduleSystem.GetScheduleSource());

            ObservableCollection<ScheduleDataGridSource> data = scheduleDataGrid.ItemsSource as ObservableCollection<ScheduleDataGridSource>;
            // Overrides the selection chosen by the reload. If row 2 of 3 is deleted, 2 rows
            // remain, 2 <= 2, and index 1 (the new last row) is selected. Deleting row 0 of 3
            // keeps index 0, which now holds the next schedule.
            if(data == null)
                scheduleDataGrid.SelectedIndex = -1;
            else
                if(data.Count <= preIndex)
                    scheduleDataGrid.SelectedIndex = preIndex - 1;
                else
                    scheduleDataGrid.SelectedIndex = preIndex;

			if (DataCountCheckCount != null)
			{
				DataCountCheckCountEventArg arg = new DataCountCheckCountEventArg();
				arg.DataCount = data == null ? 0 : data.Count;
				DataCountCheckCount(this, arg);
			}

            btn_Delete.IsEnabled = data == null || data.Count <= 0 ? false : true;
		}

		private void btn_Add_Click(object sender, RoutedEventArgs e)
		{
			// Opened without blocking; a created schedule is reported later as ScheduleCreate_OK
			// through main_UIEvent.
			AddScudule addScudule = new AddScudule();
			addScudule.Show();
		}

		void btn_Delete_Click(object sender, RoutedEventArgs e)
		{
			// The selected row is read inside the callback, only after a yes answer, not at the
			// moment of the click; a completed delete returns as ScheduleDelete_OK.
			WindowManager.ShowWindow(ButtonType.YESNO, WindowType.QUESTION, (obj, arg) =>
			{
				if (arg.IsResult == true)
				{
					ScheduleDataGridSource selectItem = scheduleDataGrid.SelectedItem as ScheduleDataGridSource;

					if (selectItem != null)
					{
						VNP_BASE_UNIT backuptObj = mainSystem.GetObject(selectItem.Scheduleuid);
						if (backuptObj != null)
							mainSystem.DeleteNiwObject(backuptObj, 15);
					}
				}
			}, "Are you sure you want to delete the selected item and all related information?");
		}

		/// <summary>
		/// Moves the selection to a given uid in the current source; the uid must be present in the
		/// bound list, since First finds no match otherwise.
		/// </summary>
		public void SelectItem(uint uid)
		{
            preSelectUid = uid;

            ObservableCollection<ScheduleDataGridSource> data = scheduleDataGrid.ItemsSource as ObservableCollection<ScheduleDataGridSource>;
            ScheduleDataGridSource selectItem = data.First(obj => obj.Scheduleuid == preSelectUid);
            scheduleDataGrid.SelectedIndex = data.IndexOf(selectItem);
		}

		private void scheduleDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ScheduleDataGridSource source = scheduleDataGrid.SelectedItem as ScheduleDataGridSource;
			// The old uid is saved before it is overwritten so listeners get both values; a
			// cleared selection reports 0.
			uint preUid = preSelectUid;

			if (source != null)
				preSelectUid = source.Scheduleuid;
			else
				preSelectUid = 0;

			ChangedSchduleItemEventArg arg = new ChangedSchduleItemEventArg();
			arg.ScheduleUid = preSelectUid;
			arg.PreScheduleUid = preUid;
			if (ChangedSchduleItemEvnet != null)
				ChangedSchduleItemEvnet(this, arg);
		}

		void main_UIEvent(object sender, UIEventArgs e)
		{
			// For each handled response e.Data holds a schedule uid; a change is applied only when
			// that uid resolves to a VNP_BACKUP_SCHEDULE, and all other responses are ignored.
			switch (e.Description)
			{
				case UI_RESPONSE.ScheduleCreate_OK:
					InsertBackupScheduleData((uint)e.Data);
					break;
				case UI_RESPONSE.ScheduleChange_OK:
					VNP_BACKUP_SCHEDULE thisBackupSchedule = mainSystem.GetObject((uint)e.Data) as VNP_BACKUP_SCHEDULE;
					if (thisBackupSchedule != null)
					{
						UpdateBakcupScheduleData(thisBackupSchedule);
					}
					break;
				case UI_RESPONSE.ScheduleDelete_OK:
					DeleteBackupScheduleData((uint)e.Data);
					break;
				default:
					break;
			}
		}
	}
}
