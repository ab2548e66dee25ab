/*
 * Keeps a MainSystem reference taken from MainSystem.Instance() when a ScheduleResponse is
 * created, and declares nothing else.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SETUP_UI.Commands;
using DataMan;
using DataMan.Structs;
using DataMan.Contants;
using SETUP_UI.Common;
using SETUP_UI.Common.Language;
using SETUP_UI.Common.Main;
using System.Runtime.Serialization.Json;
using System.Windows.Browser;
using System.Net.Sockets;
using SchClassLibrary;

namespace SETUP_UI.BackUp.Schedule
{
    public class ScheduleResponse
    {
        /// <summary>
        /// Set for each instance before any constructor body runs.
        /// </summary>
        SETUP_UI.Common.Main.MainSystem main = SETUP_UI.Common.Main.MainSystem.Instance();
    }
}
