/*
 * Keeps one timeline view state per camera in the static
 * OpenTileTimelineState.TimelineStateScaleCollection and recomputes its visible time range,
 * counted in seconds of the day. SetTimelineScaleChanged records or replaces a camera's state when
 * its mode or range changes. GetOpenTileTimelineState later reads that state, applies the one-step
 * widen or narrow in SetTimelineMode, lets OverChecked move the range when the playhead has left
 * it, and stores the result back. Every range change is also passed to the
 * OpenTileEventBoxRectData singleton through EventBoxChanged with a shift in seconds. All writes
 * go through TimelineDataAdd, which replaces an entry with the same CameraID instead of adding a
 * second.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System;

namespace WEB_CLIENT_CC.SearchControls
{
    public class LockStateChanged
    {
        /// <summary>
        /// Returns the one instance held by Nested; the runtime runs Nested's type initialization
        /// once, so concurrent first calls still get the same object.
        /// </summary>
        public static LockStateChanged Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// In DefaultMode, a camera with no entry gets a fresh range from 0 to
        /// DEFINE.DAY_TO_SECOND, ignoring Minimum and Maximum. A camera that already has an entry
        /// only has its stored mode reset, and its range is kept. In any other mode, an existing
        /// entry is replaced by a new state built from Minimum, Maximum and MetaData, with
        /// LineMetaData left unset. A camera without an entry is then left unrecorded.
        /// </summary>
        public void SetTimelineScaleChanged(CustomLineMode Mode, int TileID, int CameraID, double TimeValue, double Minimum, double Maximum, double Scale, ObservableCollection<EventBoxMetaData> MetaData)
        {
            bool IsDataIn = false;
            bool IsTimelineData = false;
            // Where is deferred, so the collection is only read by the loop below; if several
            // entries matched, the last one would be kept.
            var timelineCollectionData = OpenTileTimelineState.TimelineStateScaleCollection.Where(item => CameraID == item.CameraID);
            var timelineState = new OpenTileTimelineState();
            foreach (var item in timelineCollectionData)
            {
                // Both flags are set only here, together, and mean that the camera already has a
                // stored state.
                IsDataIn = true;
                IsTimelineData = true;
                timelineState = item;
            }
                
            if (!IsDataIn && !IsTimelineData && Mode == CustomLineMode.DefaultMode)
            {
                var CollectionData = new OpenTileTimelineState();
                CollectionData.TileID = TileID;
                CollectionData.Mode = Mode;
                CollectionData.TimeScale = Scale;
                CollectionData.CameraID = CameraID;
                CollectionData.TimeValue = TimeValue;
                CollectionData.TimeMaximum = DEFINE.DAY_TO_SECOND;
                CollectionData.TimeMinimum = 0;
                CollectionData.CurrentMetaData = MetaData;
                CollectionData.LineMetaData = MetaData;
                TimelineDataAdd(CollectionData);
            }
            else if (IsDataIn)
            {
                if (IsTimelineData && Mode == CustomLineMode.DefaultMode)
                {
                    timelineState.Mode = CustomLineMode.DefaultMode;
                    // The stored object is removed and added again, which moves it to the end of
                    // the collection.
                    TimelineDataAdd(timelineState);
                }
            }
                
            // This runs after the branches above; with a non-default mode those branches do
            // nothing, so this is the only write in that case.
            if(IsTimelineData && Mode != CustomLineMode.DefaultMode)
            {
                var CollectionData = new OpenTileTimelineState();
                CollectionData.TileID = TileID;
                CollectionData.Mode = Mode;
                CollectionData.TimeScale = Scale;
                CollectionData.CameraID = CameraID;
                CollectionData.TimeValue = TimeValue;
                CollectionData.TimeMaximum = Maximum;
                CollectionData.TimeMinimum = Minimum;
                CollectionData.CurrentMetaData = MetaData;
                TimelineDataAdd(CollectionData);
            } 
        }

        /// <summary>
        /// SetTimelineMode and OverChecked both change the stored entry in place and return it, so
        /// data ends up as the same object as removeData. When no entry exists, a
        /// default-constructed state is stored and returned. TileID and ChangedValue play no part
        /// in the result.
        /// </summary>
        public OpenTileTimelineState GetOpenTileTimelineState(int TileID, int CameraID, double ChangedValue)
        {
            var data = new OpenTileTimelineState();

            // SingleOrDefault throws if two entries share the CameraID.
            var removeData = OpenTileTimelineState.TimelineStateScaleCollection.Where(i => i.CameraID == CameraID).SingleOrDefault();

            if (removeData != null)
            {
                data = SetTimelineMode(removeData.Mode, removeData);
                // The thumb is shown before OverChecked runs, which may hide it again when a moved
                // range no longer contains the playhead.
                data.HorizontalthumbOpacity = 1;
                data.IsHorizontalthumbControl = true;

                data = OverChecked(removeData);


            }

            // Stores the result, replacing the entry with the same CameraID; for a found entry
            // this re-adds the object that was just removed.
            TimelineDataAdd(data);
            return data;
        }

        /// <summary>
        /// Drops the state of every camera, so the next DefaultMode call to SetTimelineScaleChanged
        /// starts again from the full-day range.
        /// </summary>
        public void DeleteCollectionData()
        {
            OpenTileTimelineState.TimelineStateScaleCollection.Clear();
        }

        /// <summary>
        /// Acts only in EextendMode or ReductionMode, and only while TimeValue lies inside the
        /// range; otherwise lineState is returned untouched. The bound farther from TimeValue
        /// usually moves, so the playhead stays in view. EextendMode always shrinks the width by
        /// DEFINE.HOUR_TO_SECOND and ReductionMode always grows it. At 0 or at the day end,
        /// ReductionMode grows the range on the near side instead.
        /// </summary>
        private OpenTileTimelineState SetTimelineMode(CustomLineMode Mode, OpenTileTimelineState lineState)
        {
            if (lineState.TimeMinimum <= lineState.TimeValue && lineState.TimeMaximum >= lineState.TimeValue)
            {
                OpenTileEventBoxRectData RectData = OpenTileEventBoxRectData.Instance();
                if (Mode == CustomLineMode.EextendMode || Mode == CustomLineMode.ReductionMode)
                {
                    System.Collections.Generic.List<double> data = new System.Collections.Generic.List<double>();
                    double targetValue = lineState.TimeValue;
                    double before_Value = double.MaxValue;
                    double target_Value = 0;


                    data.Clear();

                    {
                        data.Add(lineState.TimeMinimum);
                        data.Add(lineState.TimeMaximum);

                        // This picks whichever of TimeMinimum and TimeMaximum is closer to
                        // TimeValue. The comparison is strict, so on a tie the minimum, checked
                        // first, wins. Example: a range of 36000–50400 with TimeValue 46800 gives
                        // distances 10800 and 3600. The maximum is chosen, and EextendMode raises
                        // the minimum.
                        for (int i = 0; i <= data.Count - 1; i++)
                        {
                            if (Math.Abs(data[i] - targetValue) < before_Value)
                            {
                                before_Value = Math.Abs(data[i] - targetValue);
                                target_Value = data[i];
                            }
                        }

                        if (target_Value == lineState.TimeMaximum)
                        {
                            if (Mode == CustomLineMode.EextendMode)
                            {
                                lineState.TimeMinimum += DEFINE.HOUR_TO_SECOND;
                                RectData.EventBoxChanged(CustomLineMode.RightMoveMode, lineState, DEFINE.HOUR_TO_SECOND);

                            }
                            else if (Mode == CustomLineMode.ReductionMode)
                            {
                                // The minimum is already at 0 or below, so the maximum is raised
                                // instead of lowering the minimum further.
                                if (lineState.TimeMinimum <= 0)
                                {
                                    lineState.TimeMaximum += DEFINE.HOUR_TO_SECOND;
                                    RectData.EventBoxChanged(CustomLineMode.ReductionMode, lineState, DEFINE.HOUR_TO_SECOND);
                                }
                                else
                                {
                                    lineState.TimeMinimum -= DEFINE.HOUR_TO_SECOND;
                                    RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, DEFINE.HOUR_TO_SECOND);
                                }
                            }
                        }
                        else if (target_Value == lineState.TimeMinimum)
                        {
                            if (Mode == CustomLineMode.EextendMode)
                            {
                                lineState.TimeMaximum -= DEFINE.HOUR_TO_SECOND;
                                RectData.EventBoxChanged(CustomLineMode.EextendMode, lineState, DEFINE.HOUR_TO_SECOND);
                            }
                            else if (Mode == CustomLineMode.ReductionMode)
                            {
                                // This mirrors the check above: once the maximum has reached the
                                // day end, the minimum is lowered instead.
                                if (lineState.TimeMaximum >= DEFINE.DAY_TO_SECOND)
                                {
                                    lineState.TimeMinimum -= DEFINE.HOUR_TO_SECOND;
                                    RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, DEFINE.HOUR_TO_SECOND);
                                }
                                else
                                {
                                    lineState.TimeMaximum += DEFINE.HOUR_TO_SECOND;
                                    RectData.EventBoxChanged(CustomLineMode.ReductionMode, lineState, DEFINE.HOUR_TO_SECOND);
                                }
                            }
                        }
                    }
                }
            }
            return lineState;
        } 

        /// <summary>
        /// Moves the range according to lineState.Mode and returns the same object. The two move
        /// modes shift both bounds every time. The zoom, first-time, last-time, no-data and running
        /// modes act only when TimeValue lies outside the range. Those modes report LeftMoveMode
        /// with beforeMinimum minus the new minimum, which is negative when the range moved later.
        /// </summary>
        private OpenTileTimelineState OverChecked(OpenTileTimelineState lineState) //초과 기능 체크
        {

            double OverMaxiumValue = lineState.TimeMaximum;
            double OverMinimumValue = lineState.TimeMinimum;
            double OverTimeValue = lineState.TimeValue;
            double OverScale = lineState.TimeScale;
            // This is the width before any change; the zoom branch rebuilds the range from it.
            double ChangedMaximuMinimumValue = lineState.TimeMaximum - lineState.TimeMinimum;

            #region NOTE 시간 초과 체크 현재 시간 값이 변경되는 레인지 값을 넘을 경우 오른쪽 왼쪽 시간 전체 이동 조건
            OpenTileEventBoxRectData RectData = OpenTileEventBoxRectData.Instance();

            // Both bounds shift by DEFINE.HOUR_TO_SECOND whether or not the playhead is inside, so
            // the width is kept.
            if (lineState.Mode == CustomLineMode.LeftMoveMode || lineState.Mode == CustomLineMode.RightMoveMode)
            {
                if (lineState.Mode == CustomLineMode.RightMoveMode)
                {
                    lineState.TimeMaximum += DEFINE.HOUR_TO_SECOND;
                    lineState.TimeMinimum += DEFINE.HOUR_TO_SECOND;
                    RectData.EventBoxChanged(CustomLineMode.RightMoveMode, lineState, DEFINE.HOUR_TO_SECOND);
                }
                else if (lineState.Mode == CustomLineMode.LeftMoveMode)
                {
                    lineState.TimeMaximum -= DEFINE.HOUR_TO_SECOND;
                    lineState.TimeMinimum -= DEFINE.HOUR_TO_SECOND;
                    RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, DEFINE.HOUR_TO_SECOND);
                }

                // OverTimeValue was captured before the shift. If the shifted range no longer
                // contains it, the thumb is hidden and disabled; otherwise it is shown and
                // TimeValue is kept.
                if (OverTimeValue > lineState.TimeMaximum || OverTimeValue < lineState.TimeMinimum)
                {
                    lineState.HorizontalthumbOpacity = 0;
                    lineState.IsHorizontalthumbControl = false;
                }
                else if (OverTimeValue <= lineState.TimeMaximum || OverTimeValue >= lineState.TimeMinimum)
                {
                    TimeSpan totalTime = new TimeSpan(0, 0, (int)OverTimeValue); //전체 초 값에서 시간으로 변경
                    totalTime = totalTime.Add(TimeSpan.FromHours(0));
                    lineState.HorizontalthumbOpacity = 1;
                    lineState.IsHorizontalthumbControl = true;
                    lineState.TimeValue = OverTimeValue;

                }
            }
            #endregion
            #region NOTE 시간 확대 축소
            else if (lineState.Mode == CustomLineMode.EextendMode || lineState.Mode == CustomLineMode.ReductionMode)
            {
                // Acts only when the playhead is outside the range, using bounds captured before
                // any change. The range is rebuilt around the start of the playhead's hour. If
                // that hour is nearer the day end, the maximum goes one step past it; otherwise
                // the minimum is set to it. A tie goes to the day end because it is listed first.
                // EextendMode then makes the width one step smaller and ReductionMode one step
                // larger.
                if (OverTimeValue > OverMaxiumValue || OverTimeValue < OverMinimumValue)
                {
                    double beforeMinimum = lineState.TimeMinimum;
                    System.Collections.Generic.List<double> data = new System.Collections.Generic.List<double>();
                    // TimeSpan.Hours is the hour of the day, so cTotalTime is TimeValue cut down
                    // to a whole hour in seconds; for example, 55800 gives hour 15 and 54000.
                    TimeSpan totalTime = new TimeSpan(0, 0, (int)lineState.TimeValue); //전체 초 값에서 시간으로 변경
                    int hour = totalTime.Hours;
                    double cTotalTime = hour * 60 * 60;
                    double before_Value = double.MaxValue;
                    double target_Value = 0;


                    data.Clear();

                    {//하루 보다 클 경우 또는 하루보다 작은경우
                        #region NOTE 조건 하루보다 클 경우 또는 하루보다 작은 경우
                        data.Add(DEFINE.DAY_TO_SECOND);
                        data.Add(0);

                        for (int i = 0; i <= data.Count - 1; i++)
                        {
                            if (Math.Abs(data[i] - cTotalTime) < before_Value)
                            {
                                before_Value = Math.Abs(data[i] - cTotalTime);
                                target_Value = data[i];
                            }
                        }
                        #endregion
                        // Example with hour 15 and old width W in EextendMode: the maximum becomes
                        // 54000 + DEFINE.HOUR_TO_SECOND, and the minimum becomes that maximum
                        // minus W plus DEFINE.HOUR_TO_SECOND.
                        if (target_Value == DEFINE.DAY_TO_SECOND)
                        {
                            if (lineState.Mode == CustomLineMode.EextendMode)
                            {
                                lineState.TimeMaximum = cTotalTime + DEFINE.HOUR_TO_SECOND;
                                lineState.TimeMinimum = lineState.TimeMaximum - ChangedMaximuMinimumValue + DEFINE.HOUR_TO_SECOND;
                            }
                            else if (lineState.Mode == CustomLineMode.ReductionMode)
                            {
                                lineState.TimeMaximum = cTotalTime + DEFINE.HOUR_TO_SECOND;
                                lineState.TimeMinimum = lineState.TimeMaximum - ChangedMaximuMinimumValue - DEFINE.HOUR_TO_SECOND;
                            }
                            double Eextend_ReductionMax_value = beforeMinimum - lineState.TimeMinimum;
                            RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, Eextend_ReductionMax_value);

                        }
                        else if (target_Value == 0)
                        {
                            if (lineState.Mode == CustomLineMode.EextendMode)
                            {
                                lineState.TimeMinimum = cTotalTime;
                                lineState.TimeMaximum = lineState.TimeMinimum + ChangedMaximuMinimumValue - DEFINE.HOUR_TO_SECOND;
                            }
                            else if (lineState.Mode == CustomLineMode.ReductionMode)
                            {
                                lineState.TimeMinimum = cTotalTime;
                                lineState.TimeMaximum = lineState.TimeMinimum + ChangedMaximuMinimumValue + DEFINE.HOUR_TO_SECOND;
                            }
                            double Eextend_ReductionMin_value = beforeMinimum - lineState.TimeMinimum;
                            RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, Eextend_ReductionMin_value);
                        }
                    }
                }
                else if (OverTimeValue <= OverMaxiumValue || OverTimeValue >= OverMinimumValue)
                {
                    // The playhead is still inside, so the range is kept and only the thumb is
                    // shown.
                    lineState.HorizontalthumbOpacity = 1;
                    lineState.IsHorizontalthumbControl = true;
                }
            }
            #endregion
            #region NOTE 첫 시간 최대 최소 설정
            else if (lineState.Mode == CustomLineMode.FirstTimeMoveMode)
            {
                // When the playhead is outside, the range is rebuilt to start at the playhead's
                // whole hour with the old width, then clamped to 0 and DEFINE.DAY_TO_SECOND.
                // Example: width 7200 with TimeValue 20700 gives hour 5, a minimum of 18000 and a
                // maximum of 25200.
                if (lineState.TimeValue > lineState.TimeMaximum || lineState.TimeValue < lineState.TimeMinimum)
                {
                    int Time = 0;
                    //변경전 저장
                    double beforeMinimum = lineState.TimeMinimum; //max = 1위치,  min =2 위치
                    double ChangedRangeValue = lineState.TimeMaximum - lineState.TimeMinimum;

                    TimeSpan totalTime = new TimeSpan(0, 0, (int)lineState.TimeValue); //전체 초 값에서 시간으로 변경


                    // Hour 23 stays 23, so the range starts at the playhead's hour and the clamp
                    // below only narrows the width.
                    Time = (int)totalTime.Hours;


                    double cTotalTime = (Time) * 60 * 60;//최대값 초단위로 계산

                    #region NOTE 재생 Timeline 초과시 왼쪽 위치
                    lineState.TimeMinimum = cTotalTime;
                    #endregion

                    // TimeSpan.Hours is negative for a negative TimeValue, so this clamp keeps the
                    // minimum at 0 or above.
                    if (lineState.TimeMinimum <= 0)
                    {
                        lineState.TimeMinimum = 0;
                    }
                    //최대를 구하기 위해서 최소 값으로 + 레인지 값을 구한후 최대 녹화값을 비교해 최대 최소를 설정한다.
                    lineState.TimeMaximum = lineState.TimeMinimum + ChangedRangeValue;

                    if (lineState.TimeMaximum >= DEFINE.DAY_TO_SECOND)
                    {
                        lineState.TimeMaximum = DEFINE.DAY_TO_SECOND;
                    }
                    double OverMaximum = lineState.TimeMaximum;
                    double OverMinimum = lineState.TimeMinimum;
                    double change_SliderValue = beforeMinimum - lineState.TimeMinimum;
                    RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, change_SliderValue);
                }
            }
            else if (lineState.Mode == CustomLineMode.LastTimeMoveMode)
            {
                // This mirrors the branch above but is anchored on the end. The maximum goes one
                // step past the playhead's hour, and the minimum comes from the old width, clamped
                // at 0. For hour 23, Time becomes 24, so cTotalTime is 24 whole hours; the check
                // below uses that unchanged as the maximum when it equals DEFINE.DAY_TO_SECOND.
                if (lineState.TimeValue > lineState.TimeMaximum || lineState.TimeValue < lineState.TimeMinimum)
                {
                    int Time = 0;
                    double beforeMinimum = lineState.TimeMinimum; //max = 1위치,  min =2 위치
                    double ChangedRangeValue = lineState.TimeMaximum - lineState.TimeMinimum;

                    TimeSpan totalTime = new TimeSpan(0, 0, (int)lineState.TimeValue); //전체 초 값에서 시간으로 변경


                    if (totalTime.Hours < 23)
                    {
                        Time = (int)totalTime.Hours;
                    }
                    else
                    {
                        Time = (int)totalTime.Hours + 1;
                    }


                    double cTotalTime = (Time) * 60 * 60;//최대값 초단위로 계산

                    #region NOTE 재생 Timeline 초과시 왼쪽 위치

                    /// <summary>
                    /// 초단위 값이 하루(DAY_TO_SECOND,-3600) 값이 맥시멈값과 같을 경우
                    /// 재생 시간의 값을 최대화로 넣고 1시간 뒤로
                    ///  </summary>
                    if (cTotalTime == DEFINE.DAY_TO_SECOND)
                    {
                        lineState.TimeMaximum = cTotalTime;
                    }
                    else
                    {
                        lineState.TimeMaximum = cTotalTime + DEFINE.HOUR_TO_SECOND;
                    }
                    #endregion

                    // Clamping before the minimum is derived keeps the width at the day end,
                    // moving the minimum back instead.
                    if (lineState.TimeMaximum >= DEFINE.DAY_TO_SECOND)
                    {
                        lineState.TimeMaximum = DEFINE.DAY_TO_SECOND;
                    }
                    //최대를 구하기 위해서 최소 값으로 + 레인지 값을 구한후 최대 녹화값을 비교해 최대 최소를 설정한다.
                    lineState.TimeMinimum = lineState.TimeMaximum - ChangedRangeValue;

                    if (lineState.TimeMinimum <= 0)
                    {
                        lineState.TimeMinimum = 0;
                    }
                    double change_SliderValue = beforeMinimum - lineState.TimeMinimum;
                    RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, change_SliderValue);
                }
            }
            #endregion
            #region NOTE 노 타임 클릭모드 및 리포플레이 모드
            else if (lineState.Mode == CustomLineMode.NoDataTimeClickMode || lineState.Mode == CustomLineMode.RuningMode)
            {
                // The range starts at the playhead's whole hour, with the old width saved in
                // SizeChangedValue. If the day-end clamp narrows it, the check below moves the
                // minimum back to restore the width. Example: width 14400 with TimeValue 80100
                // gives a minimum of 79200 and a maximum of 93600. The maximum is clamped to
                // DEFINE.DAY_TO_SECOND, so the minimum becomes DEFINE.DAY_TO_SECOND minus 14400.
                if (OverTimeValue > OverMaxiumValue || OverTimeValue < OverMinimumValue)
                {
                    SizeChangedValue = lineState.TimeMaximum - lineState.TimeMinimum;
                    double beforeMinimum = lineState.TimeMinimum; //max = 1위치,  min =2 위치

                    TimeSpan totalTime = new TimeSpan(0, 0, (int)lineState.TimeValue); //전체 초 값에서 시간으로 변경
                    int hour = totalTime.Hours;
                    double cTotalTime = hour * 60 * 60;


                    lineState.TimeMinimum = cTotalTime;
                    lineState.TimeMaximum = cTotalTime + SizeChangedValue;

                    if (lineState.TimeMaximum >= DEFINE.DAY_TO_SECOND)
                    {
                        lineState.TimeMaximum = DEFINE.DAY_TO_SECOND;
                    }
                    if (lineState.TimeMinimum <= 0)
                    {
                        lineState.TimeMinimum = 0;
                    }
                    double stateNhour_Maximum_ChangedValue = lineState.TimeMaximum - lineState.TimeMinimum;

                    if (lineState.TimeMaximum >= DEFINE.DAY_TO_SECOND && stateNhour_Maximum_ChangedValue < SizeChangedValue) // 22/01/00 시 하루의 끝이 24시간에 입장했을 때 고정
                    {
                        lineState.TimeMaximum = DEFINE.DAY_TO_SECOND;
                        lineState.TimeMinimum = lineState.TimeMaximum - SizeChangedValue;
                    }

                    double noData_RuningHour_Maximum_value = beforeMinimum - lineState.TimeMinimum;
                    RectData.EventBoxChanged(CustomLineMode.LeftMoveMode, lineState, noData_RuningHour_Maximum_value);
                }
            }
            #endregion
            return lineState;
        }


        /// <summary>
        /// This is a replace-or-add keyed on CameraID. The old entry is removed and the new one
        /// appended, so an updated camera always ends up last in the collection.
        /// </summary>
        private void TimelineDataAdd(OpenTileTimelineState TimelineState)
        {

            var removeData = OpenTileTimelineState.TimelineStateScaleCollection.Where(i => i.CameraID == TimelineState.CameraID).SingleOrDefault();
            if (removeData != null)
            {
                OpenTileTimelineState.TimelineStateScaleCollection.Remove(removeData);
                OpenTileTimelineState.TimelineStateScaleCollection.Add(TimelineState);
            }
            else
            {
                OpenTileTimelineState.TimelineStateScaleCollection.Add(TimelineState);
            }
        }

        private static bool IsOverTime = true;

        /// <summary>
        /// Holding the instance in a nested class ties its creation to Nested's own type
        /// initialization.
        /// </summary>
        private class Nested
        {
            internal static readonly LockStateChanged instance = new LockStateChanged();
        }

        /// <summary>
        /// Holds the range width saved by the no-data and running branch of OverChecked, set afresh
        /// each time before the range is rebuilt.
        /// </summary>
        private double SizeChangedValue;
        private int Overchecked = 0;
        public LockStateChanged()
        {
        }

        public double OverScale = double.NaN;
        public double MoveScale = double.NaN;
    }
}
