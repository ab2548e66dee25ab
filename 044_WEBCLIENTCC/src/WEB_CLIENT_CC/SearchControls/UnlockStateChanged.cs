/*
 * Keeps one timeline window state per camera in the shared
 * OpenTileTimelineState.TimelineStateScaleCollection and moves or resizes that window, mostly by
 * 3600-second steps or by snapping to whole hours. SetTimelineScaleChanged records a camera's mode
 * and range; GetOpenTileTimelineState later reads the entry back, applies the recorded mode
 * through SetTimelineMode and then OverChecked, and stores it again. Times are seconds within a
 * day of 86400. Each window change is passed to the OpenTileEventBoxRectData instance through
 * EventBoxChanged with a mode and the distance moved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// Reached through Instance(); the per-camera entries it edits live in the static collection on
    /// OpenTileTimelineState, not in this object.
    /// </summary>
    public class UnlockStateChanged
    {
        /// <summary>
        /// Window width in seconds, saved by the NoDataTimeClickMode branch of OverChecked just
        /// before it moves the window.
        /// </summary>
        private double SizeChangedValue;
        private int Overchecked = 0;
        private static bool IsOverTime = true;

        /// <summary>
        /// Holder for the single instance: the field is set when Nested is first touched, on the
        /// first call to Instance(); the explicit static constructor stops the runtime from running
        /// the initializer any earlier.
        /// </summary>
        private class Nested
        {
            static Nested(){}

            internal static readonly UnlockStateChanged instance = new UnlockStateChanged();
        }

        public static UnlockStateChanged Instance()
        {
            return Nested.instance;
        }

        public double OverScale = double.NaN;
        public double MoveScale = double.NaN;

        /// <summary>
        /// With no entry for CameraID, only DefaultMode creates one; with an entry, DefaultMode
        /// resets that entry's mode, while any other mode replaces it with a new state built from
        /// the given range; no entry plus a non-default mode stores nothing.
        /// </summary>
        public void SetTimelineScaleChanged(CustomLineMode Mode, int TileID, int CameraID,
            double TimeValue, double Minimum, double Maximum, double Scale, ObservableCollection<EventBoxMetaData> MetaData)
        {
            bool IsCheck = false;
            bool SetCheck = false;
            var findItem = from item in OpenTileTimelineState.TimelineStateScaleCollection
                           where CameraID == item.CameraID
                           select item;//CameraID를 가지고있는 값을검색

            OpenTileTimelineState lineState = new OpenTileTimelineState();

            // Both flags become true together, exactly when at least one entry has this CameraID;
            // lineState then holds the last such entry, otherwise the fresh object created above.
            foreach (var finded in findItem)
            {
                if (findItem != null)
                {
                    IsCheck = true;
                    SetCheck = true;
                    lineState = finded;
                }
            }

            // First state for this camera: the window spans the whole day, 0 to 86400, and the
            // passed Minimum and Maximum are not used; the same MetaData collection becomes both
            // the current and the line metadata.
            if (IsCheck == false && SetCheck == false && CustomLineMode.DefaultMode == Mode)
            {
                OpenTileTimelineState DefaultState = new OpenTileTimelineState();
                DefaultState.TileID = TileID;
                DefaultState.Mode = Mode;
                DefaultState.TimeScale = Scale;
                DefaultState.CameraID = CameraID;
                DefaultState.TimeValue = TimeValue;
                DefaultState.TimeMaximum = 24 * 60 * 60;
                DefaultState.TimeMinimum = 0;
                DefaultState.CurrentMetaData = MetaData;
                DefaultState.LineMetaData = MetaData;
                TimelineDataAdd(DefaultState);
            }
            else if (IsCheck == true)
            {
                // The stored entry keeps its range and metadata and only has its mode reset;
                // re-adding removes it and appends it again at the end of the collection.
                if (SetCheck == true && CustomLineMode.DefaultMode == Mode)
                {
                    lineState.Mode = CustomLineMode.DefaultMode;
                    TimelineDataAdd(lineState);
                }
            }

            // Non-default modes replace the camera's entry with a new state holding the given
            // Minimum and Maximum; LineMetaData is not assigned here, so the old entry's line
            // metadata is not carried over.
            if (SetCheck == true && CustomLineMode.DefaultMode != Mode)
            {
                OpenTileTimelineState ClickState = new OpenTileTimelineState();
                ClickState.TileID = TileID;
                ClickState.Mode = Mode;
                ClickState.TimeScale = Scale;
                ClickState.CameraID = CameraID;
                ClickState.TimeValue = TimeValue;
                ClickState.TimeMaximum = Maximum;
                ClickState.TimeMinimum = Minimum;
                ClickState.CurrentMetaData = MetaData;
                TimelineDataAdd(ClickState);
            }
        }

        /// <summary>
        /// Looks up the camera's entry, applies its pending mode and re-stores it.
        /// SingleOrDefault throws if two entries share the CameraID. With no match a blank state is
        /// stored and returned. ChangedValue is not read.
        /// </summary>
        public OpenTileTimelineState GetOpenTileTimelineState(int TileID, int CameraID, double ChangedValue)
        {
            OpenTileTimelineState lineState = new OpenTileTimelineState();

            var findItem = from i in OpenTileTimelineState.TimelineStateScaleCollection
                           where i.CameraID == CameraID
                           select i;

            OpenTileTimelineState FindState = findItem.SingleOrDefault();

            if (FindState != null)
            {
                // SetTimelineMode edits FindState in place and returns it, so lineState and
                // FindState are the same object from here on; the thumb is shown first and
                // OverChecked may hide it again in the move modes.
                lineState = SetTimelineMode(FindState.Mode, FindState);
                lineState.HorizontalthumbOpacity = 1;
                lineState.IsHorizontalthumbControl = true;
                lineState = OverChecked(FindState);
            }

            TimelineDataAdd(lineState);

            return lineState;
        }

        /// <summary>
        /// Empties the shared collection for every tile and camera, not just one.
        /// </summary>
        public void DeleteCollectionData()
        {
            OpenTileTimelineState.TimelineStateScaleCollection.Clear();
        }

        /// <summary>
        /// Removes only the first entry whose TileID matches; other cameras on the same tile keep
        /// their entries.
        /// </summary>
        public void DeletelineState(int TileID)
        {
            var findItem = from item in OpenTileTimelineState.TimelineStateScaleCollection
                           where TileID == item.TileID
                           select item;

            foreach (var finded in findItem)
            {
                OpenTileTimelineState.TimelineStateScaleCollection.Remove(finded);
                // Stopping here is needed: the query reads the same collection, and enumerating it
                // further after Remove would throw InvalidOperationException.
                break;
            }
        }

        /// <summary>
        /// Stores a state as the only entry for its CameraID, replacing any existing one and
        /// appending the new one at the end; every add in this class goes through here.
        /// </summary>
        private void TimelineDataAdd(OpenTileTimelineState TimelineState)
        {
            var FIndItem = from i in OpenTileTimelineState.TimelineStateScaleCollection
                           where i.CameraID == TimelineState.CameraID
                           select i;

            // SingleOrDefault throws InvalidOperationException if the collection already holds two
            // entries for this camera.
            OpenTileTimelineState Finded = FIndItem.SingleOrDefault();

            if (Finded != null)
            {
                OpenTileTimelineState.TimelineStateScaleCollection.Remove(Finded);
                OpenTileTimelineState.TimelineStateScaleCollection.Add(TimelineState);
            }
            else
            {
                OpenTileTimelineState.TimelineStateScaleCollection.Add(TimelineState);   
            }
        }


        /// <summary>
        /// Acts only in EextendMode or ReductionMode while TimeValue lies inside the window;
        /// otherwise the state comes back unchanged. EextendMode narrows the window by an hour at
        /// the edge farther from TimeValue; ReductionMode widens it at that farther edge, or at the
        /// nearer edge when the farther one is already at 0 or 86400.
        /// </summary>
        private OpenTileTimelineState SetTimelineMode(CustomLineMode Mode, OpenTileTimelineState lineState)
        {
            if (lineState.TimeMinimum <= lineState.TimeValue &&
               lineState.TimeMaximum >= lineState.TimeValue)
            {
                OpenTileEventBoxRectData cach = OpenTileEventBoxRectData.Instance();

                if (Mode == CustomLineMode.EextendMode || Mode == CustomLineMode.ReductionMode)
                {
                    List<double> nums = new List<double>();
                    double Mytarget = lineState.TimeValue;
                    double Diff = double.MaxValue;
                    double ThisStep = 0;

                    nums.Clear();
                    nums.Add(lineState.TimeMinimum);
                    nums.Add(lineState.TimeMaximum);

                    #region 근사 하기

                    // Picks whichever bound is closer to TimeValue; with a strict <, a tie keeps
                    // TimeMinimum. Example: window 0 to 86400 with TimeValue 50000 is 36400 from
                    // the maximum and 50000 from the minimum, so ThisStep is the maximum.
                    for (int i = 0; i <= nums.Count - 1; i++)
                    {
                        if (Math.Abs(nums[i] - Mytarget) < Diff)
                        {
                            Diff = Math.Abs(nums[i] - Mytarget);
                            ThisStep = nums[i];
                        }
                    }

                    #endregion

                    double MovedValue = 3600;
                    // Closer to the maximum (a zero-width window also lands here): EextendMode
                    // raises the minimum, e.g. 0 to 86400 becomes 3600 to 86400, reported as
                    // RightMoveMode.
                    if (ThisStep == lineState.TimeMaximum)
                    {
                        if (Mode == CustomLineMode.EextendMode)
                        {
                            lineState.TimeMinimum = lineState.TimeMinimum + MovedValue;
                            cach.EventBoxChanged(CustomLineMode.RightMoveMode, lineState, MovedValue);
                        }
                        else if (Mode == CustomLineMode.ReductionMode)
                        {
                            // With the minimum already at or below 0 the window cannot grow to the
                            // left, so the maximum grows by an hour instead.
                            if (lineState.TimeMinimum <= 0)//시간이 끝전이면
                            {
                                lineState.TimeMaximum = lineState.TimeMaximum + MovedValue;
                                cach.EventBoxChanged(CustomLineMode.ReductionMode, lineState, MovedValue);
                            }
                            else
                            {
                                lineState.TimeMinimum = lineState.TimeMinimum - MovedValue;
                                cach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                            }
                        }
                    }
                    else if (ThisStep == lineState.TimeMinimum)
                    {
                        if (Mode == CustomLineMode.EextendMode)
                        {
                            lineState.TimeMaximum = lineState.TimeMaximum - MovedValue;
                            cach.EventBoxChanged(CustomLineMode.EextendMode, lineState, MovedValue);
                        }
                        else if (Mode == CustomLineMode.ReductionMode)
                        {
                            if (lineState.TimeMaximum >= (24 * 60 * 60))
                            {
                                lineState.TimeMinimum = lineState.TimeMinimum - MovedValue;
                                cach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                            }
                            else
                            {
                                lineState.TimeMaximum = lineState.TimeMaximum + MovedValue;
                                cach.EventBoxChanged(CustomLineMode.ReductionMode, lineState, MovedValue);
                            }
                        }
                    }
                }
            }
            return lineState;
        }

        /// <summary>
        /// Applies the entry's stored mode after SetTimelineMode and reports each move to
        /// OpenTileEventBoxRectData. Max, Min and Current are read once here, so the Extend,
        /// Reduction and NoDataTimeClick tests compare against the window as it was on entry.
        /// </summary>
        private OpenTileTimelineState OverChecked(OpenTileTimelineState lineState)
        {
            double Max = lineState.TimeMaximum;
            double Min = lineState.TimeMinimum;
            double Current = lineState.TimeValue;
            double Scale = lineState.TimeScale;
            // Window width on entry; the snapping branches below keep it, or change it by one hour
            // in the Extend and Reduction cases.
            double tic = lineState.TimeMaximum - lineState.TimeMinimum;
            OpenTileEventBoxRectData Rcach = OpenTileEventBoxRectData.Instance();

            // Move modes shift both bounds by 3600, keeping the width, then show the thumb only if
            // Current is still inside. Example: 0 to 3600 with Current 1800 and RightMoveMode
            // becomes 3600 to 7200, so the thumb is hidden.
            if (lineState.Mode == CustomLineMode.LeftMoveMode || lineState.Mode == CustomLineMode.RightMoveMode)
            {
                double MovedValue = 3600;
                if (lineState.Mode == CustomLineMode.RightMoveMode)
                {
                    lineState.TimeMaximum = lineState.TimeMaximum + MovedValue;
                    lineState.TimeMinimum = lineState.TimeMinimum + MovedValue;
                    Rcach.EventBoxChanged(CustomLineMode.RightMoveMode, lineState, MovedValue);
                }
                else if (lineState.Mode == CustomLineMode.LeftMoveMode)
                {
                    lineState.TimeMaximum = lineState.TimeMaximum - MovedValue;
                    lineState.TimeMinimum = lineState.TimeMinimum - MovedValue;
                    Rcach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                }

                if (Current > lineState.TimeMaximum || Current < lineState.TimeMinimum)
                {
                    lineState.HorizontalthumbOpacity = 0;
                    lineState.IsHorizontalthumbControl = false;
                }
                else if (Current <= lineState.TimeMaximum || Current >= lineState.TimeMinimum)
                {
                    TimeSpan time = new TimeSpan(0, 0, (int)Current);
                    time = time.Add(TimeSpan.FromHours(0));
                    lineState.HorizontalthumbOpacity = 1;
                    lineState.IsHorizontalthumbControl = true;
                    lineState.TimeValue = Current;
                }
            }
            else if (lineState.Mode == CustomLineMode.EextendMode || lineState.Mode == CustomLineMode.ReductionMode)
            {
                // Only acts when the current time is outside the window; the window is then
                // rebuilt around the start of the hour holding TimeValue.
                if (Current > Max || Current < Min)
                {
                    double OlfsetMinimumValue = lineState.TimeMinimum;                                 //오프셋스틱에 대한 정보를 받아와
                    List<double> nums = new List<double>();                                            //시간을 0시와 24시를 포함한 기준을 잡고
                    TimeSpan time = new TimeSpan(0, 0, (int)lineState.TimeValue);                //받아온 정보와 오프셋 스틱을 근사 계산해서
                    // TimeSpan.Hours is the hour within a day, 0 to 23, so a TimeValue of 86400 or
                    // more wraps; 50000 seconds gives hour 13 and TimeHourSet 46800.
                    int HourValue = time.Hours;                                                        //받아온 자료가 시작시간 또는 끝시간으로 근사 하면 그 오프셋의 시간 스탬프 기준으로 이동하게한다.
                    double TimeHourSet = HourValue * 60 * 60;

                    #region 근사치 계산

                    double Mytarget = TimeHourSet;
                    double Diff = double.MaxValue;
                    double ThisStep = 0;

                    nums.Clear();
                    nums.Add((24 * 60 * 60));                   //24시
                    nums.Add(0);                                //0시

                    // Chooses 86400 or 0, whichever is closer to TimeHourSet; hour 12 is equally
                    // far from both and stays with 86400, the first entry, so hours 12 to 23 take
                    // the first branch and 0 to 11 the second.
                    for (int i = 0; i <= nums.Count - 1; i++)
                    {
                        if (Math.Abs(nums[i] - Mytarget) < Diff)
                        {
                            Diff = Math.Abs(nums[i] - Mytarget);
                            ThisStep = nums[i];
                        }
                    }

                    #endregion
                    // The window ends an hour after TimeHourSet; EextendMode makes it an hour
                    // narrower than tic and ReductionMode an hour wider. Example: tic 7200 and
                    // TimeHourSet 46800 in EextendMode give 46800 to 50400.
                    if (ThisStep == (24 * 60 * 60))
                    {
                        if (lineState.Mode == CustomLineMode.EextendMode)
                        {
                            lineState.TimeMaximum = TimeHourSet + 3600;
                            lineState.TimeMinimum = lineState.TimeMaximum - tic + 3600;
                        }
                        else if (lineState.Mode == CustomLineMode.ReductionMode)
                        {
                            lineState.TimeMaximum = TimeHourSet + 3600;
                            lineState.TimeMinimum = lineState.TimeMaximum - tic - 3600;
                        }
                        // Positive when the window start moved earlier, negative when it moved
                        // later; every snapping branch reports it with LeftMoveMode whatever the
                        // direction.
                        double MovedValue = OlfsetMinimumValue - lineState.TimeMinimum; //이동된 값

                        Rcach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                    }
                    else if (ThisStep == 0)
                    {
                        if (lineState.Mode == CustomLineMode.EextendMode)
                        {
                            lineState.TimeMinimum = TimeHourSet;
                            lineState.TimeMaximum = lineState.TimeMinimum + tic - 3600;
                        }
                        else if (lineState.Mode == CustomLineMode.ReductionMode)
                        {
                            lineState.TimeMinimum = TimeHourSet;
                            lineState.TimeMaximum = lineState.TimeMinimum + tic + 3600;
                        }
                        double MovedValue = OlfsetMinimumValue - lineState.TimeMinimum; //이동된 값

                        Rcach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                    }
                }
                else if (Current <= Max || Current >= Min)
                {
                    lineState.HorizontalthumbOpacity = 1;
                    lineState.IsHorizontalthumbControl = true;
                }   
            }
            else if (lineState.Mode == CustomLineMode.FirstTimeMoveMode)
            {
                // Only acts when TimeValue is outside the window; the new window then starts at
                // the hour holding TimeValue and keeps the width tic.
                if (lineState.TimeValue > lineState.TimeMaximum ||
                   lineState.TimeValue < lineState.TimeMinimum)
                {
                    int HourValue = 0;
                    double OlfsetMinimumValue = lineState.TimeMinimum;                                 //오프셋스틱에 대한 정보를 받아와
                    TimeSpan time = new TimeSpan(0, 0, (int)lineState.TimeValue);                //받아온 정보와 오프셋 스틱을 근사 계산해서
                    // Hour 23 is pushed to 24, so TimeHourSet becomes 86400 and the clamp below
                    // pins the window to the end of the day. Example: TimeValue 83000 (hour 23)
                    // with tic 7200 gives 79200 to 86400, while 30000 (hour 8) gives 28800 to
                    // 36000.
                    if (time.Hours < 23)                                                               //받아온 자료가 시작시간 또는 끝시간으로 근사 하면 그 오프셋의 시간 스탬프 기준으로 이동하게한다.
                    {
                        HourValue = time.Hours;
                    }
                    else
                    {
                        HourValue = time.Hours + 1;
                    }

                    double TimeHourSet = HourValue * 60 * 60;
                    lineState.TimeMinimum = TimeHourSet;

                    if (lineState.TimeMinimum <= 0)
                    {
                        lineState.TimeMinimum = 0;
                    }

                    lineState.TimeMaximum = lineState.TimeMinimum + tic;

                    // Past the end of the day the window is pinned to end at 86400; Math.Max keeps
                    // the start from going below 0 when tic exceeds a day.
                    if (lineState.TimeMaximum >= (24 * 60 * 60))
                    {
                        lineState.TimeMaximum = (24 * 60 * 60);
                        lineState.TimeMinimum = Math.Max(0, lineState.TimeMaximum - tic);
                    }
                    double MovedValue = OlfsetMinimumValue - lineState.TimeMinimum; //이동된 값

                    Rcach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                }
            }
            else if (lineState.Mode == CustomLineMode.LastTimeMoveMode)
            {
                // Also acts only outside the window, but aligns the end with the end of the hour
                // holding TimeValue and counts tic back from it. Example: TimeValue 30000 (hour 8)
                // with tic 7200 gives 25200 to 32400.
                if (lineState.TimeValue > lineState.TimeMaximum ||
                   lineState.TimeValue < lineState.TimeMinimum)
                {
                    int HourValue = 0;
                    double OlfsetMinimumValue = lineState.TimeMinimum;                                 //오프셋스틱에 대한 정보를 받아와
                    TimeSpan time = new TimeSpan(0, 0, (int)lineState.TimeValue);                //받아온 정보와 오프셋 스틱을 근사 계산해서
                    if (time.Hours < 23)
                    {
                        HourValue = time.Hours;
                    }
                    else
                    {
                        HourValue = time.Hours + 1;
                    }

                    double TimeHourSet = HourValue * 60 * 60;
                    // Hour 23 becomes 24 as above, giving 86400, which is used as the end directly
                    // instead of adding another hour.
                    if (TimeHourSet == (24 * 60 * 60))
                    {
                        lineState.TimeMaximum = TimeHourSet;
                    }
                    else
                    {
                        lineState.TimeMaximum = TimeHourSet + 3600;
                    }

                    if (lineState.TimeMaximum >= (24 * 60 * 60))
                    {
                        lineState.TimeMaximum = (24 * 60 * 60);
                    }

                    lineState.TimeMinimum = lineState.TimeMaximum - tic;

                    if (lineState.TimeMinimum <= 0)
                    {
                        lineState.TimeMinimum = 0;
                    }

                    double MovedValue = OlfsetMinimumValue - lineState.TimeMinimum; //이동된 값

                    Rcach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                }
            }
            else if (lineState.Mode == CustomLineMode.NoDataTimeClickMode)
            {
                // Only acts when Current is outside the window: the window moves to start at the
                // hour holding TimeValue with its width kept, sliding back from 86400 if it would
                // run past the end of the day.
                if (Current > Max || Current < Min)
                {
                    SizeChangedValue = lineState.TimeMaximum - lineState.TimeMinimum;

                    double OldValue = lineState.TimeMinimum;
                    TimeSpan time = new TimeSpan(0, 0, (int)lineState.TimeValue);                //받아온 정보와 오프셋 스틱을 근사 계산해서
                    int HourValue = time.Hours;                                                  //받아온 자료가 시작시간 또는 끝시간으로 근사 하면 그 오프셋의 시간 스탬프 기준으로 이동하게한다.
                    double TimeHourSet = HourValue * 60 * 60;

                    lineState.TimeMinimum = TimeHourSet;
                    lineState.TimeMaximum = TimeHourSet + SizeChangedValue;

                    if (lineState.TimeMaximum >= (24 * 60 * 60))
                    {
                        lineState.TimeMaximum = (24 * 60 * 60);
                    }

                    if (lineState.TimeMinimum <= 0)
                    {
                        lineState.TimeMinimum = 0;
                    }

                    double chachData = lineState.TimeMaximum - lineState.TimeMinimum;

                    // If pinning the end at 86400 cut the width, the start is pulled back to
                    // restore it. Example: width 7200 and TimeValue 84000 (hour 23) give 82800 to
                    // 90000, capped to 82800 to 86400, then restored to 79200 to 86400.
                    if (lineState.TimeMaximum >= (24 * 60 * 60) && chachData < SizeChangedValue)
                    {
                        lineState.TimeMaximum = (24 * 60 * 60);
                        lineState.TimeMinimum = lineState.TimeMaximum - SizeChangedValue;
                    }

                    double MovedValue = OldValue - lineState.TimeMinimum; //이동된 값

                    Rcach.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, MovedValue);
                }
            }

            return lineState;
        }
    }
}
