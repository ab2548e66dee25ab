/*
 * Declares one delegate type for handlers of a user selection change; the using directives only
 * import namespaces.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using DataManager.GlobalData;

using SETUP_UI.ClassData;
using SETUP_UI.AddClass;
using SETUP_UI.CommonView;
using SETUP_UI.CommonView.DataGridControls;
using SETUP_UI.ClassMedia;
using SETUP_UI.IONotice;
using SETUP_UI.RecordingSetup;
using SETUP_UI.UI;
using SETUP_UI.Configure;
using SETUP_UI.Common.Popup;

namespace SETUP_UI.Common
{
    /// <summary>
    /// Follows the .NET (sender, args) pattern and returns void, so attached handlers pass no
    /// result back to the raiser.
    /// </summary>
    public delegate void UserSelectChangeEventHandler(object sender, UserSelectChangeEventArg e);
}
