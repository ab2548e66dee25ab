/*
 * A WPF slider that acts as a timeline for one day, measured in seconds from 0 to 86400. It draws
 * hour ticks on a template canvas and paints recorded intervals into a bitmap. Setting Rectangles
 * turns each entry's StartP/EndP into pixel positions, groups them through EventBoxRectType and
 * paints the groups in RecordResult. While the thumb is dragged, ValueChanged keeps the value
 * inside the LineStartTime–LineEndTime window and restarts a timer. The timer reports the position
 * once dragging pauses, and DragCompleted reports the final position, snaps it to the nearest
 * recorded edge and raises SetSearchTimeLineControl. OnApplyTemplate must run before any drag or
 * value change, because those paths use the thumb without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using DALBENEX.Common;
using DALBENEX.GTileContainer;
using DALBENEX.Handlers;
using WriteableBitmapExtensions = System.Windows.Media.Imaging.WriteableBitmapExtensions;

namespace DALBENEX.SearchControls
{
    public class CustomSlider : Slider, INotifyPropertyChanged
    {
        /// <summary>
        /// Milliseconds of accumulated timer ticks needed before the in-drag event fires; with the
        /// 100 ms interval that is two quiet ticks.
        /// </summary>
        private const short DragWaitThreshold = 200;
        private const short DragWaitInterval = 100;
        /// <summary>
        /// Backing delegates for the custom events below; the class invokes these fields directly.
        /// </summary>
        private RoutedPropertyChangedEventHandler<double> CustomTimelineValueChangedEvent;
        private RoutedPropertyChangedEventHandler<double> CustomTimelineValueChangedInDragEvent;
        private TimeLineRightClickEventHandler TimeLineRightClickEvent;
        private SliderLeftMouseDownEventHandler SliderLeftMouseDownEvent;
        private SetTimeEventHandler SetSearchTimeLineControlEvent;

        /// <summary>
        /// These public flags are set to true when a drag moves the value and cleared in
        /// Horizontalthumb_DragCompleted; IsRecordingTimeBoxCanvasReset instead arms TimeListClear
        /// and is cleared by it.
        /// </summary>
        public bool IsTimeChanged;
        public bool IsMyControlDraging;
        public bool IsVideoTimeRequest;
        public bool IsMyControlTimeChanged;
        public bool IsRecordingTimeBoxCanvasReset;
        public bool IsOriginalMetaAdd;
        public bool IsDstTime;

        public ObservableCollection<EventBoxMetaData> oMeta = new ObservableCollection<EventBoxMetaData>();
        public ObservableCollection<EventBoxMetaData> NomalData;

        /// <summary>
        /// Time zone used to convert LineStartTime and LineEndTime to local time of day when a drag
        /// is clamped.
        /// </summary>
        public WEB_RES_TIMEZONE_INFO _timezone_info = new WEB_RES_TIMEZONE_INFO();

        /// <summary>
        /// Dependency property for the recorded intervals; its change callback redraws the record
        /// bitmap.
        /// </summary>
        public static readonly DependencyProperty RectanglesProperty =
            DependencyProperty.Register("Rectangles",
                typeof(ObservableCollection<EventBoxMetaData>),
                typeof(CustomSlider),
                new PropertyMetadata(OnRectanglesPropertyChanged));

        public Rectangle CustomProgressRect;
        public MouseButtonEventArgs SliderMbEvent;
        private DispatcherTimer DragDispacherTimer = new DispatcherTimer();
        private Thumb Horizontalthumb;
        private FrameworkElement CustomlineLeftTrack;
        private FrameworkElement CustomlineRightTrack;
        /// <summary>
        /// Old and new values captured by CustomSlider_ValueChanged; prevNewValue keeps the last
        /// value sent in the in-drag event so the same position is not sent twice.
        /// </summary>
        private double CustomTimelineOldValue;
        private double CustomTimelineNewValue;
        private double CustomTimelineprevNewValue;
        private double DragTimeValueElapsed;
        /// <summary>
        /// One slider unit per tick, so Size and numberOfTicks below equal the range length in
        /// seconds.
        /// </summary>
        private double TickFrequency = 1;
        /// <summary>
        /// Set when the in-drag event fires and cleared on each drag movement; when still set at
        /// drag end, the final event is skipped because that position was already reported.
        /// </summary>
        private bool CustomlineDragSeekJustFired;

        /// <summary>
        /// The collection last passed to RecordDataDisplay, handed back by
        /// DateRecordSearchTimelineColorBox; it can become null.
        /// </summary>
        private ObservableCollection<EventBoxMetaData> TimelineData = new ObservableCollection<EventBoxMetaData>();

        public event RoutedPropertyChangedEventHandler<double> CustomTimelineValueChanged
        {
            add { CustomTimelineValueChangedEvent += value; }
            remove { CustomTimelineValueChangedEvent -= value; }
        }

        public event RoutedPropertyChangedEventHandler<double> CustomTimelineValueChangedInDrag
        {
            add { CustomTimelineValueChangedInDragEvent += value; }
            remove { CustomTimelineValueChangedInDragEvent -= value; }
        }

        public event TimeLineRightClickEventHandler TimeLineRightClick
        {
            add { TimeLineRightClickEvent += value; }
            remove { TimeLineRightClickEvent -= value; }
        }

        public event SliderLeftMouseDownEventHandler SliderLeftMouseDown
        {
            add { SliderLeftMouseDownEvent += value; }
            remove { SliderLeftMouseDownEvent -= value; }
        }

        public event SetTimeEventHandler SetSearchTimeLineControl
        {
            add { SetSearchTimeLineControlEvent += value; }
            remove { SetSearchTimeLineControlEvent -= value; }
        }

        public ObservableCollection<EventBoxMetaData> Rectangles
        {
            get { return (ObservableCollection<EventBoxMetaData>)GetValue(RectanglesProperty); }
            // Besides storing the value, raises INotifyPropertyChanged; the dependency property
            // callback runs only when a different value is stored.
            set { SetValue(RectanglesProperty, value); OnPropertyChanged("Rectangles"); }
        }

        /// <summary>
        /// Forwards the new collection to RecordDataDisplay; a null value still goes through and
        /// only clears the canvases.
        /// </summary>
        private static void OnRectanglesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomSlider csl = d as CustomSlider;

            if (csl != null)
            {
                // 각 색상별로 데이터셋을 생성한다.

                csl.RecordDataDisplay(e.NewValue as ObservableCollection<EventBoxMetaData>);
            }
        }

        public DateTime DstStartTime { private get; set; }
        public DateTime DstEndTime { private get; set; }
        /// <summary>
        /// SelectTime supplies the date for CompleteCommand; LineStartTime and LineEndTime bound
        /// the drag range after time zone conversion.
        /// </summary>
        public DateTime SelectTime { private get; set; }
        public DateTime LineStartTime { private get; set; }
        public DateTime LineEndTime { private get; set; }
        /// <summary>
        /// Template parts, null until OnApplyTemplate runs or when the template lacks the named
        /// part.
        /// </summary>
        private Canvas RecordingTimeBoxCanvas { get; set; }
        private Canvas DstTimeBoxCanvas { get; set; }
        private Grid CanvasBox { get; set; }
        private Canvas bottomTicksCanvas { get; set; }
        private Image RecordingTimeBoxImage { get; set; }

        public CustomSlider()
        {
            DefaultStyleKey = typeof(CustomSlider);

            // Tick positions depend on ActualWidth, so every resize redraws them, always for the
            // full 0–86400 day.
            this.SizeChanged += (s, e) =>
            {
                DisplayTicks(0, 86400);
            };

            this.ValueChanged += CustomSlider_ValueChanged;

            
            // 100 ms tick; Stop/Start in CustomSlider_ValueChanged restarts this interval on each
            // drag movement.
            DragDispacherTimer.Interval = new TimeSpan(0, 0, 0, 0, DragWaitInterval);
            DragDispacherTimer.Tick += DragDispacherTimer_Tick;

            

            // Passing true makes the handlers run even after the slider's own parts have marked
            // the mouse event handled.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(Slider_MouseLeftButtonDown), true);
            AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(Slider_MouseLeftButtonUp), true);

            this.MouseRightButtonDown += Box_MouseRightButtonUp;
        }

        /// <summary>
        /// Returns a two-element array: the CameraID of the first timeline entry (0 when the data
        /// is null or empty) and the timeline collection itself.
        /// </summary>
        public object[] DateRecordSearchTimelineColorBox()        // 색상별로 detail 시간정보를 제공한다.
        {
            int CameraID = 0;
            // 검색된게 있을경우

            if (TimelineData != null && TimelineData.Count > 0)
                CameraID = TimelineData[0].CameraID;

            object[] Datas = new object[2] { CameraID, TimelineData };
            return Datas;
        }


        /// <summary>
        /// Maps each entry's StartP/EndP from seconds to pixels and stores them as
        /// EventBoxRectData. It then has EventBoxRectType group them and paints the result. Nothing
        /// is drawn for a null or empty collection.
        /// </summary>
        public void RecordDataDisplay(ObservableCollection<EventBoxMetaData> MetaData)
        {
            Double HalfPosition = 0;
            Double ArrowPointHalfPosition = 0;
            // Range length in ticks; with Minimum 0, Maximum 86400 and TickFrequency 1 this is
            // 86400.
            int Size = (int)((Maximum - Minimum) / TickFrequency);
            TimelineData = MetaData;
            if (RecordingTimeBoxCanvas != null)
            {
                // DstTimeBoxCanvas is cleared without its own null check, so it must exist
                // whenever RecordingTimeBoxCanvas does.
                RecordingTimeBoxCanvas.Children.Clear();
                DstTimeBoxCanvas.Children.Clear();

            }

            List<EventBoxRectData> InitialEventBoxGeometry = new List<EventBoxRectData>();
            InitialEventBoxGeometry.Clear();

            if (MetaData != null && MetaData.Count != 0)
            {

                int i1;
                for (int i = 0; i < MetaData.Count; i++)
                {
                    int nDaySavingTimeType = MetaData[i].DaySavingTimeType;        // 0:일반 정상시간 1:서머타임 2:후퇴타임

                    i1 = 0;

                    if (RecordingTimeBoxCanvas != null)
                    {
                        // The canvas child count becomes the second half of the tooltip index
                        // string built below.
                        i1 = RecordingTimeBoxCanvas.Children.Count;
                    }

                    HalfPosition = TimelineData[i].StartP;
                    ArrowPointHalfPosition = TimelineData[i].EndP;

                    //13.11.26 - 시간축에서 녹화구간이 제대로 표시되지 않는 문제

                    HalfPosition = Math.Round((5 + HalfPosition * ((this.ActualWidth - 10 - 1) / Size)));
                    // Pixel x = round(5 + seconds × (ActualWidth − 11) / Size), which leaves a
                    // 5-pixel margin. E.g. ActualWidth 1011, Size 86400, StartP 43200 gives 5 +
                    // 43200 × 1000 / 86400 = 505.
                    ArrowPointHalfPosition = Math.Round(((5) + ArrowPointHalfPosition * ((this.ActualWidth - 10 - 1) / Size)));

                    TimeSpan PlayStartPoint = new TimeSpan(0, 0, (int)HalfPosition);
                    TimeSpan PlayArrowPointPosition = new TimeSpan(0, 0, (int)ArrowPointHalfPosition);

                    string ToolTipIndex = TimelineData[i].Index + "/ " + i1;

                    double EventBoxHeight = 20;

                    // 13.11.26 -  시간축에서 녹화구간이 제대로 표시되지 않는 문제
                    EventBoxRectData InitialEventBoxMetaData = new EventBoxRectData()
                    {
                        EventBoxRectDataIndex = ToolTipIndex,
                        EventBoxRectDataHeight = EventBoxHeight,
                        EventBoxRectDataRecordType = TimelineData[i].RecordType,
                        EventBoxRectDataStartPointLineValue = HalfPosition,
                        EventBoxRectDataEndPointLineValue = (ArrowPointHalfPosition),
                        EventBoxRectDataBrushColor = TimelineData[i].BrushColor
                    };
                    InitialEventBoxGeometry.Add(InitialEventBoxMetaData);
                } // for문 끝

                // Hands the pixel list and the IsDstTime flag to the shared EventBoxRectType
                // instance and paints its GeoData1 result; RecordResult needs
                // RecordingTimeBoxImage, so the template must already be applied.
                var GeometryData = EventBoxRectType.Instance();
                GeometryData.TypeDataCategoty(InitialEventBoxGeometry, IsDstTime);
                RecordResult(GeometryData.GeoData1);


                OnPropertyChanged("RecordingTimeBoxCanvas");
            }
        }

        /// <summary>
        /// Returns the index of the last rectangle whose [StartP, EndP] contains Value, because
        /// later matches overwrite earlier ones. E.g. Value 100 with [0,200] and [50,150] gives 1.
        /// When nothing matches it returns 0, the same as a match on the first entry. Any match
        /// also makes the thumb fully opaque.
        /// </summary>
        public int GetSearchCurrentEventAreaTimeLineIndex()
        {
            double value = this.Value;
            int sliderindex = 0;
            if (Rectangles != null)
            {
                for (int i = 0; i < Rectangles.Count; i++)
                {
                    double lowerbound = Rectangles[i].StartP;
                    double upperbound = Rectangles[i].EndP;

                    if (value >= lowerbound && value <= upperbound)
                    {
                        HorizontalthumbOp(1);
                        sliderindex = i;
                    }
                }
            }
            return sliderindex;
        }

        /// <summary>
        /// Returns DaylightSeconds when IsTime is true, otherwise 0.
        /// </summary>
        private double DaylightTick(bool IsTime, double DaylightSeconds)
        {
            if (IsTime)
                return DaylightSeconds;
            else
                return 0;
        }

        /// <summary>
        /// Clears the bitmap and canvases and moves the thumb to 0 only while
        /// IsRecordingTimeBoxCanvasReset is set, then disarms that flag; the ticks are redrawn on
        /// every call. Setting Value to 0 is ignored by CustomSlider_ValueChanged.
        /// </summary>
        public void TimeListClear()
        {
            // Excludes only other code that also locks on this instance.
            lock (this)
            {
                if (RecordingTimeBoxImage != null && IsRecordingTimeBoxCanvasReset == true)
                {
                    RecordingTimeBoxImage.Source = null;
                    Value = 0;
                }

                if (RecordingTimeBoxCanvas != null && IsRecordingTimeBoxCanvasReset == true)
                {
                    RecordingTimeBoxCanvas.Children.Clear();
                    DstTimeBoxCanvas.Children.Clear();
                    OnPropertyChanged("RecordingTimeBoxCanvas");
                    Value = 0;

                }

                if (bottomTicksCanvas != null)
                {

                    DisplayTicks(0, 86400);
                }
                IsRecordingTimeBoxCanvasReset = false;
            }
        }
        private void TickClear()
        {
            if (bottomTicksCanvas != null)
            {
                bottomTicksCanvas.Children.Clear();
            }
        }

        /// <summary>
        /// Draws a labelled tick like DisplayTicksAdd, but raises PropertyChanged even when x1 is
        /// NaN and nothing was drawn.
        /// </summary>
        private void ChangedTicksAdd(int index, double x1, int numberOfTicks)
        {
            if (!double.IsNaN(x1))
            {
                if (bottomTicksCanvas != null)
                {
                    bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 2), new Point(x1, 10)));
                    // Label value = (range / numberOfTicks) × index, rounded; with one tick per
                    // second this is index itself, which CreateLabel shows as whole hours.
                    bottomTicksCanvas.Children.Add(CreateLabel(Math.Round((Maximum - Minimum) / numberOfTicks * index, 0).ToString(), 8, x1));
                }
            }

            OnPropertyChanged("bottomTicksCanvas");
        }

        /// <summary>
        /// Adds a 2–10 px tick and an hour label at x1; a NaN position returns before drawing or
        /// raising PropertyChanged.
        /// </summary>
        private void DisplayTicksAdd(int index, double x1, int numberOfTicks)
        {
            if (double.IsNaN(x1))
                return;

            if (bottomTicksCanvas != null)
            {
                bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 2), new Point(x1, 10)));
                bottomTicksCanvas.Children.Add(CreateLabel(Math.Round((Maximum - Minimum) / numberOfTicks * index, 0).ToString(), 8, x1));
            }

            OnPropertyChanged("bottomTicksCanvas");
        }

        /// <summary>
        /// Walks every second from Minimum to Maximum and chooses tick density by range length.
        /// Above 43200 seconds it puts labels every 3 hours and short ticks each hour. Above 3600
        /// it puts labels each hour and short ticks every 10 minutes. At exactly 3600 it adds hour
        /// labels, 6-px ticks every 10 minutes and 3-px ticks each minute. Shorter ranges reach the
        /// second branch but match neither inner test, so only the cleared canvas remains.
        /// </summary>
        public void ChangedTicks()
        {
            TickClear();

            int DateOfMaximum = (int)Maximum;
            int DateOfMinimum = (int)Minimum;
            int numberOfTicks = (int)((DateOfMaximum - DateOfMinimum) / (double)TickFrequency);
            int CountNum = 0;
            if (bottomTicksCanvas != null)
            {
                for (int index = DateOfMinimum; index <= DateOfMaximum; index++)
                {
                    // x advances by (ActualWidth − 10) / numberOfTicks per second counted from
                    // Minimum. E.g. width 1010 and range 86400 puts second 43200 at 5 + 500 = 505.
                    double x1 = Math.Round((5 + CountNum * ((this.ActualWidth - 10) / numberOfTicks)));
                    if (numberOfTicks > 43200)
                    {
                        if (index % 10800 == 0)
                        {
                            DisplayTicksAdd(index, x1, numberOfTicks);
                        }
                        else if (index % 3600 == 0)
                        {
                            bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 0), new Point(x1, 3)));
                        }
                    }
                    else if (numberOfTicks <= 43200 || numberOfTicks >= 3600)
                    {
                        if (numberOfTicks > 3600)
                        {
                            if (index % 3600 == 0)
                            {
                                DisplayTicksAdd(index, x1, numberOfTicks);
                            }
                            else if (index % 600 == 0)
                            {
                                bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 0), new Point(x1, 3)));
                            }
                        }
                        if (numberOfTicks == 3600)
                        {
                            if (index % 3600 == 0)
                            {
                                DisplayTicksAdd(index, x1, numberOfTicks);
                            }
                            if (index % 600 == 0)
                            {
                                // On a full hour both the labelled tick above and this 6-px tick
                                // are added, because 3600 is also a multiple of 600.
                                bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 0), new Point(x1, 6)));
                            }
                            else if (index % 60 == 0)
                            {
                                bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 0), new Point(x1, 3)));
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                    ++CountNum;
                }
            }
        }

        /// <summary>
        /// Needs the template applied; Horizontalthumb is null before OnApplyTemplate.
        /// </summary>
        public void HorizontalthumbOp(double Op)
        {
            Horizontalthumb.Opacity = Op;
        }

        /// <summary>
        /// One day in seconds, the range the tick drawing and pixel mapping assume.
        /// </summary>
        public void SetDefaultSliderValue()
        {
            Minimum = 0;
            Maximum = 86400;
        }

        /// <summary>
        /// Draws a labelled tick every 10800 ticks and a short tick every 3600, counting from 0
        /// rather than from SliderMinimumValue. E.g. width 1010 over 0–86400 puts index 10800 at 5
        /// + 10800 × 1000 / 86400 = 130, labelled "3:00". Labels use the slider's own Maximum and
        /// Minimum, not these parameters.
        /// </summary>
        public void DisplayTicks(double SliderMinimumValue, double SliderMaximunValue)
        {
            TickClear();

            int numberOfTicks = (int)((SliderMaximunValue - SliderMinimumValue) / (double)(TickFrequency));

            // Drawable width after a 5-pixel margin on each side.
            double preciousticks = (this.ActualWidth - 10);

            if (bottomTicksCanvas != null)
            {
                for (int index = 0; index <= numberOfTicks; index++)
                {
                    double x1 = 5 + index * (preciousticks / numberOfTicks);
                    if (index % 10800 == 0)
                    {
                        DisplayTicksAdd(index, x1, numberOfTicks);
                    }
                    else if (index % 3600 == 0)
                    {
                        bottomTicksCanvas.Children.Add(CreateTick(new Point(x1, 0), new Point(x1, 3)));
                    }
                }
            }
        }

        /// <summary>
        /// Parses the seconds text as an integer and shows whole hours with integer division, so
        /// 7200 gives "2:00" and 5400 gives "1:00". The new TextBlock has not been laid out yet, so
        /// ActualWidth is 0 and Left is the given x.
        /// </summary>
        private TextBlock CreateLabel(string text, double top, double left)
        {
            TextBlock textBlock = new TextBlock();

            long value = Convert.ToInt64(text);
            textBlock.Foreground = new SolidColorBrush(Colors.Black);
            long hour = value / 60 / 60;
            textBlock.Text = hour.ToString() + ":00";

            textBlock.SetValue(Canvas.TopProperty, top);
            textBlock.SetValue(Canvas.LeftProperty, left - textBlock.ActualWidth / 2);
            return textBlock;
        }

        /// <summary>
        /// Builds a 1-pixel black line; a NaN x on either end is placed at the 5-pixel left margin.
        /// </summary>
        private FrameworkElement CreateTick(Point start, Point end)
        {
            Line line = new Line()
            {
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1
            };

            if (double.IsNaN(start.X))
            {
                line.X1 = 5;
            }
            else
                line.X1 = start.X;

            line.Y1 = start.Y;

            if (double.IsNaN(end.X))
            {
                line.X2 = 5;
            }
            else
                line.X2 = end.X;
            line.Y2 = end.Y;



            return line;
        }

        /// <summary>
        /// Paints every group into a new 18-pixel-high bitmap as wide as the control and shows it
        /// in RecordingTimeBoxImage. Each GeoData1 element must be an
        /// ObservableCollection&lt;EventBoxRectData&gt;, or the cast throws. Entries indexed
        /// "DstArea" become red outlines inset by one pixel vertically; the rest are filled with
        /// their brush color.
        /// </summary>
        public void RecordResult(object[] GeoData1)
        {
            int height = 18;
            WriteableBitmap b = new WriteableBitmap((int)this.ActualWidth, height);
            for (int i = 0; i < GeoData1.Length; i++)
            {
                ObservableCollection<EventBoxRectData> OriginData = (ObservableCollection<EventBoxRectData>)GeoData1[i];
                foreach (EventBoxRectData BoardMetaData in OriginData)
                {
                    double HalfPosition = BoardMetaData.EventBoxRectDataStartPointLineValue;
                    double ArrowPointPosition = BoardMetaData.EventBoxRectDataEndPointLineValue;
                    double Lineshape = ArrowPointPosition - HalfPosition;
                    // Widens spans under one pixel so short records stay visible, e.g. start 100,
                    // end 100.4 becomes end 101.4, drawn from 100 to 101.
                    if (Lineshape < 1)
                        ArrowPointPosition = ArrowPointPosition + 1;

                    if (BoardMetaData.EventBoxRectDataIndex != "DstArea")
                    {
                        // FillRectangle takes corner coordinates (x1, y1, x2, y2), not a width and
                        // height.
                        WriteableBitmapExtensions.FillRectangle(b, (int)HalfPosition, 0, (int)ArrowPointPosition, height, BoardMetaData.EventBoxRectDatasBrushColor.Color);
                    }
                    else // dst구간
                    {
                        WriteableBitmapExtensions.DrawRectangle(b, (int)HalfPosition, 1, (int)ArrowPointPosition, height - 2, Colors.Red);
                    }
                    

                }
            }

            RecordingTimeBoxImage.Source = b;
        }

        /// <summary>
        /// When Value lies outside every rectangle, snaps it to the nearest StartP or EndP; ties
        /// keep the first edge found. E.g. [100,200] and [500,600] with Value 320 gives distances
        /// 220, 120, 180 and 280, so Value becomes 200. An empty collection leaves p at 0, so Value
        /// becomes 0.
        /// </summary>
        private void SetNoDataValueMoveChanged()
        {
            if (Rectangles == null)
                return;

            List<double> arr = new List<double>();
            double movepo = this.Value;
            double dif = Double.MaxValue;
            double p = 0;
            bool IsResult = true;
            foreach (EventBoxMetaData Rect in Rectangles)
            {
                if (Rect.StartP <= movepo && Rect.EndP >= movepo)
                    IsResult = false;
            }

            if (IsResult)
            {
                for (int i = 0; i <= Rectangles.Count - 1; i++)
                {
                    arr.Add(Rectangles[i].StartP);
                    arr.Add(Rectangles[i].EndP);
                }

                for (int j = 0; j <= arr.Count - 1; j++)
                {
                    if (Math.Abs(arr[j] - movepo) < dif)
                    {
                        dif = Math.Abs(arr[j] - movepo);
                        p = arr[j];
                    }
                }

                Value = p;
            }
        }

        /// <summary>
        /// Looks up the named template parts. Missing parts come back null, but the thumb and
        /// progressRect are used right away, so the template must provide both.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            bottomTicksCanvas = GetTemplateChild("BottomTicksCanvas") as Canvas;
            RecordingTimeBoxCanvas = GetTemplateChild("RecordingTimeBoxCanvas") as Canvas;
            CanvasBox = GetTemplateChild("CanvasBox") as Grid;
            DstTimeBoxCanvas = GetTemplateChild("DstTimeBoxCanvas") as Canvas;
            RecordingTimeBoxImage = GetTemplateChild("RecordingTimeBoxImage") as Image;
            Horizontalthumb = GetTemplateChild("HorizontalThumb") as Thumb;
            CustomlineLeftTrack = GetTemplateChild("LeftTrack") as FrameworkElement;
            CustomlineRightTrack = GetTemplateChild("RightTrack") as FrameworkElement;
            CustomProgressRect = GetTemplateChild("progressRect") as Rectangle;
            Horizontalthumb.DragCompleted += Horizontalthumb_DragCompleted;

            // Copies the declared Width, not ActualWidth.
            CustomProgressRect.Width = this.Width;
        }

        private void Slider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// A click that did not end a drag raises SliderLeftMouseDown with the position relative to
        /// the slider, even though it runs on button up. The event args are stored in SliderMbEvent
        /// first, for every release.
        /// </summary>
        private void Slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SliderMbEvent = e;
            if (!Horizontalthumb.IsDragging && !IsMyControlDraging)
            {
                Point p = e.GetSafePosition(this); // 라인의 포인트 뽑기
                Point p1 = e.GetPosition(this); // 라인의 포인트 뽑기

                if (SliderLeftMouseDownEvent != null)
                {
                    Point p2 = e.GetSafePosition(this);
                    PositionEventArgs rgbEvent = new PositionEventArgs(e.GetPosition(this));
                    rgbEvent.MouseButtonEvent = e;
                    SliderLeftMouseDownEvent(this, rgbEvent);
                }
            }
        }
        private void CustomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A new value of 0, which the reset methods set, is ignored without updating the
            // stored old and new values.
            if (0 == e.NewValue) return; // for init

            CustomTimelineOldValue = e.OldValue;
            CustomTimelineNewValue = e.NewValue;

            
            if (Horizontalthumb.IsDragging)
            {
                // 스크롤바 마우스 드래그 시 true
                IsTimeChanged = true;
                IsMyControlDraging = true;
                IsVideoTimeRequest = false;
                DragTimeValueElapsed = 0;
                IsMyControlTimeChanged = true;
                DragDispacherTimer.Stop();
                // Restarting clears the interval, so while the thumb keeps moving faster than
                // every 100 ms no tick arrives. After a 200 ms pause two ticks fire the in-drag
                // event.
                DragDispacherTimer.Start();
                CustomlineDragSeekJustFired = false;

                // 20.03.20 빌드디비 테스트시 현재 유저의 타임존정보 필요.
                DateTime stime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(LineStartTime), _timezone_info));
                DateTime etime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(LineEndTime), _timezone_info));

                Double lineStartTime = new TimeSpan(stime.Hour, stime.Minute, stime.Second).TotalSeconds;
                Double lineEndTime = new TimeSpan(etime.Hour, etime.Minute, etime.Second).TotalSeconds;
                if (Value <= lineStartTime)
                    this.Value = lineStartTime;
                else if (Value >= lineEndTime)
                    this.Value = lineEndTime;
            }
        }

        /// <summary>
        /// Adds 100 ms per tick and raises the in-drag event once 200 ms have gathered and the
        /// value differs from the one last sent. The timer keeps running until the drag completes,
        /// so a held thumb produces no repeat events.
        /// </summary>
        private void DragDispacherTimer_Tick(object sender, EventArgs e)
        {
            DragTimeValueElapsed += DragWaitInterval;

            if (DragTimeValueElapsed >= DragWaitThreshold)
            {
                if (CustomTimelineValueChangedInDragEvent != null && CustomTimelineNewValue != CustomTimelineprevNewValue)
                {
                    CustomTimelineValueChangedInDragEvent(this, new RoutedPropertyChangedEventArgs<double>(CustomTimelineOldValue, CustomTimelineNewValue));
                    CustomlineDragSeekJustFired = true;

                    CustomTimelineprevNewValue = CustomTimelineNewValue;
                }
                DragTimeValueElapsed = 0; // reset
            }
        }


        private void Box_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Ends a drag. If no value change was recorded during it and the thumb moved less than 3
        /// units, nothing is reported. Otherwise it stops the timer, raises
        /// CustomTimelineValueChanged unless the in-drag event already sent this position, and
        /// clears the drag flags. It then snaps to the nearest record edge and sends the resulting
        /// time of day.
        /// </summary>
        private void Horizontalthumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (IsMyControlDraging == false)
            {
                if (Math.Abs(CustomTimelineOldValue - Value) < 3) // 라인 누르고 조금 이동해도 롤백 안됨.
                    return;
            }
            // 드래그를 끝내면 실행
            DragDispacherTimer.Stop();
            DragTimeValueElapsed = 0; // reset

            if (CustomTimelineValueChangedEvent != null)
            {
                if (CustomlineDragSeekJustFired == false)
                    CustomTimelineValueChangedEvent(this, new RoutedPropertyChangedEventArgs<double>(CustomTimelineOldValue, this.Value));
            }
            IsTimeChanged = false;
            IsVideoTimeRequest = true;
            IsMyControlDraging = false;
            IsMyControlTimeChanged = false;
            SetNoDataValueMoveChanged();
            // Whole seconds only; fractions are truncated, and 86400 becomes one day with Hours 0,
            // which CompleteCommand turns into 00:00:00.
            TimeSpan time = new TimeSpan(0, 0, (int)this.Value);
            CompleteCommand(true, 0, 4, time, 1);
        }

        /// <summary>
        /// Combines SelectTime's date with the hours, minutes and seconds of time, dropping any day
        /// part, and raises SetSearchTimeLineControl with a trailing 0. The delegate is invoked
        /// without a null check, so a handler must be attached first.
        /// </summary>
        public void CompleteCommand(bool IsCommand, int index, byte StateType, TimeSpan time, sbyte xSpeed)
        {
            DateTime DATE = SelectTime;

            DateTime TIME = new DateTime(DATE.Year, DATE.Month, DATE.Day, time.Hours, time.Minutes, time.Seconds);

            SetSearchTimeLineControlEvent(IsCommand, index, StateType, TIME, xSpeed, 0);
        }

        private void OnCustomlineMovetoMouse(object sender, MouseButtonEventArgs e)
        {

        }

        #region property changed
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged once per name, in order; nothing happens when there are no
        /// subscribers.
        /// </summary>
        public void OnPropertyChanged(params string[] parameters)
        {
            if (PropertyChanged != null)
            {
                foreach (var v in parameters)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(v));
                }
            }
        }
        #endregion
    }
}
