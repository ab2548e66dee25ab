/*
 * Implements a horizontal slider drawn as a thumb image over a clip rectangle, whose width shows
 * the filled part. Positions are reported as fractions through valueChage. Dragging the thumb and
 * clicking the track both raise the event, while the Value setter only moves the graphics. Drag
 * state is carried in isMouseCaptured and mouseHorizontalPosition between the thumb's down, move
 * and up handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC_UI
{
    public partial class ImageSlider : UserControl
    {
        public event valueChanged valueChage;
        bool isMouseCaptured = false;
        private bool _IsEnabled = false;
        /// <summary>
        /// Toggles only hit testing, so while it is false neither drags nor track clicks reach the
        /// handlers.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                _IsEnabled = value;
                if (_IsEnabled)
                {
                    this.IsHitTestVisible = true;

                }
                else
                {
                    this.IsHitTestVisible = false;
                }
            }
        }
        double mouseHorizontalPosition;
        private double _Value;
        /// <summary>
        /// The setter scales the fraction by Width minus half the thumb. Example: Width 154, thumb
        /// 20 and value 0.5 give X = 72, a fill 72 wide and a thumb left edge of 62. The getter
        /// ignores _Value and divides the current fill width by 154.
        /// </summary>
        public double Value
        {
            get
            {
                return this.RECGEO_CLIP.Rect.Width / 154;
            }
            set
            {
                this._Value = value;
                double X = (this.Width - this.IMG_THUMB.Width / 2) * _Value;
                this.RECGEO_CLIP.Rect = new Rect(0, 0, X, 154);
                this.IMG_THUMB.SetValue(Canvas.LeftProperty, X - this.IMG_THUMB.Width / 2);
            }
        }
        public ImageSlider()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(ImageSlider_MouseLeftButtonDown);
            this.IMG_THUMB.MouseLeftButtonDown += new MouseButtonEventHandler(IMG_THUMB_MouseLeftButtonDown);
            this.IMG_THUMB.MouseMove += new MouseEventHandler(IMG_THUMB_MouseMove);
            this.IMG_THUMB.MouseLeftButtonUp += new MouseButtonEventHandler(IMG_THUMB_MouseLeftButtonUp);
        }

        private void IMG_THUMB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image el = sender as Image;
            //current position of the mouse horizontal
            mouseHorizontalPosition = e.GetPosition(null).X;
            isMouseCaptured = true;
            el.CaptureMouse();
            // Marking the press as handled keeps it from bubbling to
            // ImageSlider_MouseLeftButtonDown, so grabbing the thumb does not make it jump.
            e.Handled = true;
        }

        private void IMG_THUMB_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseCaptured)
            {
                double hdif, left, val;
                // Positions are in root coordinates and the reference point is reset after each
                // move, so each event applies only the movement made since the previous one.
                hdif = e.GetPosition(null).X - mouseHorizontalPosition;
                left = hdif + (double)this.IMG_THUMB.GetValue(Canvas.LeftProperty);
                // A move that would leave 0..154 minus half the thumb is held at the nearer end,
                // and the reference point still advances.
                if (left < 0) left = 0;
                if (left > 154 - (IMG_THUMB.Width / 2)) left = 154 - (IMG_THUMB.Width / 2);
                if (left >= 0 && left <= 154 - (IMG_THUMB.Width / 2))
                {
                    this.IMG_THUMB.SetValue(Canvas.LeftProperty, left);
                    RECGEO_CLIP.Rect = new Rect(0, 0, left + IMG_THUMB.Width / 2, 154);
                    if (valueChage != null)
                    {
                        // Example with Width 154 and thumb 20: left 72 gives 72 / 144 = 0.5, and
                        // the clamp at 144 gives 1.
                        val = left / (this.Width - IMG_THUMB.Width / 2);
                        valueChage(this, val);
                    }
                }
                mouseHorizontalPosition = e.GetPosition(null).X;
            }
        }

        private void IMG_THUMB_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image el = sender as Image;
            isMouseCaptured = false;
            el.ReleaseMouseCapture();

            // -1 is only a placeholder; the next thumb press overwrites it before any move handler
            // reads it.
            mouseHorizontalPosition = -1;
        }


        private void ImageSlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double X = e.GetPosition(this).X;
            // Clicks are clamped only at the right end, and unlike in the Value setter the thumb's
            // left edge is placed at the click point itself. Example: Width 154 and thumb 20 turn
            // a click at 150 into 144, which reports 144 / 144 = 1.
            if (X > this.Width - (IMG_THUMB.Width / 2)) X = this.Width - (IMG_THUMB.Width / 2);
            this.RECGEO_CLIP.Rect = new Rect(0, 0, X, 154);
            this.IMG_THUMB.SetValue(Canvas.LeftProperty, X);
            if (valueChage != null)
            {
                double val = X / (this.Width - IMG_THUMB.Width / 2);
                valueChage(this, val);
            }
        }
    }
}
