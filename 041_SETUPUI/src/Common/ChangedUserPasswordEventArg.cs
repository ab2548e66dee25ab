/*
 * Event data pairing a user's unsigned identifier with a changed password string.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SETUP_UI.Common
{
    public class ChangedUserPasswordEventArg : EventArgs
    {
        public uint UserUid { get; set; }
        public string ChangedPassword { get; set; }

    }
}
