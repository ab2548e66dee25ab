/*
 * Carries an integer index and a string URI as settable event data.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SETUP_UI.Common
{
    public class MainTabNavigateEventArg : EventArgs
    {
        public int Index { get; set; }

        public string URI { get; set; }
    }

}
