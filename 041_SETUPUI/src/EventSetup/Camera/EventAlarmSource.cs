/*
 * Exposes one shared, observable collection of check boxes, so every EventAlarmSource instance
 * reads and changes the same static list through its AlarmBox property.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.Common.Main;

namespace SETUP_UI.EventSetup.Camera
{
    public class EventAlarmSource
    {
        public EventAlarmSource()
        {
        }

        /// <summary>
        /// Although this is an instance property, it returns the static BoxCollection, so changes
        /// made through any instance are visible to all others.
        /// </summary>
        public ObservableCollection<CheckBox> AlarmBox
        {
            get
            {
                return BoxCollection;
            }
        }

        public static ObservableCollection<CheckBox> BoxCollection = new ObservableCollection<CheckBox>();

    }
}
