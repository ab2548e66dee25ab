/*
 * Event data carrying one selected item as an untyped object.
 */
using System;
using SETUP_UI.Menu;
using System.Windows.Controls;

namespace SETUP_UI.Common
{
    public class ChangedAllItemEventArg : EventArgs
    {
        public object SelectData { get; set; }
    }
}
