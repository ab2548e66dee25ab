/*
 * Turns a week of 15-minute recording slots into an editable grid and holds it in
 * _ScheduleItemList, a flat list of 768 ScheduleItem slots: 96 per day over 8 day rows, indexed by
 * t + day * 96. Mouse handlers on gridImage turn a press, drag or click into a slot range, show
 * the DragWindow highlight and a tooltip, and fill the _Pop dialog with times and category
 * checkboxes. When that dialog's OK button is clicked, _Pop_btnOk_Click writes the choice back
 * into the slots and redraws. Draw paints each slot's six category flags as coloured strips into a
 * WriteableBitmap. Add and GetScheduleLine move data in and out as start/end time items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScheduleClassLibrary
{
    public sealed partial class Schedule : UserControl
    {
        /// <summary>
        /// Parameterless callback type used by UpdateHandler and ClearHandler to run the bitmap
        /// redraw and clear routines.
        /// </summary>
        private delegate void UpdateUI();
        #region static value
        /// <summary>
        /// Column t of a day row covers hour t / 4 from minute (t % 4) * 15; for example, column 37
        /// is 09:15 to 09:29.
        /// </summary>
        const int ScheduleItemListWidth = 96;//schedule width  15분/1칸 ,24시간*4(15分)으로 표현
        /// <summary>
        /// One row per day label, so the slot list holds 96 * 8 = 768 items and valid row indexes
        /// are 0 to 7.
        /// </summary>
        const int ScheduleItemListHeight = 8;//schedule height
        /// <summary>
        /// Pixel width of one slot column; 96 * 7 = 672, which matches WriteableBitmapWidth and
        /// widthStep.
        /// </summary>
        const int ScheduleItemWidth = 7;//schedule width  
        /// <summary>
        /// Pixel height of one day band in the bitmap; 8 * 50 = 400, which matches
        /// WriteableBitmapHeidht.
        /// </summary>
        const int ScheduleItemHeight = 50;//schedule height
        /// <summary>
        /// Height in pixels of one category strip; Draw paints six strips per day band, filling 48
        /// of its 50 pixel rows.
        /// </summary>
        const int ScheduleItemCategoryHeight = 8;//schedule height
        /// <summary>
        /// Pixel row offsets of each category strip inside a day band, spaced one strip height (8)
        /// apart: continuous at 0, then motion, sensor, video loss, IV and AD at 8 to 40.
        /// </summary>
        private int ScheduleItemCategoryContinuous = 0;

        private int ScheduleItemCategoryMotion = 8;
        private int ScheduleItemCategorySensor = 16;
        private int ScheduleItemCategoryVideoLoss = 24;
        private int ScheduleItemCategoryIV = 32;
        private int ScheduleItemCategoryAD = 40;

        /// <summary>
        /// Last cell whose run was shown in the tooltip, so the mouse-move handler rebuilds the
        /// tooltip only when the pointer enters a different cell.
        /// </summary>
        Point preTooltipPoint = new Point();

        /// <summary>
        /// Row stride of the Pixels array: pixel (x, y) is at y * 672 + x.
        /// </summary>
        const int widthStep = 672;
        const int WriteableBitmapWidth = 672;
        const int WriteableBitmapHeidht = 400;

        public System.Windows.Media.Brush bkDay { get; set; }
        public System.Windows.Media.Brush bkTime { get; set; }

        /// <summary>
        /// Set by a left press inside the grid and cleared once the release is handled; while true,
        /// mouse moves resize DragWindow instead of updating the tooltip.
        /// </summary>
        bool IsClick = false;
        /// <summary>
        /// Set when the press landed outside the 96 x 8 index range; the release and move handlers
        /// then do nothing beyond closing the tooltip.
        /// </summary>
        bool IsOutside = false;
        #endregion

        #region value

        /// <summary>
        /// The single edit dialog shared by every gesture; its Start/End fields hold the range to
        /// apply and its Selected fields hold the run that was clicked.
        /// </summary>
        Popup _Pop = new Popup();
        /// <summary>
        /// Index points are grid cells (X = slot column 0–95, Y = day row 0–7); value points are
        /// raw pixel positions in gridImage, used to tell a click from a small move.
        /// </summary>
        Point _StartIndexPoint = new Point(); // start x, y index
        Point _StartValuePoint = new Point();
        Point _EndIndexPoint = new Point();  // end x, y index
        Point _EndValuePoint = new Point();

        /// <summary>
        /// Right pixel edge of the previously drawn slot column, carried between Draw calls so that
        /// gaps left by the column scaling get filled.
        /// </summary>
        int old_end = 0;

        bool _IsAuthoritySchedule = false;
        /// <summary>
        /// Edit permission: the setter enables or disables the dialog's time fields and several
        /// category checkboxes, and _Pop_btnOk_Click applies nothing while this is false.
        /// </summary>
        public bool IsAuthoritySchedule { 
            get { 
                return _IsAuthoritySchedule; 
            }
            set {
                _IsAuthoritySchedule = value;

                _Pop.STime.IsEnabled = value;
                _Pop.ETime.IsEnabled = value;
                _Pop.cbContinuous.IsEnabled = value;
                _Pop.cbIV.IsEnabled = value;
                _Pop.cbMotion.IsEnabled = value;
                _Pop.cbSensor.IsEnabled = value;
                _Pop.cbVideoloss.IsEnabled = value;
            } 
        }

        /// <summary>
        /// Finishes a press: a drag across cells fills the dialog for that rectangle, a release at
        /// the exact press pixel selects the whole run under the cell, and any other release in the
        /// same cell selects just that 15-minute slot. The dialog is shown in each case.
        /// </summary>
        public void Pop_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.Visibility == Visibility.Collapsed)
                return;

            if (IsOutside)
                return;

            // Any hover tooltip is closed first so it does not sit over the dialog.
            ToolTip tooltip = ToolTipService.GetToolTip(gridImage) as ToolTip;
            if (tooltip != null)
            {
                tooltip.IsOpen = false;
                tooltip.Content = null;
            }

            Point p = e.GetSafePosition(gridImage);

            // The release may land outside the grid, so the end cell is clamped into 0–95 and 0–7
            // rather than rejected; dragging past the right edge selects up to 23:59.
            _EndIndexPoint = GetIndex(e);//mouse's X,Y
            if (_EndIndexPoint.X < 0)
                _EndIndexPoint.X = 0;
            else if (_EndIndexPoint.X > (ScheduleItemListWidth - 1))
                _EndIndexPoint.X = (ScheduleItemListWidth - 1);

            if (_EndIndexPoint.Y < 0)
                _EndIndexPoint.Y = 0;
            else if (_EndIndexPoint.Y > (ScheduleItemListHeight - 1))
                _EndIndexPoint.Y = (ScheduleItemListHeight - 1);
            // A different cell on either axis counts as a drag; the rectangle may run in any
            // direction.
            if (_EndIndexPoint.X != _StartIndexPoint.X || _StartIndexPoint.Y != _EndIndexPoint.Y)
            {
                //drag
                double tmp;
                // The corners are normalised so start holds the smaller column and row; the day
                // and slot loops below count upward.
                if (_StartIndexPoint.X > _EndIndexPoint.X)
                {
                    tmp = _StartIndexPoint.X;
                    _StartIndexPoint.X = _EndIndexPoint.X;
                    _EndIndexPoint.X = tmp;
                }

                if (_StartIndexPoint.Y > _EndIndexPoint.Y)
                {
                    tmp = _StartIndexPoint.Y;
                    _StartIndexPoint.Y = _EndIndexPoint.Y;
                    _EndIndexPoint.Y = tmp;
                }

                // Both gridImage and DragWindow route their release here; clearing IsClick lets
                // only the first call per press open the dialog.
                if (IsClick == false) return;
                IsClick = false;

                // Start column to time: column 37 gives hour 9 and 37 % 4 = 1, so minute 15.
                _Pop.StartHour = (int)_StartIndexPoint.X / 4;
                if (_StartIndexPoint.X % 4 == 3.0)
                    _Pop.StartMin = 45;
                else if (_StartIndexPoint.X % 4 == 2.0)
                    _Pop.StartMin = 30;
                else if (_StartIndexPoint.X % 4 == 1.0)
                    _Pop.StartMin = 15;
                else
                    _Pop.StartMin = 0;

                // End times use the last minute of the slot: column 42 gives hour 10 and 42 % 4 =
                // 2, so 10:44.
                _Pop.EndHour = (int)_EndIndexPoint.X / 4;
                if (_EndIndexPoint.X % 4 == 3.0)
                    _Pop.EndMin = 59;
                else if (_EndIndexPoint.X % 4 == 2.0)
                    _Pop.EndMin = 44;
                else if (_EndIndexPoint.X % 4 == 1.0)
                    _Pop.EndMin = 29;
                else
                    _Pop.EndMin = 14;
                _Pop.StartDay = (int)_StartIndexPoint.Y;//요일
                _Pop.EndDay = (int)_EndIndexPoint.Y;//요일

                #region update idiot Enable
                bool bContinuous = false;
                bool bIron = false;
                bool bSensor = false;
                bool bVideoLoss = false;
                bool bIV = false;
                bool bAD = false;

                // A checkbox is pre-checked if any slot in the rectangle, on any of the selected
                // days, has that category set; it is an OR over all covered slots.
                for (int d = _Pop.StartDay; d <= _Pop.EndDay; d++)
                {
                    int s = GetStartIndex((short)_Pop.StartHour, (short)_Pop.StartMin, (short)d);
                    int end = GetEndIndex((short)_Pop.EndHour, (short)_Pop.EndMin, (short)d);

                    for (int ii = s; ii <= end; ii++)
                    {
                        if (_ScheduleItemList[ii].IsContinuous)
                            bContinuous = true;
                        if (_ScheduleItemList[ii].IsMotion)
                            bIron = true;
                        if (_ScheduleItemList[ii].IsSensor)
                            bSensor = true;
                        if (_ScheduleItemList[ii].IsVideoLoss)
                            bVideoLoss = true;
                        if (_ScheduleItemList[ii].IsIV)
                            bIV = true;
                        if (_ScheduleItemList[ii].IsAD)
                            bAD = true;
                    }
                }

                _Pop.cbContinuous.IsChecked = bContinuous;
                _Pop.cbMotion.IsChecked = bIron;
                _Pop.cbSensor.IsChecked = bSensor;
                _Pop.cbVideoloss.IsChecked = bVideoLoss;
                _Pop.cbIV.IsChecked = bIV;
                _Pop.cbAD.IsChecked = bAD;
                #endregion
                // IsDrag tells _Pop_btnOk_Click to overwrite the rectangle directly, without first
                // clearing a previously selected run.
                _Pop.IsDrag = true;
                _Pop.Show();
                return;
            }
            else if (p.X == _StartValuePoint.X && p.Y == _StartValuePoint.Y)
            {
                // A release at the exact press pixel selects the whole run of equal Status around
                // the cell.
                if (IsClick == false) return;
                IsClick = false;

                #region init block1
                ScheduleItem item = new ScheduleItem();

                int day = (int)_EndIndexPoint.Y;

                preTooltipPoint.X = _EndIndexPoint.X;
                preTooltipPoint.Y = _EndIndexPoint.Y;


                // The clicked slot's Status defines the run; its category flags become the
                // dialog's initial checkbox states.
                int iStatus = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].Status;
                item.IsContinuous = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsContinuous;
                item.IsIV = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsIV;
                item.IsMotion = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsMotion;
                item.IsSensor = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsSensor;
                item.IsVideoLoss = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsVideoLoss;
                item.IsAD = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsAD;

                int nStep = (int)_EndIndexPoint.X;
                // Walks left while Status matches and keeps the stored start time of the leftmost
                // matching slot. DragWindow is moved so that its column lands on that slot.
                for (int i = (int)(_EndIndexPoint.X); i >= 0; i--)
                {
                    if (_ScheduleItemList[i + day * ScheduleItemListWidth].Status != iStatus)
                        break;
                    item.sHour = _ScheduleItemList[i + day * ScheduleItemListWidth].sHour;
                    item.sMin = _ScheduleItemList[i + day * ScheduleItemListWidth].sMin;

                    nStep = i;
                    DragWindow.SetValue(Grid.ColumnProperty, (i + 1));
                    // An empty cell (Status 0) stops at once, and its own quarter gives the start;
                    // clicking empty column 37 yields 09:15.
                    if (_ScheduleItemList[i + day * ScheduleItemListWidth].Status == 0)
                    {
                        item.sHour = (short)(i / 4);
                        if (i % 4 == 3)
                            item.sMin = 45;
                        else if (i % 4 == 2)
                            item.sMin = 30;
                        else if (i % 4 == 1)
                            item.sMin = 15;
                        else
                            item.sMin = 0;

                        break;
                    }

                }
                // Walks right in the same way; the run's end comes from the rightmost matching
                // slot, and an empty cell yields its own quarter end, for example 09:29.
                for (int i = (int)(_EndIndexPoint.X); i < ScheduleItemListWidth; i++)
                {
                    if (_ScheduleItemList[i + day * ScheduleItemListWidth].Status != iStatus)
                        break;
                    item.eHour = _ScheduleItemList[i + day * ScheduleItemListWidth].eHour;
                    item.eMin = _ScheduleItemList[i + day * ScheduleItemListWidth].eMin;
                    // The span counts columns from the leftmost run slot found above, so the
                    // highlight covers the whole run.
                    DragWindow.SetValue(Grid.ColumnSpanProperty, ((i - nStep) + 1));
                    if (_ScheduleItemList[i + day * ScheduleItemListWidth].Status == 0)
                    {
                        item.eHour = (short)(i / 4);
                        if (i % 4 == 3)
                            item.eMin = 59;
                        else if (i % 4 == 2)
                            item.eMin = 44;
                        else if (i % 4 == 1)
                            item.eMin = 29;
                        else
                            item.eMin = 14;

                        break;
                    }
                }

                #endregion

                #region update idiot pop 
                // Selected* remember the clicked run, so that the OK handler can erase it before
                // writing the edited range.
                _Pop.SelectedStartHour = item.sHour;
                _Pop.SelectedStartMin = item.sMin;
                _Pop.SelectedEndHour = item.eHour;
                _Pop.SelectedEndMin = item.eMin;
                _Pop.StartHour = item.sHour;
                _Pop.StartMin = item.sMin;
                _Pop.EndHour = item.eHour;
                _Pop.EndMin = item.eMin;
                _Pop.StartDay = (int)_StartIndexPoint.Y;//요일
                _Pop.EndDay = (int)_EndIndexPoint.Y;//요일
                _Pop.cbContinuous.IsChecked = item.IsContinuous;
                _Pop.cbMotion.IsChecked = item.IsMotion;
                _Pop.cbSensor.IsChecked = item.IsSensor;
                _Pop.cbVideoloss.IsChecked = item.IsVideoLoss;
                _Pop.cbIV.IsChecked = item.IsIV;
                _Pop.cbAD.IsChecked = item.IsAD;
                #endregion
            }
            else
            {
                // The release stayed in the pressed cell but at a different pixel, so just that
                // one slot is selected, with times computed from its column.
                if (IsClick == false) return;
                IsClick = false;

                #region block2
                ScheduleItem item = new ScheduleItem();

                int day = (int)_EndIndexPoint.Y;

                preTooltipPoint.X = _EndIndexPoint.X;
                preTooltipPoint.Y = _EndIndexPoint.Y;


                // For a single cell, start and end index are the same: column 37 gives 09:15 to
                // 09:29.
                item.sHour = (short)(_StartIndexPoint.X / 4);
                if (_StartIndexPoint.X % 4 == 3.0)
                    item.sMin = 45;
                else if (_StartIndexPoint.X % 4 == 2.0)
                    item.sMin = 30;
                else if (_StartIndexPoint.X % 4 == 1.0)
                    item.sMin = 15;
                else
                    item.sMin = 0;

                item.eHour = (short)(_EndIndexPoint.X / 4);
                if (_EndIndexPoint.X % 4 == 3.0)
                    item.eMin = 59;
                else if (_EndIndexPoint.X % 4 == 2.0)
                    item.eMin = 44;
                else if (_EndIndexPoint.X % 4 == 1.0)
                    item.eMin = 29;
                else
                    item.eMin = 14;

                item.IsContinuous = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsContinuous;
                item.IsIV = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsIV;
                item.IsMotion = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsMotion;
                item.IsSensor = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsSensor;
                item.IsVideoLoss = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsVideoLoss;
                item.IsAD = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].IsAD;

                #endregion

                #region update idiot pop 
                _Pop.SelectedStartHour = item.sHour;
                _Pop.SelectedStartMin = item.sMin;
                _Pop.SelectedEndHour = item.eHour;
                _Pop.SelectedEndMin = item.eMin;
                _Pop.StartHour = item.sHour;
                _Pop.StartMin = item.sMin;
                _Pop.EndHour = item.eHour;
                _Pop.EndMin = item.eMin;
                _Pop.StartDay = (int)_StartIndexPoint.Y;//요일
                _Pop.EndDay = (int)_EndIndexPoint.Y;//요일
                _Pop.cbContinuous.IsChecked = item.IsContinuous;
                _Pop.cbMotion.IsChecked = item.IsMotion;
                _Pop.cbSensor.IsChecked = item.IsSensor;
                _Pop.cbVideoloss.IsChecked = item.IsVideoLoss;
                _Pop.cbIV.IsChecked = item.IsIV;
                _Pop.cbAD.IsChecked = item.IsAD;
                #endregion
            }

            // Only the drag branch returns early, so every click path opens the dialog in non-drag
            // mode.
            _Pop.IsDrag = false;
            _Pop.Show();
        }

        /// <summary>
        /// Scales a gridImage position to column and row: x by 95 over the width, y by 8 over the
        /// height, truncated. A negative coordinate gives -1 for that axis.
        /// </summary>
        Point GetIndex(double x, double y)
        {
            double divW = ScheduleItemListWidth - 1;
            double divH = ScheduleItemListHeight;
            return new Point(x < 0 ? -1 : (int)(divW * x / (gridImage.ActualWidth)), y < 0 ? -1 : (int)(divH * y / (gridImage.ActualHeight)));
        }
        Point GetIndex(Point point)
        {
            return GetIndex(point.X, point.Y);
        }
        /// <summary>
        /// Rounds a time down to its quarter slot, offset by the day's row; for example, 10:37 on
        /// day 1 gives 40 + 2 + 96 = 138.
        /// </summary>
        int GetIndex(short hour, short min, short dayOfWeek)
        {
            if (min >= 45)
                return hour * 4 + 3 + dayOfWeek * ScheduleItemListWidth;
            else if (min >= 30)
                return hour * 4 + 2 + dayOfWeek * ScheduleItemListWidth;
            else if (min >= 15)
                return hour * 4 + 1 + dayOfWeek * ScheduleItemListWidth;
            else
                return hour * 4 + dayOfWeek * ScheduleItemListWidth;
        }
        /// <summary>
        /// Rounds a start time to the nearest quarter boundary: 8:06 → slot 32, 8:07 → 33, 8:52 →
        /// 36, which is the first slot of 9:00.
        /// </summary>
        int GetStartIndex(short hour, short min, short dayOfWeek)
        {
            if (min >= 52)
                return hour * 4 + 4 + dayOfWeek * ScheduleItemListWidth;
            else if (min >= 37)
                return hour * 4 + 3 + dayOfWeek * ScheduleItemListWidth;
            else if (min >= 22)
                return hour * 4 + 2 + dayOfWeek * ScheduleItemListWidth;
            else if (min >= 7)
                return hour * 4 + 1 + dayOfWeek * ScheduleItemListWidth;
            else
                return hour * 4 + dayOfWeek * ScheduleItemListWidth;
        }
        /// <summary>
        /// Maps an end time to the last slot ending nearest to it: 9:59 → 39, 9:14 → 36, 9:07 → 35.
        /// At hour 0 with minute ≤ 7 the result is day * 96 - 1.
        /// </summary>
        int GetEndIndex(short hour, short min, short dayOfWeek)
        {
            if (min <= 7)
                return hour * 4 - 1 + dayOfWeek * ScheduleItemListWidth;
            else if (min <= 22)
                return hour * 4 + dayOfWeek * ScheduleItemListWidth;
            else if (min <= 37)
                return hour * 4 + 1 + dayOfWeek * ScheduleItemListWidth;
            else if (min <= 52)
                return hour * 4 + 2 + dayOfWeek * ScheduleItemListWidth;
            else
                return hour * 4 + 3 + dayOfWeek * ScheduleItemListWidth;
        }

        /// <summary>
        /// While no button is down, shows the time span of the run under the pointer as a tooltip;
        /// during a press, it resizes DragWindow to the rectangle from the start cell to the
        /// current cell.
        /// </summary>
        public void Pop_MouseMove(object sender, MouseEventArgs e)
        {
            // A press that began outside the grid suppresses both the tooltip and the drag
            // highlight until the next press.
            if (IsOutside)
            {
                ToolTip tooltipEx = ToolTipService.GetToolTip(gridImage) as ToolTip;
                if (tooltipEx != null)
                {
                    tooltipEx.IsOpen = false;
                    tooltipEx.Content = null;
                }
                return;
            }
            _EndIndexPoint = GetIndex(e);//mouse's X,Y
            // Unlike the release handler, out-of-range positions are not clamped here; the tooltip
            // closes and the highlight keeps its last size.
            if (_EndIndexPoint.X < 0 || _EndIndexPoint.Y < 0 || _EndIndexPoint.X > (ScheduleItemListWidth - 1) || _EndIndexPoint.Y > (ScheduleItemListHeight - 1))
            {
                ToolTip tooltip = ToolTipService.GetToolTip(gridImage) as ToolTip;
                if (tooltip != null)
                {
                    tooltip.IsOpen = false;
                    tooltip.Content = null;
                }
                return;
            }

            // Hover mode: uses the same left and right Status scans as the click branch of the
            // release handler, without the empty-cell special case.
            if (IsClick == false)
            {
                // Staying in the same cell skips the rescan, so moving within a cell does not
                // reopen the tooltip.
                if (preTooltipPoint.X == _EndIndexPoint.X && preTooltipPoint.Y == _EndIndexPoint.Y) return;
                preTooltipPoint.X = _EndIndexPoint.X;
                preTooltipPoint.Y = _EndIndexPoint.Y;

                ScheduleItem item = new ScheduleItem();
                int day = (int)_EndIndexPoint.Y;
                int Status = _ScheduleItemList[(int)_EndIndexPoint.X + day * ScheduleItemListWidth].Status;
                int n;
                // The start is taken from the leftmost slot with equal Status, and the end from
                // the rightmost one in the loop below.
                for (n = (int)_EndIndexPoint.X; n >= 0; n--)
                {
                    if (_ScheduleItemList[n + day * ScheduleItemListWidth].Status != Status)
                        break;
                    item.sHour = _ScheduleItemList[n + day * ScheduleItemListWidth].sHour;
                    item.sMin = _ScheduleItemList[n + day * ScheduleItemListWidth].sMin;
                }

                int i;
                for (i = (int)(_EndIndexPoint.X); i < ScheduleItemListWidth; i++)
                {
                    if (_ScheduleItemList[i + day * ScheduleItemListWidth].Status != Status)
                        break;

                    item.eHour = _ScheduleItemList[i + day * ScheduleItemListWidth].eHour;
                    item.eMin = _ScheduleItemList[i + day * ScheduleItemListWidth].eMin;
                }
                // Only non-empty runs get a tooltip; for example, 9:00 to 10:59 shows "09:00:00 ~
                // 10:59:59". Empty cells close any open tooltip.
                if (Status != 0 && item != null)//tooltip내용을 보자는 것입니다............
                {
                    ToolTip tooltip = new ToolTip();
                    tooltip.Content = new TextBlock() { Text = string.Format("{0:d2}:{1:d2}:00 ~ {2:d2}:{3:d2}:59", item.sHour, item.sMin, item.eHour, item.eMin) };
                    ToolTipService.SetToolTip(gridImage, tooltip);
                    tooltip.IsOpen = true;
                }
                else
                {
                    ToolTip tooltip = ToolTipService.GetToolTip(gridImage) as ToolTip;
                    if (tooltip != null)
                    {
                        tooltip.IsOpen = false;
                        tooltip.Content = null;
                    }
                }
                return;
            }


            // Grid column and row are offset by one from cell indexes, and the span counts both
            // ends: start column 10 and current column 6 give column 7 with span 5.
            if (_EndIndexPoint.X >= _StartIndexPoint.X)
            {
                DragWindow.SetValue(Grid.ColumnProperty, (int)(_StartIndexPoint.X + 1));
                DragWindow.SetValue(Grid.ColumnSpanProperty, (int)(_EndIndexPoint.X - _StartIndexPoint.X + 1));
            }
            else
            {
                DragWindow.SetValue(Grid.ColumnProperty, (int)(_EndIndexPoint.X + 1));//위
                DragWindow.SetValue(Grid.ColumnSpanProperty, (int)(_StartIndexPoint.X - _EndIndexPoint.X + 1));
            }

            if (_EndIndexPoint.Y >= _StartIndexPoint.Y)
            {
                DragWindow.SetValue(Grid.RowProperty, (int)(_StartIndexPoint.Y + 1));
                DragWindow.SetValue(Grid.RowSpanProperty, (int)(_EndIndexPoint.Y - _StartIndexPoint.Y + 1));
            }
            else
            {
                DragWindow.SetValue(Grid.RowProperty, (int)(_EndIndexPoint.Y + 1));//위
                DragWindow.SetValue(Grid.RowSpanProperty, (int)(_StartIndexPoint.Y - _EndIndexPoint.Y + 1));
            }
        }

        /// <summary>
        /// Works out the cell from six side-by-side grids, each covering 16 columns (4 hours) and 8
        /// rows. The rightmost grid whose left edge lies left of the pointer supplies the column
        /// offset.
        /// </summary>
        Point GetIndex(MouseEventArgs e)
        {
            Point index = new Point();
            Point p1 = e.GetSafePosition(grid1);
            Point p2 = e.GetSafePosition(grid2);
            Point p3 = e.GetSafePosition(grid3);
            Point p4 = e.GetSafePosition(grid4);
            Point p5 = e.GetSafePosition(grid5);
            Point p6 = e.GetSafePosition(grid6);

            // A pointer left of or above grid1 returns (-1, -1), which callers treat as outside.
            if (p1.X < 0 || p1.Y < 0)
                return new Point(-1, -1);

            // Checking from grid6 down picks the rightmost grid already passed: 30% across grid3
            // gives 32 + (int)(16 * 0.3) = 36, which is 09:00. Past grid6's right edge the column
            // can exceed 95.
            if (p6.X >= 0)
            {
                index.X = 80 + (int)(16 * p6.X / grid6.ActualWidth);
                index.Y = (int)(8 * p6.Y / grid6.ActualHeight);
            }
            else if (p5.X >= 0)
            {
                index.X = 64 + (int)(16 * p5.X / grid5.ActualWidth);
                index.Y = (int)(8 * p5.Y / grid5.ActualHeight);
            }
            else if (p4.X >= 0)
            {
                index.X = 48 + (int)(16 * p4.X / grid4.ActualWidth);
                index.Y = (int)(8 * p4.Y / grid4.ActualHeight);
            }
            else if (p3.X >= 0)
            {
                index.X = 32 + (int)(16 * p3.X / grid3.ActualWidth);
                index.Y = (int)(8 * p3.Y / grid3.ActualHeight);
            }
            else if (p2.X >= 0)
            {
                index.X = 16 + (int)(16 * p2.X / grid2.ActualWidth);
                index.Y = (int)(8 * p2.Y / grid2.ActualHeight);
            }
            else if (p1.X >= 0)
            {
                index.X = (int)(16 * p1.X / grid1.ActualWidth);
                index.Y = (int)(8 * p1.Y / grid1.ActualHeight);
            }

            return index;
        }

        /// <summary>
        /// Starts a gesture: it records the press pixel and cell, and shows a one-cell DragWindow
        /// there unless the cell is outside the grid.
        /// </summary>
        public void Pop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsClick = true;
            IsOutside = false;
            _StartValuePoint = e.GetSafePosition(gridImage);
            _StartIndexPoint = GetIndex(e);//mouse's X,Y
            // IsClick stays true even when the press is outside; IsOutside is what makes the move
            // and release handlers ignore that gesture.
            if (_StartIndexPoint.X < 0 || _StartIndexPoint.Y < 0 || _StartIndexPoint.X > (ScheduleItemListWidth - 1) || _StartIndexPoint.Y > (ScheduleItemListHeight - 1)) { IsOutside = true; return; }
            // DragWindow sits in a grid whose cell positions are one more than the slot column and
            // day row.
            DragWindow.SetValue(Grid.ColumnProperty, (int)(_StartIndexPoint.X + 1));
            DragWindow.SetValue(Grid.ColumnSpanProperty, 1);
            DragWindow.SetValue(Grid.RowProperty, (int)(_StartIndexPoint.Y + 1));
            DragWindow.Visibility = Visibility.Visible;
        }

        #endregion

        /// <summary>
        /// The canvas is 672 x 400 pixels: one 7-pixel column per slot and one 50-pixel band per
        /// day row.
        /// </summary>
        WriteableBitmap _MainImage = new WriteableBitmap(ScheduleItemListWidth * ScheduleItemWidth, ScheduleItemListHeight * ScheduleItemHeight);
        /// <summary>
        /// Slot storage; position in the list equals each item's Index (t + day * 96), and every
        /// loop in this class relies on that.
        /// </summary>
        List<ScheduleItem> _ScheduleItemList = new List<ScheduleItem>(ScheduleItemListWidth * ScheduleItemListHeight);

        /// <summary>
        /// Redraw and clear routines reached through delegates; Show, Clear and the constructor
        /// call them.
        /// </summary>
        UpdateUI UpdateHandler;
        UpdateUI ClearHandler;

        /// <summary>
        /// Builds all 768 empty slots in row order before wiring events, so every index that a
        /// handler computes already exists.
        /// </summary>
        public Schedule()
        {
            InitializeComponent();
            for (int d = 0; d < ScheduleItemListHeight; d++)
            {
                for (int t = 0; t < ScheduleItemListWidth; t++)
                {
                    ScheduleItem item = new ScheduleItem();
                    // Index stores the flat position; Draw uses Index % 96 to find the column.
                    item.Index = (short)(t + d * ScheduleItemListWidth);
                    item.DayOfWeek = (short)d;
                    item.sHour = 0;
                    item.sMin = 0;
                    item.eHour = 0;
                    item.eMin = 0;
                    _ScheduleItemList.Add(item);
                }
            }

            UpdateHandler = new UpdateUI(Update);
            ClearHandler = new UpdateUI(DrawClear);

            DragWindow.Visibility = Visibility.Collapsed;
            // gridImage takes the press, and both gridImage and DragWindow take moves and
            // releases, so the handlers keep working while the pointer is over the highlight.
            this.gridImage.MouseLeftButtonDown += Pop_MouseLeftButtonDown;
            this.gridImage.MouseLeftButtonUp += Pop_MouseLeftButtonUp;
            this.gridImage.MouseMove += Pop_MouseMove;
            this.gridImage.MouseLeave += delegate { ToolTip tooltip = ToolTipService.GetToolTip(gridImage) as ToolTip; if (tooltip != null) { tooltip.IsOpen = false; tooltip.Content = null; } };
            this.DragWindow.MouseLeftButtonUp += Pop_MouseLeftButtonUp;
            this.DragWindow.MouseMove += Pop_MouseMove;
            _Pop.btnOk.Click += _Pop_btnOk_Click;
            // Closing the dialog by any route hides the drag highlight.
            _Pop.Closed += delegate { ClearDrag(); };

            MainImage.Source = _MainImage;
            UpdateHandler();
        }
        /// <summary>
        /// Writes one item's category flags over the slots from its rounded start to its rounded
        /// end on its DayOfWeek row. The exact start time is stored on the first slot and the exact
        /// end time on the last. Call Show afterwards to repaint.
        /// </summary>
        public void Add(ScheduleItem item)
        {
            int s = GetStartIndex(item.sHour, item.sMin, item.DayOfWeek);
            int e = GetEndIndex(item.eHour, item.eMin, item.DayOfWeek);

            // Example: 09:00–10:59 on day 2 covers slots 36 + 192 = 228 through 43 + 192 = 235; if
            // the rounded end comes before the start, nothing is written.
            for (int i = s; i <= e; i++)
            {
                if (s == i)
                {
                    _ScheduleItemList[i].sHour = item.sHour;
                    _ScheduleItemList[i].sMin = item.sMin;
                }

                _ScheduleItemList[i].IsContinuous = item.IsContinuous;
                _ScheduleItemList[i].IsMotion = item.IsMotion;
                _ScheduleItemList[i].IsSensor = item.IsSensor;
                _ScheduleItemList[i].IsVideoLoss = item.IsVideoLoss;
                _ScheduleItemList[i].IsIV = item.IsIV;
                _ScheduleItemList[i].IsAD = item.IsAD;

                if (e == i)
                {
                    _ScheduleItemList[i].eHour = item.eHour;
                    _ScheduleItemList[i].eMin = item.eMin;
                }
            }
        }

        /// <summary>
        /// Collapses the slot grid into time items: consecutive slots in a day row with equal
        /// Status merge into one item, and Status 0 ends the current item. Each row without a run
        /// ending inside it and without an open item at its end gets a 00:00–23:59 item with only
        /// times and day set.
        /// </summary>
        public List<ScheduleItem> GetScheduleLine()//스케줄 총계산...................................
        {
            var list = new List<ScheduleItem>();
            ScheduleItem item = null;
            int Status = 0;
            short eHour = 0;
            short eMin = 0;            

            // Rows 0–7; the count equals ScheduleItemListHeight.
            for (int d = 0; d < 8; d++)
            {
                // A run still open at the end of a row is closed here, so items never span two day
                // rows.
                if (item != null)
                {
                    item.eHour = eHour;
                    item.eMin = eMin;
                    list.Add(item);
                    item = null;
                }
                uint nFindScheduleCount = 0;
                for (int t = 0; t < ScheduleItemListWidth; t++)
                {
                    ScheduleItem itemB = _ScheduleItemList[t + d * ScheduleItemListWidth];

                    // With an open item, the current slot can extend it, close it, or close it and
                    // start a new one.
                    if (item != null)
                    {
                        // Same Status extends the run; the pending end is overwritten by each
                        // slot, so the run ends with the last slot's stored end time.
                        if (itemB.Status == Status)
                        {
                            eHour = itemB.eHour;
                            eMin = itemB.eMin;
                        }
                        else if (itemB.Status == 0)
                        {
                            // An empty slot closes the run and counts it for this row, which
                            // prevents the full-day item.
                            item.eHour = eHour;
                            item.eMin = eMin;
                            list.Add(item);
                            item = null;
                            nFindScheduleCount++;
                        }
                        else
                        {
                            item.eHour = eHour;
                            item.eMin = eMin;
                            list.Add(item);
                            item = null;
                            nFindScheduleCount++;

                            // A different non-zero Status closes the old run and opens a new one
                            // from this slot's stored start time and flags.
                            item = new ScheduleItem();
                            Status = itemB.Status;
                            item.DayOfWeek = itemB.DayOfWeek;
                            item.sHour = itemB.sHour;
                            item.sMin = itemB.sMin;
                            item.IsContinuous = itemB.IsContinuous;
                            item.IsMotion = itemB.IsMotion;
                            item.IsSensor = itemB.IsSensor;
                            item.IsVideoLoss = itemB.IsVideoLoss;
                            item.IsIV = itemB.IsIV;
                            item.IsAD = itemB.IsAD;

                            // The end hour defaults to the slot's own hour and moves one hour
                            // later when, within the same start hour, the stored start minute is
                            // greater than the stored end minute.
                            eHour = (short)(t / 4);

                            if (item.sHour == eHour && itemB.sMin > itemB.eMin)
                                eHour++;

                            eMin = itemB.eMin;
                        }
                    }
                    else if (itemB.Status != 0)
                    {
                        // Opening a run from an idle state takes the start hour from the column (t
                        // / 4) and the start minute from the slot.
                        item = new ScheduleItem();
                        Status = itemB.Status;
                        item.DayOfWeek = itemB.DayOfWeek;
                        item.sHour = (short)(t % ScheduleItemListWidth / 4);
                        item.sMin = itemB.sMin;
                        item.IsContinuous = itemB.IsContinuous;
                        item.IsMotion = itemB.IsMotion;
                        item.IsSensor = itemB.IsSensor;
                        item.IsVideoLoss = itemB.IsVideoLoss;
                        item.IsIV = itemB.IsIV;
                        item.IsAD = itemB.IsAD;

                        eHour = (short)(t % ScheduleItemListWidth / 4);
                        if (item.sHour == eHour && itemB.sMin > itemB.eMin)
                            eHour++;

                        eMin = itemB.eMin;
                    }
                }

                // nFindScheduleCount counts only runs closed inside this row, so a run reaching
                // the row's last slot leaves item open and suppresses the full-day item.
                if (nFindScheduleCount == 0 && item == null)
                {
                    ScheduleItem stubSchedule = new ScheduleItem();
                    stubSchedule.sHour = 0;
                    stubSchedule.sMin = 0;
                    stubSchedule.eHour = 23;
                    stubSchedule.eMin = 59;
                    stubSchedule.DayOfWeek = (short)d;
                    list.Add(stubSchedule);
                }
            }
            // Closes a run reaching the end of the last row, which the top-of-loop check never
            // sees.
            if (item != null)
            {
                item.eHour = eHour;
                item.eMin = eMin;
                list.Add(item);
                item = null;
            }

            return list;
        }

        /// <summary>
        /// Repaints the whole bitmap from the current slot data.
        /// </summary>
        public void Show()
        {
            UpdateHandler();
        }

        /// <summary>
        /// Blanks the bitmap and then resets every slot's flags and times, keeping Index. The
        /// bitmap stays blank until Show or an edit redraws it.
        /// </summary>
        public void Clear()
        {
            // DrawClear runs first; the reset slots are not drawn here.
            ClearHandler();

            #region for stub schedule
            for (int d = 0; d < 8; d++)
            {
                for (int t = 0; t < ScheduleItemListWidth; t++)
                {
                    _ScheduleItemList[t + d * ScheduleItemListWidth].IsContinuous = false;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].IsIV = false;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].IsAD = false;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].IsMotion = false;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].IsSensor = false;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].IsVideoLoss = false;

                    _ScheduleItemList[t + d * ScheduleItemListWidth].DayOfWeek = (short)d;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].sHour = 0;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].sMin = 0;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].eHour = 0;
                    _ScheduleItemList[t + d * ScheduleItemListWidth].eMin = 0;
                }
            }
            #endregion
        }

        /// <summary>
        /// Sets one label or dialog caption per key; the keys match the control names, and unknown
        /// keys are ignored.
        /// </summary>
        public void SetLanguage(String key, String str)
        {
            switch (key)
            {
                case "Mon":
                    this.Mon.Text = str; break;
                case "Tue":
                    this.Tue.Text = str; break;
                case "Wed":
                    this.Wed.Text = str; break;
                case "Thu":
                    this.Thu.Text = str; break;
                case "Fri":
                    this.Fri.Text = str; break;
                case "Sta":
                    this.Sta.Text = str; break;
                case "Sun":
                    this.Sun.Text = str; break;
                case "Holiday":
                    this.Holiday.Text = str; break;
                case "Time Setting":
                    this._Pop.Title = str; break;
                case "Start Time":
                    this._Pop.tbStartTime.Text = str; break;
                case "End Time":
                    this._Pop.tbEndTime.Text = str; break;
                case "Continuous":
                    this._Pop.cbContinuous.Content = str; break;
                case "Motion":
                    this._Pop.cbMotion.Content = str; break;
                case "Sensor":
                    this._Pop.cbSensor.Content = str; break;
                case "Video Loss":
                    this._Pop.cbVideoloss.Content = str; break;
                case "Intelligent":
                    this._Pop.cbIV.Content = str; break;
                case "OK":
                    this._Pop.btnOk.Content = str; break;
                case "Audio":
                    this._Pop.cbAD.Content = str; break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills every pixel of the 672 x 400 bitmap with ScheduleItemColor.None, then invalidates
        /// once so the image refreshes.
        /// </summary>
        private void DrawClear()
        {
            for (int i = 0; i < (ScheduleItemListWidth * ScheduleItemWidth); i++)
            {
                for (int j = 0; j < WriteableBitmapHeidht; j++)
                {
                    _MainImage.Pixels[j * WriteableBitmapWidth + i] = ScheduleItemColor.None;
                }
            }
            _MainImage.Invalidate();
        }

        /// <summary>
        /// Paints one slot as six stacked colour strips in its day band, using None for each flag
        /// that is off. The column's x position is stretched by a piecewise factor, and any gap
        /// since the previous slot's right edge (old_end) is filled.
        /// </summary>
        private void Draw(ScheduleItem item)
        {
            // Index % 96 is the slot column and DayOfWeek selects the 50-pixel band, so the Index
            // and DayOfWeek of each slot must stay in step.
            int index = item.Index % ScheduleItemListWidth;

            int start = index * ScheduleItemWidth;
            int end = (index * ScheduleItemWidth) + ScheduleItemWidth;
            int height = item.DayOfWeek * ScheduleItemHeight;

            // Column 24: 168 * 1.05 = 176. Column 34: 238 + 434 * 3 / 100 = 251. Column 95: 665 +
            // 7 * 4 / 100 = 665, so the last column still ends at pixel 672.
            if (start <= 168)
                start = (int)(((double)start) * 1.05);
            else if (start <= 236)
                start = (int)(((double)start) * 1.046);
            else if (start <= 504)
                start = (start + ((672 - start) * 3 / 100));
            else
                start = (start + ((672 - start) * 4 / 100));

            // When scaling leaves a gap, drawing starts at the previous right edge: column 33 ends
            // at 248 and column 34 starts at 251, so column 34 paints 248–257.
            end = start + 7;
            if (old_end < start) start = old_end;
            old_end = end;


            // Each pixel column gets all six strips; row c of the band maps to c * widthStep + i
            // in the Pixels array.
            for (int i = start; i < end; i++)
            {
                int e;

                int c = height + ScheduleItemCategoryContinuous;
                for (e = c + ScheduleItemCategoryHeight; c < e; c++)
                    _MainImage.Pixels[c * widthStep + i] = item.IsContinuous ? ScheduleItemColor.Continuous : ScheduleItemColor.None;

                int m = height + ScheduleItemCategoryMotion;
                for (e = m + ScheduleItemCategoryHeight; m < e; m++)
                    _MainImage.Pixels[m * widthStep + i] = item.IsMotion ? ScheduleItemColor.Motion : ScheduleItemColor.None;

                int s = height + ScheduleItemCategorySensor;
                for (e = s + ScheduleItemCategoryHeight; s < e; s++)
                    _MainImage.Pixels[s * widthStep + i] = item.IsSensor ? ScheduleItemColor.Sensor : ScheduleItemColor.None;

                int v = height + ScheduleItemCategoryVideoLoss;
                for (e = v + ScheduleItemCategoryHeight; v < e; v++)
                    _MainImage.Pixels[v * widthStep + i] = item.IsVideoLoss ? ScheduleItemColor.VideoLoss : ScheduleItemColor.None;

                int iv = height + ScheduleItemCategoryIV;
                for (e = iv + ScheduleItemCategoryHeight; iv < e; iv++)
                    _MainImage.Pixels[iv * widthStep + i] = item.IsIV ? ScheduleItemColor.IV : ScheduleItemColor.None;

                int adoiu = height + ScheduleItemCategoryAD;
                for (e = adoiu + ScheduleItemCategoryHeight; adoiu < e; adoiu++)
                    _MainImage.Pixels[adoiu * widthStep + i] = item.IsAD ? ScheduleItemColor.AD : ScheduleItemColor.None;
            }
        }

        /// <summary>
        /// Draws slots in list order, so old_end runs from left to right across each row; it
        /// invalidates once after all slots are drawn.
        /// </summary>
        private void Update()
        {
            foreach (ScheduleItem item in _ScheduleItemList)
            {
                Draw(item);
            }
            _MainImage.Invalidate();
        }

        /// <summary>
        /// Returns DragWindow to cell 0,0 with span 1 and hides it, so the next press starts from a
        /// one-cell highlight.
        /// </summary>
        private void ClearDrag()
        {
            DragWindow.SetValue(Grid.ColumnProperty, 0);
            DragWindow.SetValue(Grid.RowProperty, 0);
            DragWindow.SetValue(Grid.ColumnSpanProperty, 1);
            DragWindow.SetValue(Grid.RowSpanProperty, 1);
            DragWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Applies the dialog's range and categories to the slots for each day from StartDay to
        /// EndDay, trims the neighbouring slots' times to meet the new range, and redraws.
        /// </summary>
        void _Pop_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The highlight is hidden before the permission and result checks, so it disappears
            // even when nothing is applied.
            ClearDrag();
            if (IsAuthoritySchedule == false) return;
            // Only an explicit false result cancels; a null DialogResult still applies the edit.
            if (_Pop.DialogResult.HasValue && _Pop.DialogResult.Value == false) return;

            // A drag overwrites its rectangle; IsChecked must be non-null here, since .Value on a
            // null nullable throws.
            if (_Pop.IsDrag)
            {
                #region update ctl
                for (int d = _Pop.StartDay; d <= _Pop.EndDay; d++)
                {
                    int s = GetStartIndex((short)_Pop.StartHour, (short)_Pop.StartMin, (short)d);
                    int end = GetEndIndex((short)_Pop.EndHour, (short)_Pop.EndMin, (short)d);

                    for (int ii = s; ii <= end; ii++)
                    {
                        if (ii == s)
                        {
                            _ScheduleItemList[ii].sHour = (short)_Pop.StartHour;
                            _ScheduleItemList[ii].sMin = (short)_Pop.StartMin;
                        }
                        if (ii == end)
                        {
                            _ScheduleItemList[ii].eHour = (short)_Pop.EndHour;
                            _ScheduleItemList[ii].eMin = (short)_Pop.EndMin;
                        }

                        _ScheduleItemList[ii].IsContinuous = _Pop.cbContinuous.IsChecked.Value;
                        _ScheduleItemList[ii].IsMotion = _Pop.cbMotion.IsChecked.Value;
                        _ScheduleItemList[ii].IsSensor = _Pop.cbSensor.IsChecked.Value;
                        _ScheduleItemList[ii].IsVideoLoss = _Pop.cbVideoloss.IsChecked.Value;
                        _ScheduleItemList[ii].IsIV = _Pop.cbIV.IsChecked.Value;
                        _ScheduleItemList[ii].IsAD = _Pop.cbAD.IsChecked.Value;
                    }
                }
                #endregion
            }
            else
            {
                #region remove ctl

                // In click mode, the run that was originally selected (the Selected* times) is
                // wiped first, so shortening it in the dialog leaves the removed part empty.
                for (int d = _Pop.StartDay; d <= _Pop.EndDay; d++)
                {
                    int s = GetStartIndex((short)_Pop.SelectedStartHour, (short)_Pop.SelectedStartMin, (short)d);
                    int end = GetEndIndex((short)_Pop.SelectedEndHour, (short)_Pop.SelectedEndMin, (short)d);

                    for (int ii = s; ii <= end; ii++)
                    {
                        _ScheduleItemList[ii].sHour = 0;
                        _ScheduleItemList[ii].sMin = 0;
                        _ScheduleItemList[ii].eHour = 0;
                        _ScheduleItemList[ii].eMin = 0;
                        _ScheduleItemList[ii].IsContinuous = false;
                        _ScheduleItemList[ii].IsMotion = false;
                        _ScheduleItemList[ii].IsSensor = false;
                        _ScheduleItemList[ii].IsVideoLoss = false;
                        _ScheduleItemList[ii].IsIV = false;
                        _ScheduleItemList[ii].IsAD = false;
                    }
                }
                #endregion

                #region add ctl
                // The edited range is then written in the same way as a drag: exact times on its
                // first and last slots, and flags on every slot.
                for (int d = _Pop.StartDay; d <= _Pop.EndDay; d++)
                {
                    int s = GetStartIndex((short)_Pop.StartHour, (short)_Pop.StartMin, (short)d);
                    int end = GetEndIndex((short)_Pop.EndHour, (short)_Pop.EndMin, (short)d);

                    for (int ii = s; ii <= end; ii++)
                    {
                        if (ii == s)
                        {
                            _ScheduleItemList[ii].sHour = (short)_Pop.StartHour;
                            _ScheduleItemList[ii].sMin = (short)_Pop.StartMin;
                        }
                        if (ii == end)
                        {
                            _ScheduleItemList[ii].eHour = (short)_Pop.EndHour;
                            _ScheduleItemList[ii].eMin = (short)_Pop.EndMin;
                        }

                        _ScheduleItemList[ii].IsContinuous = _Pop.cbContinuous.IsChecked.Value;
                        _ScheduleItemList[ii].IsMotion = _Pop.cbMotion.IsChecked.Value;
                        _ScheduleItemList[ii].IsSensor = _Pop.cbSensor.IsChecked.Value;
                        _ScheduleItemList[ii].IsVideoLoss = _Pop.cbVideoloss.IsChecked.Value;
                        _ScheduleItemList[ii].IsIV = _Pop.cbIV.IsChecked.Value;
                        _ScheduleItemList[ii].IsAD = _Pop.cbAD.IsChecked.Value;
                    }
                }

                #endregion
            }

            #region update range
            // Neighbour fix-up: the slot just before the range gets an end time one minute before
            // the new start, and the slot just after gets a start one minute after the new end.
            for (int d = _Pop.StartDay; d <= _Pop.EndDay; d++)
            {
                int iStart = GetStartIndex((short)_Pop.StartHour, (short)_Pop.StartMin, (short)d);
                int iEnd = GetEndIndex((short)_Pop.EndHour, (short)_Pop.EndMin, (short)d);

                int iLeft = iStart - 1;
                int iRight = iEnd + 1;
                // Index 0 is never adjusted; at a row edge, the neighbour slot lies in the
                // adjacent day's row.
                if (iLeft > 0)
                {
                    // A start on the hour makes the left neighbour end at the previous hour's :59;
                    // a start at 10:15 with a left end hour of 0 sets it to 10:14.
                    if (_Pop.StartMin == 0)
                    {
                        if (_ScheduleItemList[iLeft].eHour == 0)
                            _ScheduleItemList[iLeft].eHour = (short)(_Pop.StartHour - 1);
                        else if (_Pop.StartHour == (int)_ScheduleItemList[iLeft].eHour)
                            _ScheduleItemList[iLeft].eHour = (short)(_Pop.StartHour - 1);
                        _ScheduleItemList[iLeft].eMin = 59;
                    }
                    else
                    {
                        if (_ScheduleItemList[iLeft].eHour == 0)
                        {
                            _ScheduleItemList[iLeft].eHour = (short)(_Pop.StartHour);
                            _ScheduleItemList[iLeft].eMin = (short)(_Pop.StartMin - 1);
                        }
                        else if (_Pop.StartHour == (int)_ScheduleItemList[iLeft].eHour && _Pop.StartMin <= _ScheduleItemList[iLeft].eMin)
                            _ScheduleItemList[iLeft].eMin = (short)(_Pop.StartMin - 1);
                    }
                }

                //right check
                if (iRight < (_ScheduleItemList.Count - 1))
                {
                    // An end at :59 makes the right neighbour start at the next hour's :00,
                    // wrapping 23 to 0; an end at 11:44 with a right start hour of 0 sets it to
                    // 11:45. The last two slots are never adjusted.
                    if (_Pop.EndMin == 59)
                    {

                        if (_ScheduleItemList[iRight].sHour == 0)
                            _ScheduleItemList[iRight].sHour = (short)((_Pop.EndHour + 1) % 24);
                        else if (_Pop.EndHour == (int)_ScheduleItemList[iRight].sHour)
                            _ScheduleItemList[iRight].sHour = (short)((_Pop.EndHour + 1) % 24);
                        _ScheduleItemList[iRight].sMin = 0;
                    }
                    else
                    {
                        // A right neighbour whose start hour is 0 gets no change when the range
                        // ends in hour 23.
                        if (_ScheduleItemList[iRight].sHour == 0)
                        {
                            if (_Pop.EndHour != 23)
                            {
                                _ScheduleItemList[iRight].sHour = (short)((_Pop.EndHour) % 24);
                                _ScheduleItemList[iRight].sMin = (short)(_Pop.EndMin + 1);
                            }
                        }
                        else if (_Pop.EndHour == (int)_ScheduleItemList[iRight].sHour)
                        {
                            if (_Pop.EndMin >= (int)_ScheduleItemList[iRight].sMin)
                            {
                                _ScheduleItemList[iRight].sMin = (short)(_Pop.EndMin + 1);
                            }
                        }
                        else if (_Pop.EndHour > (int)_ScheduleItemList[iRight].sHour && _Pop.EndHour >= (int)_ScheduleItemList[iRight].sHour)
                        {
                            _ScheduleItemList[iRight].sHour = (short)((_Pop.EndHour) % 24);
                            _ScheduleItemList[iRight].sMin = (short)(_Pop.EndMin + 1);
                        }
                    }
                }
            }
            #endregion

            // Show repaints all slots, so changes to the neighbours' times and flags appear at
            // once.
            Show();
        }

        /// <summary>
        /// Clicking a row header rectangle opens the dialog for a whole day; row 0 selects all
        /// eight day rows. Other row values leave both points at cell 0,0.
        /// </summary>
        private void recMon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            int index = (int)rect.GetValue(Grid.RowProperty);

            Point startIndex = new Point();
            Point endIndex = new Point();
            switch (index)
            {
                // Row 0 spans columns 0–95 on rows 0–7; rows 1–8 select the single day row index -
                // 1.
                case 0://Total
                    startIndex.X = 0;
                    startIndex.Y = 0;
                    endIndex.X = ScheduleItemListWidth - 1;
                    endIndex.Y = 7;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    startIndex.X = 0;
                    startIndex.Y = index - 1;
                    endIndex.X = ScheduleItemListWidth - 1;
                    endIndex.Y = index - 1;
                    break;
            }

            // Start column 0 always gives 00:00.
            _Pop.StartHour = (int)startIndex.X / 4;
            if (startIndex.X % 4 == 3.0)
                _Pop.StartMin = 45;
            else if (startIndex.X % 4 == 2.0)
                _Pop.StartMin = 30;
            else if (startIndex.X % 4 == 1.0)
                _Pop.StartMin = 15;
            else
                _Pop.StartMin = 0;

            // Only the last if has an else, so column 95 (95 % 4 = 3) ends at 59, giving 23:59; a
            // remainder of 1 gives 14 and all other remainders give 59.
            _Pop.EndHour = (int)endIndex.X / 4;
            if (endIndex.X % 4 == 3.0)
                _Pop.EndMin = 44;
            if (endIndex.X % 4 == 2.0)
                _Pop.EndMin = 29;
            if (endIndex.X % 4 == 1.0)
                _Pop.EndMin = 14;
            else
                _Pop.EndMin = 59;
            _Pop.StartDay = (int)startIndex.Y;//요일
            _Pop.EndDay = (int)endIndex.Y;//요일

            #region update idiot Enable
            bool bContinuous = false;
            bool bIron = false;
            bool bSensor = false;
            bool bVideoLoss = false;
            bool bIV = false;
            bool bAD = false;

            // Checkboxes are pre-checked if any scanned slot has the flag; this loop stops one
            // slot before end.
            for (int d = _Pop.StartDay; d <= _Pop.EndDay; d++)
            {
                int s = GetStartIndex((short)_Pop.StartHour, (short)_Pop.StartMin, (short)d);
                int end = GetEndIndex((short)_Pop.EndHour, (short)_Pop.EndMin, (short)d);

                for (int ii = s; ii < end; ii++)
                {
                    if (_ScheduleItemList[ii].IsContinuous)
                        bContinuous = true;
                    if (_ScheduleItemList[ii].IsMotion)
                        bIron = true;
                    if (_ScheduleItemList[ii].IsSensor)
                        bSensor = true;
                    if (_ScheduleItemList[ii].IsVideoLoss)
                        bVideoLoss = true;
                    if (_ScheduleItemList[ii].IsIV)
                        bIV = true;
                    if (_ScheduleItemList[ii].IsAD)
                        bAD = true;
                }
            }

            _Pop.cbContinuous.IsChecked = bContinuous;
            _Pop.cbMotion.IsChecked = bIron;
            _Pop.cbSensor.IsChecked = bSensor;
            _Pop.cbVideoloss.IsChecked = bVideoLoss;
            _Pop.cbIV.IsChecked = bIV;
            _Pop.cbAD.IsChecked = bAD;
            #endregion

            // IsDrag is not set here, so the OK handler follows whatever mode the last mouse
            // gesture left.
            _Pop.Show();
        }
    }
}
