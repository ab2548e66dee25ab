/*
 * Builds the tick marks and hour labels for a time slider. Slider values are seconds, and the
 * ticks are spread over the box width with 5 pixels of padding on each side. DisplayTicks counts
 * from zero across the span, while ChangedTicks uses the real slider values, so its labels line up
 * with clock hours. Both append Line and TextBlock elements to public lists on one shared
 * instance. Nothing here clears those lists, so callers must empty them before drawing again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WEB_CLIENT_CC.SearchControls.RecordEventBox
{
    /// <summary>
    /// 타임슬라이더의 템플릿을 생성하는 Class
    /// </summary>
    public class EventTimeTickCreateData
    {
        //싱글톤 사용.
        public static EventTimeTickCreateData Instance()
        {
            // The instance is created in Nested's static constructor, so every caller shares one
            // set of lists.
            return Nested.instance;
        }

        public List<FrameworkElement> DefaultTickList = new List<FrameworkElement>();
        public List<TextBlock> DefaultLabelList = new List<TextBlock>();

        public List<FrameworkElement> ChangedTickList = new List<FrameworkElement>();
        public List<TextBlock> ChangedLabelList = new List<TextBlock>();

        private TextBlock CreateLabel(string text, double top, double left)
        {
            TextBlock result = new TextBlock();
            // The text is a number of seconds and must parse as Int64. Whole hours become "H:00",
            // so 10800 gives "3:00".
            long time = Convert.ToInt64(text);
            result.Foreground = new SolidColorBrush(Colors.Black);

            long times = (long)(time / 60 / 60);
            result.Text = times.ToString() + ":00";
            result.SetValue(Canvas.TopProperty, top);//7
            // The 0:00 label moves 10 pixels right and the 24:00 label 11 pixels left so the end
            // labels stay inside the box.
            if (times == 0)
            {
                result.SetValue(Canvas.LeftProperty, left + 10 - result.ActualWidth / 2);
            }
            else if (times == 24)
            {
                result.SetValue(Canvas.LeftProperty, left - 11 - result.ActualWidth / 2);
            }
            else
            {
                result.SetValue(Canvas.LeftProperty, left - result.ActualWidth / 2);
            }
            return result;
        }

        private FrameworkElement CreateTick(Point start, Point end)
        {
            Line line = new Line();
            line.Stroke = new SolidColorBrush(Colors.Black);
            line.StrokeThickness = 1;

            // A NaN X falls back to 5, the left padding. Y values are used as given.
            if (double.IsNaN(start.X))
            {
                line.X1 = 5;
            }
            else
            {
                line.X1 = start.X;
            }
            line.Y1 = start.Y;
            if (double.IsNaN(end.X))
            {
                line.X2 = 5;
            }
            else
            {
                line.X2 = end.X;
            }
            line.Y2 = end.Y;
            return line;
        }

        /// <summary>
        /// 시간 단위별로 tick을 생성하는 함수
        /// </summary>
        /// <param name="x1">tick의 X 좌표</param>
        private void DisplayTicksAdd(int index, double x1, int numberOfTicks)
        {
            // Labels assume the slider covers a full day of 86400 seconds.
            double Max = 24 * 3600;
            double Min = 0 * 3600;

            // A NaN position, as from a zero span, adds no tick and no label.
            if (double.IsNaN(x1))
            {
                return;
            }

            // Major tick from y 2 to 10. With 86400 ticks, index 10800 gives a label value of
            // 10800 seconds, shown as "3:00".
            DefaultTickList.Add(CreateTick(new Point(x1, 2), new Point(x1, 10)));
            DefaultLabelList.Add(CreateLabel(Math.Round((Max - Min) / (numberOfTicks) * (index), 0).ToString(), 7, x1));
        }

        /// <summary>
        /// 시간 단위별로 tick을 생성하는 함수
        /// </summary>
        /// <param name="x1">tick의 X 좌표</param>
        private void ChangedTicksAdd(int index, double x1, int numberOfTicks)
        {
            if (double.IsNaN(x1))
            {
                return;
            }
            ChangedTickList.Add(CreateTick(new Point(x1, 2), new Point(x1, 10)));
            // The label is the slider value itself, so i = 7200 shows "2:00".
            ChangedLabelList.Add(CreateLabel(index.ToString(), 7, x1));
        }

        public double CurrentThumbTickValue(double i, double numberOfTicks)
        {

            double result = 0;
            double barSize = 590 / numberOfTicks;
            return result;
        }


        /// <summary>
        /// 디폴드로 입력되는 Minimum Maximun 값에 각 틱으로 사용할 template 만듦.
        /// </summary>
        public void DisplayTicks(double BoxActualWidth, double SliderMinimumValue, double SliderMaximunValue)
        {
            int DisTricks
                = (int)(SliderMaximunValue - SliderMinimumValue);

            for (int i = 0; i <= DisTricks; i++)
            {
                // Width 600 and span 86400 give i = 10800 at 5 + 10800 × 590 / 86400 = 78.75. A
                // span of 0 makes x1 NaN, and then nothing is added.
                double x1 = 5 + i * ((BoxActualWidth - 10) / DisTricks);
                //=============================================================
                if (DisTricks > 10800)
                {
                    if (i % 10800 == 0)
                    {
                        DisplayTicksAdd(i, x1, DisTricks);
                    }
                    else if (i % 3600 == 0)
                    {
                        DefaultTickList.Add(CreateTick(new Point(x1, 0), new Point(x1, 3)));
                    }
                }
                //=============================================================
                else if (DisTricks <= 10800 && DisTricks > 3600)
                {
                    if (i % (3600 / 1) == 0)
                    {
                        DisplayTicksAdd(i, x1, DisTricks);
                    }

                }
                //=============================================================
                else if (DisTricks <= 3600)
                {
                    if (i % (3600 / 6) == 0)
                    {
                        DisplayTicksAdd(i, x1, DisTricks);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        public void ChangedTicks(double BoxActualWidth, double SliderMinimumValue, double SliderMaximunValue)
        {
            int DisTricks = (int)(SliderMaximunValue - SliderMinimumValue);
            int displayCounter = 0;
            // The loop runs once per second of the span, from Minimum to Maximum. i is the real
            // slider value, used for the modulo checks and labels, while displayCounter counts
            // from 0 for the pixel position.
            for (int i = (int)SliderMinimumValue; i <= SliderMaximunValue; i++)
            {
                // Rounded to whole pixels. Width 600 with Minimum 3600 and Maximum 10800 puts the
                // hour labels at x 5, 300 and 595.
                double x1 = Math.Round(5 + displayCounter * ((BoxActualWidth - 10) / DisTricks));
                //=============================================================
                if (DisTricks > 10800)
                {
                    if (i % 10800 == 0)
                    {
                        ChangedTicksAdd(i, x1, DisTricks);
                    }
                    else if (i % 3600 == 0)
                    {
                        ChangedTickList.Add(CreateTick(new Point(x1, 0), new Point(x1, 3)));
                    }
                }
                //=============================================================
                else if (DisTricks <= 10800 && DisTricks > 3600)
                {
                    if (i % (3600 / 1) == 0)
                    {
                        ChangedTicksAdd(i, x1, DisTricks);
                    }
                }
                //=============================================================
                else if (DisTricks <= 3600)
                {
                    if (i % (3600 / 6) == 0)
                    {
                        ChangedTicksAdd(i, x1, DisTricks);
                    }
                }
                else
                {
                    return;
                }
                displayCounter++;
            }
        }
    }

    internal class Nested
    {
        internal static readonly EventTimeTickCreateData instance;

        static Nested()
        {
            instance = new EventTimeTickCreateData();
        }
    }
}
