/*
 * Event data carrying one boolean flag, IsSetData, for data grid source events.
 */
using System;
using SETUP_UI.Menu;
using System.Windows.Controls;

namespace SETUP_UI.Common
{
    public class SetDataGridSourceEventArg : EventArgs
    {
        public bool IsSetData { get; set; }

    }
}
