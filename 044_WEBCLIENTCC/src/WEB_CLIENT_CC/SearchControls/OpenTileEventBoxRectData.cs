/*
 * Moves or resizes the event boxes of one timeline group by rebuilding each box as a new
 * EventBoxMetaData with shifted or replaced StartP and EndP. One overload shifts every box by an
 * offset, adding it in LeftMoveMode and subtracting it in RightMoveMode; the other sets every box
 * to the same given start and end. Both replace lineState.CurrentMetaData with the rebuilt
 * collection and return the same lineState object they were given. Instance() hands out one shared
 * object held by Nested.
 */
using System;
using System.Collections.ObjectModel;

namespace WEB_CLIENT_CC.SearchControls
{
  public class OpenTileEventBoxRectData
    {
        public static OpenTileEventBoxRectData Instance()
        {
            return Nested.instance;
        }
        /// <summary>
        /// 이벤트 박스 위치를 주어진 값만큼 이동
        /// </summary>
        /// <param name="Mode">이동 방향</param>
        /// <param name="lineState">기준 Group</param>
        /// <param name="SearchEventDateTimeChangedBoxValue">변경되야할 사이즈 기준값</param>
        /// <returns></returns>
        public OpenTileTimelineState EventBoxChanged(CustomLineMode Mode, OpenTileTimelineState lineState, double SearchEventDateTimeChangedBoxValue)
        {
            // A new collection is filled and swapped in rather than editing the existing boxes, so
            // code still holding the old collection keeps the old boxes unchanged.
            ObservableCollection<EventBoxMetaData> SelectedChangedSchedule = new ObservableCollection<EventBoxMetaData>();

            // With no current boxes the state is returned exactly as passed in.
            if (lineState.CurrentMetaData != null)
            {
                // Modes other than the two below leave CurrentMetaData untouched.
                switch (Mode)
                {
                    case CustomLineMode.LeftMoveMode:
                        foreach (var item in lineState.CurrentMetaData)
                        {
                            EventBoxMetaData Metadata = new EventBoxMetaData();
                            Metadata.Index = item.Index;
                            Metadata.CameraID = item.CameraID;
                            Metadata.IsDaylightSavingTime = item.IsDaylightSavingTime;
                            Metadata.BrushColor = item.BrushColor;
                            Metadata.RecordType = item.RecordType;

                            // Example: StartP 100, EndP 140 and an offset of 20 give 120 and 160,
                            // so the box moves without changing width.
                            double StartP = item.StartP + SearchEventDateTimeChangedBoxValue;
                            double EndP = item.EndP + SearchEventDateTimeChangedBoxValue;
                                Metadata.StartP = StartP;
                                Metadata.EndP = EndP;
                            Metadata.DaySavingTimeType = item.DaySavingTimeType;
                            SelectedChangedSchedule.Add(Metadata);
                        }
                        // Assigning the new collection is what makes the shift visible to anyone
                        // holding lineState.
                        lineState.CurrentMetaData = SelectedChangedSchedule;
                        break;

                    case CustomLineMode.RightMoveMode:
                        foreach (var item in lineState.CurrentMetaData)
                        {
                            EventBoxMetaData Metadata = new EventBoxMetaData();
                            Metadata.Index = item.Index;
                            Metadata.CameraID = item.CameraID;
                            Metadata.IsDaylightSavingTime = item.IsDaylightSavingTime;
                            Metadata.BrushColor = item.BrushColor;
                            Metadata.StartP = item.StartP - SearchEventDateTimeChangedBoxValue;
                            Metadata.EndP = item.EndP - SearchEventDateTimeChangedBoxValue;
                            Metadata.RecordType = item.RecordType;

                            // Subtracting mirrors the left case: StartP 100, EndP 140 with offset
                            // 20 become 80 and 120.
                            double StartP = item.StartP - SearchEventDateTimeChangedBoxValue;
                            double EndP = item.EndP - SearchEventDateTimeChangedBoxValue;

                            Metadata.StartP = StartP;
                            Metadata.EndP = EndP;
                            Metadata.DaySavingTimeType = item.DaySavingTimeType;
                            SelectedChangedSchedule.Add(Metadata);
                        }
                        lineState.CurrentMetaData = SelectedChangedSchedule;
                        break;

                }
            }

            return lineState;
        }
        /// <summary>
        /// Puts every box at the same absolute StartValue and EndValue; for three boxes with 10 and
        /// 50, all three span 10 to 50. Modes other than the two cases return lineState unchanged.
        /// </summary>
        public OpenTileTimelineState EventBoxChanged(CustomLineMode Mode, OpenTileTimelineState lineState, double StartValue , double EndValue)
        {
            ObservableCollection<EventBoxMetaData> SelectedChangedSchedule = new ObservableCollection<EventBoxMetaData>();

            switch (Mode)
            {
                case CustomLineMode.LeftMoveMode:
                    foreach (var item in lineState.CurrentMetaData)
                    {
                        EventBoxMetaData Metadata = new EventBoxMetaData();
                        Metadata.Index = item.Index;
                        Metadata.CameraID = item.CameraID;
                        Metadata.IsDaylightSavingTime = item.IsDaylightSavingTime;
                        Metadata.BrushColor = item.BrushColor;
                        Metadata.RecordType = item.RecordType;
                        // The box's own StartP and EndP are dropped; only Index, CameraID, colour,
                        // record type and daylight-saving fields carry over.
                        Metadata.StartP = StartValue;
                        Metadata.EndP = EndValue;
                        Metadata.DaySavingTimeType = item.DaySavingTimeType;
                        SelectedChangedSchedule.Add(Metadata);
                    }
                    lineState.CurrentMetaData = SelectedChangedSchedule;
                    break;

                case CustomLineMode.RightMoveMode:
                    foreach (var item in lineState.CurrentMetaData)
                    {
                        EventBoxMetaData Metadata = new EventBoxMetaData();
                        Metadata.Index = item.Index;
                        Metadata.CameraID = item.CameraID;
                        Metadata.IsDaylightSavingTime = item.IsDaylightSavingTime;
                        Metadata.BrushColor = item.BrushColor;
                        Metadata.RecordType = item.RecordType;
                        // Same values as the left branch, so direction makes no difference for
                        // this overload.
                        Metadata.StartP = StartValue;
                        Metadata.EndP = EndValue;
                         Metadata.DaySavingTimeType = item.DaySavingTimeType;
                        SelectedChangedSchedule.Add(Metadata);
                    }
                    lineState.CurrentMetaData = SelectedChangedSchedule;
                    break;

            }

            // Returns the same object that was passed in, now holding the rebuilt collection.
            return lineState;
        }

        /// <summary>
        /// Holds the instance that Instance() returns, created by the runtime no later than the
        /// first access to Nested.
        /// </summary>
        private class Nested
        {
            internal static readonly OpenTileEventBoxRectData instance = new OpenTileEventBoxRectData();
        }
    }
}
