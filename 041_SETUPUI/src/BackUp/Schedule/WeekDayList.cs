/*
 * Builds one shared, lazily created list of translated weekday names, ordered Sunday through
 * Saturday, for binding in the backup schedule UI. The private constructor fills the list once,
 * and SetCollectionData can be called again to rebuild it in the current language.
 */
using System.Collections.ObjectModel;
using System.Windows;

using DataMan.Structs;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using LangLib_SL;


namespace SETUP_UI.BackUp.Schedule
{
    /// <summary>
    /// WeekDayList Class [Singleton Pattern]
    /// </summary>
    public class WeekDayList
    {
        #region [field]
        public static WeekDayList Instance()
        {
            return Nested.instance;
        }
        private WeekDayList()
        {
            SetCollectionData();
        }

        #region [NESTED CLASS]
        private class Nested
        {
            static Nested()
            {
            }

            /// <summary>
            /// The empty static constructor in Nested keeps the C# compiler from marking the type
            /// beforefieldinit, so this instance is built on the first call to Instance() rather
            /// than earlier.
            /// </summary>
            internal static readonly WeekDayList instance = new WeekDayList();
        }

        #endregion

        public ObservableCollection<string> WeekCollection = new ObservableCollection<string>();
        #endregion

        /// <summary>
        /// c# std::array와 StringTable의 Day는 순서가 같습니다 수정시 수정필요
        /// </summary>
        public void SetCollectionData()
        {
            var day1 = MultilingualOperation.GetTransText("SUN");
            var day2 = MultilingualOperation.GetTransText("MON");
            var day3 = MultilingualOperation.GetTransText("TUE");
            var day4 = MultilingualOperation.GetTransText("WED");
            var day5 = MultilingualOperation.GetTransText("THU");
            var day6 = MultilingualOperation.GetTransText("FRI");
            var day7 = MultilingualOperation.GetTransText("SAT");
            var weekList = new[] {day1, day2, day3, day4, day5, day6, day7};

            // The collection is cleared before refilling, so repeated calls replace the names
            // instead of appending a second set of seven.
            this.WeekCollection.Clear();

            foreach (var day in weekList)
            {
                this.WeekCollection.Add(day);
            }
        }
    }
}
