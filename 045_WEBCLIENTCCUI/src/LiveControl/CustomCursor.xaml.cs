/*
 * Cursor overlay that starts collapsed. Show makes it visible, Hidden collapses it, and MoveTo
 * places it through the Canvas attached properties, which only take effect when its parent is a
 * Canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC_UI.LiveControl
{
    public partial class CustomCursor : UserControl
    {
        public CustomCursor()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }

        public void Show()
        {
            this.Visibility = Visibility.Visible;
        }

        public void Hidden()
        {
            // The change is queued through the dispatcher so that calls from non-UI threads work,
            // and any error it raises is swallowed.
            this.Dispatcher.BeginInvoke(delegate()
            {
                try
                {
                    this.Visibility = Visibility.Collapsed;
                }
                catch (Exception)
                {
                }
            });
        }

        public void MoveTo(Point pt)
        {
            this.SetValue(Canvas.LeftProperty, pt.X);
            this.SetValue(Canvas.TopProperty, pt.Y);
        }
    }
}
