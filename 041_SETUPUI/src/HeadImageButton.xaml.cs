/*
 * A WPF user control with one bindable image property that defaults to null. Any change, whether
 * from the wrapper, a binding or a style, runs a static callback that forwards to a virtual
 * instance hook so subclasses can react.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SETUP_UI
{
    public partial class HeadImageButton : UserControl
    {
        public HeadImageButton()
        {
            InitializeComponent();
        }

        public ImageSource HeaderDefaultImageSource
        {
            get { return (ImageSource)GetValue(HeaderDefaultImageSourceProperty); }
            set { SetValue(HeaderDefaultImageSourceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HeaderDefaultImageSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderDefaultImageSourceProperty =
            DependencyProperty.Register("HeaderDefaultImageSource", typeof(ImageSource), typeof(HeadImageButton), new PropertyMetadata(null, new PropertyChangedCallback(OnHeaderDefaultImageSourceChanged)));

        /// <summary>
        /// WPF requires a static callback, and the cast holds because the property is registered
        /// with this control as its owner.
        /// </summary>
        private static void OnHeaderDefaultImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HeadImageButton)d).OnHeaderDefaultImageSourceChanged(e);
        }

        /// <summary>
        /// This is empty, so a change does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void OnHeaderDefaultImageSourceChanged(DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
