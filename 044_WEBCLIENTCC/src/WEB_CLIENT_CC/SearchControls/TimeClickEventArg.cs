/*
 * Declares the delegate signatures used by the search and timeline controls for seeking, media
 * control, calendar, list, drag and drop, and selection events. It also declares enumerations for
 * media play state, timeline movement, timeline view mode, list sort key and camera tree node
 * status. Nothing here holds logic or state; it only fixes the shapes that publishers and
 * subscribers must match.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using WEB_CLIENT_CC.MediaPlayer;

namespace WEB_CLIENT_CC.SearchControls
{
	public delegate void RespooneTimeEventHandler(object data);
  
    /// <summary>
    /// Same parameters as SetTimelineEventHandler except that the seek position is a DateTime here
    /// rather than a long.
    /// </summary>
    public delegate void SetTimeEventHandler(bool myControl, int index, byte seekType, DateTime seekTime, sbyte playbackSpeed, uint syncRequired);

    public delegate void SetTimelineEventHandler(bool myControl, int index, byte seekType, long seekTime, sbyte playbackSpeed, uint syncRequired);

    /// <summary>
    /// Unlike the two seek signatures above, this one puts seekType first, has no myControl flag,
    /// and carries the position as a uint plus an extra First_or_Last integer.
    /// </summary>
    public delegate void SetMediaControlEventHandler(byte seekType, int index, uint seekTime, sbyte playbackSpeed, uint syncRequired, int First_or_Last);

    public delegate void LiveDoubleClicked(object sender);

	public delegate void MediaControlStateEventHandler(int MediaState, int MediaPlaySpeed);

    public delegate void SetSearchTimeTrackIDChangedEventHandler(int trackID);

    /// <summary>
    /// IsEmpty travels alongside the three times, so a handler can tell when the three TimeSpan
    /// values carry no range.
    /// </summary>
    public delegate void RecordMediaTimeLimitEventHandler(bool IsEmpty, TimeSpan CurrentTime, TimeSpan FirstTime, TimeSpan LastTime);

    public delegate void TextWidthChanged(object sender, double totalwidth);

    public delegate void SearchAuthorityEventHandler(object sender, SearchAuthorityEventArg e);

    /// <summary>
    /// Carries the whole timeline view state in one call: mode, tile, range bounds, scale, current
    /// value, event metadata and the lock flag.
    /// </summary>
    public delegate void SetTimelineValueChangedEventHandler(CustomLineMode Mode, int Tileid, double Maximum, double Minimum, double Scale, double TimeValue, ObservableCollection<EventBoxMetaData> MetaData, Boolean Islock);

    public delegate void SelectedDayEventHandler(object sender, SelectedDayEventArg e);

    public delegate void DaySearchedEventHandler(object sender, DaySearchedEventArg e);

	public delegate void MediaPauseStateEventHandler(bool IsOpenMediaPause);

    public delegate void SearchNoDataEventHandler();

    public delegate void TileIDCheckEventHandler();

    public delegate void SetDaySavingTimeMenuEventHandler(TimeSpan DstTime);

    public delegate void IsSearchLogBusyEventHandler(bool IsTimelogBusy);

    public delegate void SearchCalendarEnableEventHandler(bool IsEnable);

    /// <summary>
    /// The list selection arrives as a uint start and end plus the raw rows as object arrays; the
    /// drop handler below passes the same three values together with the mouse event.
    /// </summary>
    public delegate void SearchListDoubleClickEventHandler(object sender, uint starttime, uint endtime, List<Object[]> data);

    public delegate void TimeLineClickEventHandler(object sender, PositionEventArgs e);

	public delegate void TimeLineRightClickEventHandler(object sender, PositionEventArgs e);

    public delegate void SliderLeftMouseDownEventHandler(object sender, PositionEventArgs e);

	public delegate void SearchListDropedEventHandler(object sender, MouseButtonEventArgs e, uint starttime, uint endtime, List<Object[]> data);

    public delegate void SearchChecked(object sender);

    public delegate void SearchUnchecked(object sender);

    public delegate void SearchMediaControlStateEventHander();

    public delegate void Selected(object sender);

    public delegate void Selectdata(object sender, object[] data);

    public delegate void Dragging(object sender, System.Windows.Input.MouseEventArgs e);

    public delegate void Droped(object sender, System.Windows.Input.MouseButtonEventArgs e);

    public delegate void IsRecordSearchCameraSelected();

    public delegate void SetTimeCustomSliderEnableEventHandler(int StateType, int StateSpeed);

    /// <summary>
    /// Numbering starts at 1, so default(MediaStateType), which is 0, matches no named member.
    /// </summary>
    public enum MediaStateType
    {
        SearchState_Stop = 1,
        SearchState_Play = 2,
        SearchState_Seek = 3,
        SearchState_ForWard = 4,
        SearchState_BackWard = 5
    }

    /// <summary>
    /// Also 1-based, so a zero value is unnamed.
    /// </summary>
    public enum CustomLineMoveType
    {
        TimelineMoveRight = 1,
        TimelineMoveLeft = 2,
        TimelineNoMove = 3,
        TimelineClickView = 4
    }

    /// <summary>
    /// Values run from 1 to 10 with no zero member, so an uninitialized field holds no named mode.
    /// </summary>
    public enum CustomLineMode
    {
        DefaultMode = 1,
        RightMoveMode = 2,
        LeftMoveMode = 3,
        EextendMode = 4,
        ReductionMode = 5,
        TileClickMode = 6,
        RuningMode = 7,
        FirstTimeMoveMode = 8,
        LastTimeMoveMode = 9,
        NoDataTimeClickMode = 10,

    }

    /// <summary>
    /// No is 0, so a default SortType means no sorting key.
    /// </summary>
    public enum SortType
    {
        No = 0,
        ObjectName = 1,
        StartTime = 2,
        EndTime = 3,
    }

    /// <summary>
    /// Only None has an explicit value; the rest count on by position, so CAMERA_CONNECT_ACTIVATED
    /// is 1, CAMERA_PTZ_CONNECT_ACTIVATED is 8 and CAMERA_PTZ_DICONNECT_DEACTIVATED is 14.
    /// Inserting a member shifts every later value.
    /// </summary>
    public enum TreeStatus : int
    {
        None = 0,

        //! CAMERA_CONNECT
        CAMERA_CONNECT_ACTIVATED,
        CAMERA_CONNECT_DEACTIVATED,
        CAMERA_CONNECT_MANUAL_RECORD,
        CAMERA_CONNECT_SCHEDULE_RECORD,
        CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD,

        //! CAMERA_DICONNECT
        CAMERA_DICONNECT_ACTIVATED,
        CAMERA_DICONNECT_DEACTIVATED,

        //! CAMERAPTZ_CONNECT
        CAMERA_PTZ_CONNECT_ACTIVATED,
        CAMERA_PTZ_CONNECT_DEACTIVATED,
        CAMERA_PTZ_CONNECT_MANUAL_RECORD,
        CAMERA_PTZ_CONNECT_SCHEDULE_RECORD,
        CAMERA_PTZ_CONNECT_MANUAL_SCHEDULE_RECORD,

        //! CAMERAPTZ_DICONNECT
        CAMERA_PTZ_DICONNECT_ACTIVATED,
        CAMERA_PTZ_DICONNECT_DEACTIVATED,
    }
}
