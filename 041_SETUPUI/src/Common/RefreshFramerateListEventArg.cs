/*
 * Event data holding a frame rate string, an int device uid and a list of frame rate strings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SETUP_UI.Common
{
    public class RefreshFramerateListEventArg : EventArgs
    {
        public string Framerate { get; set; }

        public int DeviceUid { get; set; }

        public List<string> FramerateList { get; set; }

    }
}
