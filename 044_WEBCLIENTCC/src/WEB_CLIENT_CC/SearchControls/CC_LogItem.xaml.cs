/*
 * Shows one search-result row with a drawn preview bar and turns mouse input on it into drag, drop
 * and double-click notifications. A first left press captures the mouse. Moves while captured
 * raise Drag, and the release raises SearchDrop with the row's start and end labels converted to
 * uint times, plus TimeListData. A second press within 300 ms and 4 pixels raises ListDoubleClick
 * instead. InsertDateBox turns [start, end, record type] entries into pixel ranges over a
 * 1440-minute day and has LineTypeCaregory draw the image. IsDstTime, DstStartTime, DstEndTime,
 * SelectTime and _timezone_info must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Controls.Primitives;
using WEB_CLIENT_CC.RegionOfInterest;
using System.Windows.Media.Effects;
using WEB_CLIENT_CC.GTileContainer;
using WEB_CLIENT_CC.GTileContainer.Controls;
using WEB_CLIENT_CC.SearchControls.OpenTileTimelineData;
using WEB_CLIENT_CC.Common;


namespace WEB_CLIENT_CC.SearchControls
{
    public partial class CC_LogItem : UserControl
    {
        /// <summary>
        /// Holds one lazily created CC_LogItem in a static field; the empty static constructor
        /// keeps the runtime from initializing the type before instance is first read.
        /// </summary>
        private class Nested
        {
            internal static readonly CC_LogItem instance = new CC_LogItem();

            static Nested()
            {
            }
        }

        public event Dragging Drag;
        /// <summary>
        /// Press position relative to Item at the first press, compared with the second press to
        /// tell a double click from two separate clicks.
        /// </summary>
        private Point _clickPosition;
        /// <summary>
        /// False until a first press is recorded, and reset when a second press lands too far away,
        /// so the next press is again taken as a first one.
        /// </summary>
        private Boolean _firstClickDone = false;
        /// <summary>
        /// True from an accepted first press until its release; it gates Drag in MouseMove and
        /// SearchDrop in MouseLeftButtonUp.
        /// </summary>
        private bool IsMouseCaptured;

        public event SearchListDropedEventHandler SearchDrop;
        public event SearchListDoubleClickEventHandler ListDoubleClick;
        public Byte ActiveIndex { set; get; }
        public bool IsDstTime { get; set; }
        public string No { get; set; }
        public uint cameraID { get; set; }
        public string ObjectName { set; get; }
        public string Starttime { set; get; }
        public string Endtime { set; get; }
        public DateTime SelectTime { get; set; }
        public DateTime DstStartTime { get; set; }
        public DateTime DstEndTime { get; set; }
        public DateTime UTCStartTime { get; set; }
        public DateTime UTCEndTime { get; set; }
        public DateTime CurrentDay { get; set; }
        public List<object[]> TimeListData { get; set; }
        public WEB_RES_TIMEZONE_INFO _timezone_info { get; set; }

        private PreviewRecordType LineTypeCaregory = PreviewRecordType.Instance();
        private LogDataItem datatiem = new LogDataItem();

        /// <summary>
        /// Segments in minutes of the day gathered by InsertDateBox before scaling to pixels; like
        /// ConData it is kept across calls, so a second call adds to the first call's segments.
        /// </summary>
        private List<PreviewMeta> MetaData = new List<PreviewMeta>();
        /// <summary>
        /// Time of the last accepted first press; it starts at construction time, which is why
        /// _firstClickDone is also checked, so the very first press is never mistaken for a second
        /// one.
        /// </summary>
        private DateTime _lastClick = DateTime.Now;
        /// <summary>
        /// Pixel ranges built by InsertDateBox as [start, end, record type] arrays and handed to
        /// LineTypeCaregory for drawing.
        /// </summary>
        public List<object[]> ConData = new List<object[]>();

        /// <summary>
        /// The three mouse handlers are attached to the control itself, so sender in each handler
        /// is this control.
        /// </summary>
        public CC_LogItem()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(CC_LogItem_MouseLeftButtonDown);
            this.MouseMove += new MouseEventHandler(CC_LogItem_MouseMove);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(CC_LogItem_MouseLeftButtonUp);
        }

        /// <summary>
        /// Raises Drag only between an accepted first press and its release; with no subscriber
        /// nothing happens.
        /// </summary>
        void CC_LogItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseCaptured)
            {
                if (Drag != null)
                {
                    Drag(this, e);
                }
            }
        }

        void CC_LogItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CC_LogItem ii = sender as CC_LogItem;

            // Only a release that follows an accepted first press counts, so the release after a
            // double-click press raises nothing. A click with no movement still raises SearchDrop
            // here.
            if (IsMouseCaptured)
            {
                IsMouseCaptured = false;
                ii.ReleaseMouseCapture();

                // Label content is parsed by Convert.ToDateTime with the current culture; text
                // that doesn't parse throws before any event is raised.
                DateTime StartColTime = Convert.ToDateTime(StartTimeItem.Content);
                DateTime EndColTime = Convert.ToDateTime(EndtiemItem.Content);

                // Each label becomes a uint through Converter.DateTimeToTime_t, built from its
                // year through second parts, so milliseconds are dropped.
                uint uiStartcol = Converter.DateTimeToTime_t(StartColTime.Year, StartColTime.Month, StartColTime.Day, StartColTime.Hour, StartColTime.Minute, StartColTime.Second);
                uint uiEndcol = Converter.DateTimeToTime_t(EndColTime.Year, EndColTime.Month, EndColTime.Day, EndColTime.Hour, EndColTime.Minute, EndColTime.Second);

                if (SearchDrop != null)
                {
                    SearchDrop((Object)sender, e,  uiStartcol, uiEndcol, this.TimeListData); 
                }
            }
        }

        void CC_LogItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CC_LogItem ii = sender as CC_LogItem;

            DateTime tmpClick = DateTime.Now;

            TimeSpan span = tmpClick - _lastClick;

            // A press counts as first when more than 300 ms have passed since the last first press
            // or none has been recorded yet. Example: presses at 0 ms and 200 ms make the second a
            // candidate double click; at 0 ms and 350 ms both are first presses.
            if (span.TotalMilliseconds > 300 || _firstClickDone == false)
            {
                _clickPosition = e.GetPosition(this.Item);
                _firstClickDone = true;

                _lastClick = DateTime.Now;
                // Capture keeps move and release events coming to this control while the pointer
                // is dragged off it; Handled stops the press from bubbling to parents.
                IsMouseCaptured = true;
                ii.CaptureMouse();
                e.Handled = true;

            }
            else
            {
                //// ( ) Double Click Event 
               
                Point _clickPosition2 = e.GetPosition(this.Item);
                
                // The labels are parsed before the distance test, so unparsable labels throw even
                // when the press turns out not to be a double click.
                DateTime StartColTime = Convert.ToDateTime(StartTimeItem.Content);
                DateTime EndColTime = Convert.ToDateTime(EndtiemItem.Content);

                uint uiStartcol = Converter.DateTimeToTime_t(StartColTime.Year, StartColTime.Month, StartColTime.Day, StartColTime.Hour, StartColTime.Minute, StartColTime.Second);
                uint uiEndcol = Converter.DateTimeToTime_t(EndColTime.Year, EndColTime.Month, EndColTime.Day, EndColTime.Hour, EndColTime.Minute, EndColTime.Second);

                // Both axes must differ by less than 4 pixels. Example: a first press at (100,20)
                // and a second at (102,21) raise ListDoubleClick, while a second at (110,20)
                // clears _firstClickDone. _lastClick is not updated on this branch, so a third
                // press still within 300 ms of the first is again judged as a second press.
                if (Math.Abs(_clickPosition.X - _clickPosition2.X) < 4 &&
                    Math.Abs(_clickPosition.Y - _clickPosition2.Y) < 4)
                {
                    if (ListDoubleClick != null)
                    {
                        ListDoubleClick(sender, uiStartcol,uiEndcol,this.TimeListData); 
                    }
                }
                else
                {
                    // ( )   Click Event
                    _firstClickDone = false;
                }
            }
        }

        public void InsertDateBox(List<object[]> Data)
        {
            // Minutes in one day; the preview bar spans one day at this resolution.
            int iDuraction = (60 * 24);

            DateTime Starttime = new DateTime();
            DateTime Endtime = new DateTime();
             VNPE_RECORD_TYPE RecordType = VNPE_RECORD_TYPE.VNPE_RTYPE_NONE;
            PreviewLineCreate lineCreate = new PreviewLineCreate();

            foreach (object[] Item in Data)
            {
                // With DST, DstEventTimeArea may split one entry into two segments around the DST
                // hour; otherwise both times go through UtcTime_tToLocalTime_t and are reduced to
                // minutes since midnight.
                if (IsDstTime)
                {
                    var dataItem = lineCreate.DstEventTimeArea(IsDstTime, (DateTime)Item[0], (DateTime)Item[1], (VNPE_RECORD_TYPE)Item[2], DstStartTime, DstEndTime,_timezone_info);
                    foreach (var db in dataItem)
                    {
                        MetaData.Add(db);
                    }
                }
                else
                {
                    Starttime = (DateTime)Item[0];
                    Endtime = (DateTime)Item[1];
                    RecordType = (VNPE_RECORD_TYPE)Item[2];

                    // Only the time of day survives, so a span from 23:00 to 01:00 gives
                    // StartPoint 1380 and EndPoint 60.
                    DateTime udtStartTime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(Starttime),_timezone_info));
                    DateTime udtEndTime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(Endtime),_timezone_info));

                    TimeSpan ColorStart = new TimeSpan(udtStartTime.Hour, udtStartTime.Minute, udtStartTime.Second);
                    TimeSpan ColorEnd = new TimeSpan(udtEndTime.Hour, udtEndTime.Minute, udtEndTime.Second);
                    PreviewMeta ptr = new PreviewMeta();
                    ptr.StartPoint = ColorStart.TotalMinutes;
                    ptr.EndPoint = ColorEnd.TotalMinutes;
                    ptr.StartPSecond = ColorStart.TotalSeconds;
                    ptr.EndPSecond = ColorEnd.TotalSeconds;
                    ptr.RecordType = RecordType;

                    MetaData.Add(ptr);
                }
            }

            double diva = 0;
            double divb = 0;

            // Pixels per minute, never below 1. Example: ActualWidth 2881 gives 2, so 90 minutes
            // maps to 180 px. Any width under 1441, including 0 before layout, gives 1, which
            // makes pixel values equal to minutes.
            double DrawConvertSize = (PreivewItem.ActualWidth-1) / iDuraction;
            if (DrawConvertSize < 1)
            {
                DrawConvertSize = 1;
            }

            int indexs = 0;

            for (indexs = 0; indexs < MetaData.Count; indexs++)
            {
                object[] tmpdata = new object[3];
                diva = (double)MetaData[indexs].StartPoint;
                divb = (double)MetaData[indexs].EndPoint;
                tmpdata[0] = diva * DrawConvertSize;
                tmpdata[1] = divb * DrawConvertSize;
                tmpdata[2] = MetaData[indexs].RecordType;
                ConData.Add(tmpdata);
            }

            double DstStarttime;
            double DstEndtime;

            // One-hour window starting at the time of day of DstEndTime, in minutes. Example:
            // DstEndTime at 02:00 gives 120 to 180, which is then scaled by DrawConvertSize.
            DstStarttime = new TimeSpan(DstEndTime.Hour, DstEndTime.Minute, DstEndTime.Second).TotalMinutes;
            DstEndtime = new TimeSpan(DstEndTime.Hour + 1, DstEndTime.Minute, DstEndTime.Second).TotalMinutes;

            double aa = DstStarttime * DrawConvertSize;
            double bb = DstEndtime * DrawConvertSize;

            // True when any ConData range touches that hour; see IsAreaInData.
            var isAreaItem = lineCreate.IsAreaInData(ConData, aa, bb);

            if (IsDstTime)
            {
                // Only on the DST end day, and only when a recording touches that hour, is an
                // extra range with a null record type appended to mark the hour on the bar.
                if (SelectTime.Date == DstEndTime.Date)
                {
                    if (isAreaItem == true)
                    {
                        DateTime CSTStartTimeArea = DstEndTime;
                        DateTime CSTEndTimeArea = DstEndTime.AddHours(1);

                        double ColorStart2 = new TimeSpan(CSTStartTimeArea.Hour, CSTStartTimeArea.Minute, CSTStartTimeArea.Second).TotalMinutes;
                        double ColorEnd2 = new TimeSpan(CSTEndTimeArea.Hour, CSTEndTimeArea.Minute, CSTEndTimeArea.Second).TotalMinutes;

                        object[] tmpCSTData = new object[3];
                        tmpCSTData[0] = ColorStart2 * DrawConvertSize;
                        tmpCSTData[1] = ColorEnd2 * DrawConvertSize;
                        tmpCSTData[2] = null;

                        ConData.Add(tmpCSTData);
                    }
                }
            }

            // IsDst is set before TypeDataCategory reads the ranges, and the image is built from
            // the width and height truncated to int.
            LineTypeCaregory.IsDst = IsDstTime;
            LineTypeCaregory.TypeDataCategory(ConData);

            int iWidthItem = (int)PreivewItem.ActualWidth;
            int iHeightItem = (int)PreivewItem.ActualHeight;

            PreivewItem.Stretch = Stretch.Fill;
            PreivewItem.Source = null;
            PreivewItem.Source = LineTypeCaregory.PreviewRecordResult(iWidthItem, iHeightItem);

        }
    }
}
