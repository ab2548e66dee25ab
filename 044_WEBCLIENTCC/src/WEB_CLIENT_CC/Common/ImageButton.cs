// ImageButton.cs

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WEB_CLIENT_CC.Common
{
    /// <summary>
    /// Button whose visual states each take their own image and Stretch value; the look comes from
    /// the default style that DefaultStyleKey points to. OnApplyTemplate fills any missing state
    /// image with the default image.
    /// </summary>
    public class ImageButton : Button
    {
        #region ButtonDefaultImageSource

        /// <summary>
        /// Image for the normal state. With null metadata its default is null, which turns off the
        /// fallback in OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty ButtonDefaultImageProperty = DependencyProperty.Register("ButtonDefaultImageSource", typeof(ImageSource), typeof(ImageButton), null);

        /// <summary>
        /// XAML and bindings set the dependency property directly and skip this wrapper, so logic
        /// added to the setter would not always run.
        /// </summary>
        public ImageSource ButtonDefaultImageSource
        {
            get { return (ImageSource)GetValue(ButtonDefaultImageProperty); }
            set { SetValue(ButtonDefaultImageProperty, value); }
        }
        #endregion

        #region ButtonMouseOverImageSource

        /// <summary>
        /// Image for the mouse-over state. When still null at template time, it takes
        /// ButtonDefaultImageSource.
        /// </summary>
        public static readonly DependencyProperty ButtonMouseOverImageProperty = DependencyProperty.Register("ButtonMouseOverImageSource", typeof(ImageSource), typeof(ImageButton), null);

        public ImageSource ButtonMouseOverImageSource
        {
            get { return (ImageSource)GetValue(ButtonMouseOverImageProperty); }
            set { SetValue(ButtonMouseOverImageProperty, value); }
        }
        #endregion

        #region ButtonPressedImageSource

        /// <summary>
        /// Image for the pressed state. When still null at template time, it takes
        /// ButtonDefaultImageSource.
        /// </summary>
        public static readonly DependencyProperty ButtonPressedImageProperty = DependencyProperty.Register("ButtonPressedImageSource", typeof(ImageSource), typeof(ImageButton), null);

        public ImageSource ButtonPressedImageSource
        {
            get { return (ImageSource)GetValue(ButtonPressedImageProperty); }
            set { SetValue(ButtonPressedImageProperty, value); }
        }
        #endregion

        #region ButtonDisabledImageSource

        /// <summary>
        /// Image for the disabled state. When still null at template time, it takes
        /// ButtonDefaultImageSource.
        /// </summary>
        public static readonly DependencyProperty ButtonDisabledImageProperty = DependencyProperty.Register("ButtonDisabledImageSource", typeof(ImageSource), typeof(ImageButton), null);

        public ImageSource ButtonDisabledImageSource
        {
            get { return (ImageSource)GetValue(ButtonDisabledImageProperty); }
            set { SetValue(ButtonDisabledImageProperty, value); }
        }
        #endregion

        #region ButtonFocusedImageSourcep

        /// <summary>
        /// Image for the focused state, registered as ButtonFocusedImageSource. When still null at
        /// template time, it takes ButtonDefaultImageSource.
        /// </summary>
        public static readonly DependencyProperty ButtonFocusedImageProperty = DependencyProperty.Register("ButtonFocusedImageSource", typeof(ImageSource), typeof(ImageButton), null);

        public ImageSource ButtonFocusedImageSource
        {
            get { return (ImageSource)GetValue(ButtonFocusedImageProperty); }
            set { SetValue(ButtonFocusedImageProperty, value); }
        }
        #endregion

        #region ButtonMouseOverImageStretch

        /// <summary>
        /// The registered name matches the CLR property name.
        /// </summary>
        public static readonly DependencyProperty ButtonMouseOverImageStretchProperty = DependencyProperty.Register("ButtonMouseOverImageStretch", typeof(System.Windows.Media.Stretch), typeof(ImageButton), null);

        /// <summary>
        /// With null metadata, this and the other Stretch properties start at the enum's zero
        /// value, Stretch.None, until they are set.
        /// </summary>
        public Stretch ButtonMouseOverImageStretch
        {
            get { return (Stretch)GetValue(ButtonMouseOverImageStretchProperty); }
            set { SetValue(ButtonMouseOverImageStretchProperty, value); }
        }
        #endregion

        #region ButtonPressedImageStretch

        public static readonly DependencyProperty ButtonPressedImageStretchProperty = DependencyProperty.Register("ButtonPressedImageStretch", typeof(System.Windows.Media.Stretch), typeof(ImageButton), null);

        public Stretch ButtonPressedImageStretch
        {
            get { return (Stretch)GetValue(ButtonPressedImageStretchProperty); }
            set { SetValue(ButtonPressedImageStretchProperty, value); }
        }
        #endregion

        #region ButtonDisabledImageStretch

        public static readonly DependencyProperty ButtonDisabledImageStretchProperty = DependencyProperty.Register("ButtonDisabledImageStretch", typeof(System.Windows.Media.Stretch), typeof(ImageButton), null);

        public Stretch ButtonDisabledImageStretch
        {
            get { return (Stretch)GetValue(ButtonDisabledImageStretchProperty); }
            set { SetValue(ButtonDisabledImageStretchProperty, value); }
        }
        #endregion

        #region ButtonFocusedImageStretch

        public static readonly DependencyProperty ButtonFocusedImageStretchProperty = DependencyProperty.Register("ButtonFocusedImageStretch", typeof(System.Windows.Media.Stretch), typeof(ImageButton), null);

        public Stretch ButtonFocusedImageStretch
        {
            get { return (Stretch)GetValue(ButtonFocusedImageStretchProperty); }
            set { SetValue(ButtonFocusedImageStretchProperty, value); }
        }
        #endregion

        #region ButtonDefaultImageStretch

        public static readonly DependencyProperty ButtonDefaultImageStretchProperty = DependencyProperty.Register("ButtonDefaultImageStretch", typeof(System.Windows.Media.Stretch), typeof(ImageButton), null);

        public Stretch ButtonDefaultImageStretch
        {
            get { return (Stretch)GetValue(ButtonDefaultImageStretchProperty); }
            set { SetValue(ButtonDefaultImageStretchProperty, value); }
        }
        #endregion

        #region ButtonToolTipText

        /// <summary>
        /// Unlike the image properties it defaults to an empty string, so reading it before any
        /// text is set returns "" rather than null.
        /// </summary>
        public static readonly DependencyProperty ButtonToolTipTextProperty = DependencyProperty.Register("ButtonToolTipText", typeof(string), typeof(ImageButton), new PropertyMetadata(""));

        public string ButtonToolTipText
        {
            get { return (string)GetValue(ButtonToolTipTextProperty); }
            set { SetValue(ButtonToolTipTextProperty, value); }
        }
        #endregion


        public ImageButton()
            : base()
        {
            // Points the control at a default style keyed to ImageButton; without it, it would use
            // Button's template and ignore every image property.
            this.DefaultStyleKey = typeof(ImageButton);
        }

        /// <summary>
        /// The image fallback is only filled in when a template is applied. A default image set
        /// later reaches the other states only if the template is applied again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // With no default image, the state images stay as they are, null ones included.
            if (this.ButtonDefaultImageSource != null)
            {
                ImageSource Def = this.ButtonDefaultImageSource;

                // The ?? keeps a state image that was set on purpose and fills only null ones.
                // Because the copy becomes a local value, later changes to the default image do
                // not flow into states that were filled here.
                this.ButtonMouseOverImageSource = this.ButtonMouseOverImageSource ?? Def;

                this.ButtonPressedImageSource = this.ButtonPressedImageSource ?? Def;

                this.ButtonDisabledImageSource = this.ButtonDisabledImageSource ?? Def;

                this.ButtonFocusedImageSource = this.ButtonFocusedImageSource ?? Def;
            }
        }




    }
}       // End WEB_CLIENT_CC.Common
