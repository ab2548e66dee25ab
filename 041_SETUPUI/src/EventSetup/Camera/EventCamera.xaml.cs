/*
 * Pairs a camera's list position and uid with the CheckBox that holds its alarm choice, so each
 * checkbox can be traced back to its camera.
 */
using System.Windows;
using System.Windows.Controls;
using CommonClassLibrary;

using SETUP_UI.Common.Structs;
using System.Windows.Controls.Primitives;

using System.Windows.Browser;
using DataMan_SL;
using TabItem = System.Windows.Controls.TabItem;
using MessageBox = System.Windows.MessageBox;

namespace SETUP_UI.EventSetup.Camera
{
    public class CameraAlarmSource
    {
        public int CameraIndex { get; set; }
        public uint CameraUid { get; set; }
        public CheckBox CameraAlarms { get; set; }
    }
}
