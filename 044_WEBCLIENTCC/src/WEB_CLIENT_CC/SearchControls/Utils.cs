/*
 * Event argument types used by the search controls: a click position, a searched day's record time
 * range with raw time zone bytes, an authority flag, and a selected day's record range.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Browser;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.GTile;
using WEB_CLIENT_CC.Net;
using WEB_CLIENT_CC.GTileContainer;
using CommonClassLibrary.DataBinding;
using CommonClassLibrary;
using WEB_CLIENT_CC.SearchControls.OpenTileTimelineData;
using WEB_CLIENT_CC.CameraDB;
using DataManSL.Core.Demo.Models;


namespace WEB_CLIENT_CC.SearchControls
{
    #region	Custom event handler

    /// <summary>
    /// Position is set only by the one-argument constructor; MouseButtonEvent stays null unless
    /// assigned afterward.
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        public Point Position { get; set; }
        public MouseButtonEventArgs MouseButtonEvent { get; set; }
        public PositionEventArgs() { }

        public PositionEventArgs(Point p)
        {
            this.Position = p;
        }
    }

    public class DaySearchedEventArg : EventArgs
    {
        public int WaitSeconds { get; set; }
        public int RecordFirstTime { get; set; }
        public int RecordLastTime { get; set; }
        public byte[] TimeZone { get; set; }
        public DaySearchedEventArg() { }

        /// <summary>
        /// Assigns the four values in parameter order: wait seconds, first and last record times,
        /// then the time zone bytes. The array is stored by reference, not copied.
        /// </summary>
        public DaySearchedEventArg(int WS, int FTime, int LTime, byte[] TZ)
        {
            this.WaitSeconds = WS;
            this.RecordFirstTime = FTime;
            this.RecordLastTime = LTime;
            this.TimeZone = TZ;
        }
    }

    public class SearchAuthorityEventArg : EventArgs
    {
        public bool State { get; set; }
        public SearchAuthorityEventArg() { }
    }
    /// <summary>
    /// Has the same fields as DaySearchedEventArg but only a parameterless constructor, so callers
    /// fill it through property setters.
    /// </summary>
    public class SelectedDayEventArg : EventArgs
    {
        public int WaitSeconds { get; set; }
        public int RecordFirstTime { get; set; }
        public int RecordLastTime { get; set; }
        public byte[] TimeZone { get; set; }
        public SelectedDayEventArg()
        { }
    }
    #endregion
}
