/*
 * Row model for a schedule data grid. Each of its three properties stores the new value and calls
 * the inherited RaisePropertyChanged only when the value actually differs, so assigning an equal
 * value raises no notification.
 */
namespace SETUP_UI.BackUp.Schedule
{
    public class ScheduleDataGridSource : SETUP_UI.Common.ObservableBase
    {
        private string itemnumber;

        public string ItemNumber
        {
            get { return itemnumber; }
            set { if (itemnumber != value) { itemnumber = value; RaisePropertyChanged(p => p.ItemNumber); } }
        }

        private string schedulename;

        public string Schedulename
        {
            get { return schedulename; }
            set { if (schedulename != value) { schedulename = value; RaisePropertyChanged(p => p.Schedulename); } }
        }

        private uint scheduleuid;

        public uint Scheduleuid
        {
            get { return scheduleuid; }
            set { if (scheduleuid != value) { scheduleuid = value; RaisePropertyChanged(p => p.Scheduleuid); } }
        }
    }
}
