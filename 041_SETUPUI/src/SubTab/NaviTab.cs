/*
 * Provides one shared NaviTab object, two static brushes the sub tabs use for button text, and a
 * MainTabNavigate event that MainNavigate raises with a tab index and a URI string. Subscribers
 * attach to the event on the object returned by Instance(); nothing is raised when no one has
 * subscribed.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SETUP_UI.Common;

namespace SETUP_UI.SubTab
{
    public class NaviTab
    {
        static readonly System.Windows.Media.SolidColorBrush selectSolidBrush = new SolidColorBrush(Color.FromArgb(255, 100, 130, 170));
        static readonly System.Windows.Media.SolidColorBrush nomalSolidBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

        /// <summary>
        /// Holds the single instance; the runtime initializes this type's static field once, so
        /// every Instance() call returns the same object.
        /// </summary>
        private class Nested
        {
            private Nested()
            {
            }

            internal static readonly NaviTab instance = new NaviTab();
        }

        public event MainTabNavigateEventHandler MainTabNavigate;

        public static SolidColorBrush SelectSolidBrush
        {
            get { return selectSolidBrush; }
        }

        public static SolidColorBrush NomalSolidBrush
        {
            get { return nomalSolidBrush; }
        }

        public static NaviTab Instance()
        {
            return Nested.instance;
        }
        /// <summary>
        /// 파라메타는 탭의 인덱스와 그에 해당 되는  uri를 넘겨준다.
        /// </summary>
        public void MainNavigate(int MainTabIndex, string Uri)
        {
            // When no handler is attached, the method returns without creating the event argument.
            MainTabNavigateEventHandler handler = this.MainTabNavigate;
            if (handler != null)
            {
                MainTabNavigateEventArg dargs = new MainTabNavigateEventArg();
                dargs.Index = MainTabIndex;
                dargs.URI = Uri;
                MainTabNavigate(this, dargs);
            }
        }
    }
}
