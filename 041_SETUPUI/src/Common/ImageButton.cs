/*
 * Defines a Button subclass that holds one image per visual state (default, mouse over, pressed,
 * disabled, focused), a Stretch mode for each, and tooltip text, all as dependency properties that
 * a style or template can bind to. The constructor points the control at a default style keyed on
 * its own type. When that template is applied, the default image is copied into every state image
 * that is still null. Only the image sources get this fallback; the Stretch values and the tooltip
 * text keep whatever was set or their registered defaults.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;


namespace SETUP_UI.Common
{
    public class ImageButton : Button
    {

        public ImageSource ButtonDefaultImageSource
        {
            get { return (ImageSource)GetValue(ButtonDefaultImageProperty); }
            set { SetValue(ButtonDefaultImageProperty, value); }
        }

        /// <summary>
        /// Registered with null metadata, so the default value is null and no change callback runs;
        /// the same holds for the other image source properties below.
        /// </summary>
        public static readonly DependencyProperty ButtonDefaultImageProperty =
            DependencyProperty.Register("ButtonDefaultImageSource", typeof(ImageSource),
            typeof(ImageButton), null);



        public ImageSource ButtonMouseOverImageSource
        {
            get { return (ImageSource)GetValue(ButtonMouseOverImageProperty); }
            set { SetValue(ButtonMouseOverImageProperty, value); }
        }

        public static readonly DependencyProperty ButtonMouseOverImageProperty =
            DependencyProperty.Register("ButtonMouseOverImageSource", typeof(ImageSource),
            typeof(ImageButton), null);




        public ImageSource ButtonPressedImageSource
        {
            get { return (ImageSource)GetValue(ButtonPressedImageProperty); }
            set { SetValue(ButtonPressedImageProperty, value); }
        }

        public static readonly DependencyProperty ButtonPressedImageProperty =
            DependencyProperty.Register("ButtonPressedImageSource", typeof(ImageSource),
            typeof(ImageButton), null);



        public ImageSource ButtonDisabledImageSource
        {
            get { return (ImageSource)GetValue(ButtonDisabledImageProperty); }
            set { SetValue(ButtonDisabledImageProperty, value); }
        }

        public static readonly DependencyProperty ButtonDisabledImageProperty =
            DependencyProperty.Register("ButtonDisabledImageSource", typeof(ImageSource),
            typeof(ImageButton), null);



        public ImageSource ButtonFocusedImageSource
        {
            get { return (ImageSource)GetValue(ButtonFocusedImageProperty); }
            set { SetValue(ButtonFocusedImageProperty, value); }
        }

        public static readonly DependencyProperty ButtonFocusedImageProperty =
            DependencyProperty.Register("ButtonFocusedImageSource", typeof(ImageSource),
            typeof(ImageButton), null);


        /// <summary>
        /// Each Stretch property is registered without metadata, so an unset one reads as the enum
        /// default, Stretch.None (0), and not as the default image's Stretch; OnApplyTemplate
        /// copies no Stretch values between states.
        /// </summary>
        public Stretch ButtonMouseOverImageStretch
        {
            get { return (Stretch)GetValue(ButtonMouseOverImageStretchProperty); }
            set { SetValue(ButtonMouseOverImageStretchProperty, value); }
        }
        public static readonly DependencyProperty ButtonMouseOverImageStretchProperty =
            DependencyProperty.Register(" ButtonMouseOverImageStretch", typeof(Stretch),
            typeof(ImageButton), null);

        public Stretch ButtonPressedImageStretch
        {
            get { return (Stretch)GetValue(ButtonPressedImageStretchProperty); }
            set { SetValue(ButtonPressedImageStretchProperty, value); }
        }

        public static readonly DependencyProperty ButtonPressedImageStretchProperty =
            DependencyProperty.Register("ButtonPressedImageStretch", typeof(Stretch),
            typeof(ImageButton), null);



        public Stretch ButtonDisabledImageStretch
        {
            get { return (Stretch)GetValue(ButtonDisabledImageStretchProperty); }
            set { SetValue(ButtonDisabledImageStretchProperty, value); }
        }

        public static readonly DependencyProperty ButtonDisabledImageStretchProperty =
            DependencyProperty.Register("ButtonDisabledImageStretch", typeof(Stretch),
            typeof(ImageButton), null);



        public Stretch ButtonFocusedImageStretch
        {
            get { return (Stretch)GetValue(ButtonFocusedImageStretchProperty); }
            set { SetValue(ButtonFocusedImageStretchProperty, value); }
        }

        public static readonly DependencyProperty ButtonFocusedImageStretchProperty =
            DependencyProperty.Register("ButtonFocusedImageStretch", typeof(Stretch),
            typeof(ImageButton), null);
        public Stretch ButtonDefaultImageStretch
        {
            get { return (Stretch)GetValue(ButtonDefaultImageStretchProperty); }
            set { SetValue(ButtonDefaultImageStretchProperty, value); }
        }

        public static readonly DependencyProperty ButtonDefaultImageStretchProperty =
            DependencyProperty.Register("ButtonDefaultImageStretch", typeof(Stretch),
            typeof(ImageButton), null);
        /// <summary>
        /// Plain string property; nothing in this class reads it, so any use of it depends on the
        /// style or template.
        /// </summary>
        public string ButtonToolTipText
        {
            get { return (string)GetValue(ButtonToolTipTextProperty); }
            set { SetValue(ButtonToolTipTextProperty, value); }
        }

        public static readonly DependencyProperty ButtonToolTipTextProperty =
            DependencyProperty.Register("ButtonToolTipText", typeof(string),
            typeof(ImageButton), null);


        /// <summary>
        /// Apply the Template to the Button
        /// </summary>
        public ImageButton()
        {
            // Makes WPF look up the style keyed on ImageButton rather than on Button; without it
            // the control keeps Button's default style.
            DefaultStyleKey = typeof(ImageButton);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The fallback runs only when a default image exists; with no default image, unset
            // state images stay null.
            if (ButtonDefaultImageSource != null)
            {
                ImageSource defIS = ButtonDefaultImageSource;
                // Each state image is filled only if it is null, so an image set explicitly is
                // kept. Once filled, a state image is no longer null, so a default image changed
                // later does not reach it. A default image assigned after the template is applied
                // is not copied until the template is applied again.
                if (ButtonMouseOverImageSource == null) ButtonMouseOverImageSource = defIS;
                if (ButtonPressedImageSource == null) ButtonPressedImageSource = defIS;
                if (ButtonDisabledImageSource == null) ButtonDisabledImageSource = defIS;
                if (ButtonFocusedImageSource == null) ButtonFocusedImageSource = defIS;
            }
        }
    }
}
