/*
 * Implements an image control that switches its look by starting storyboards named in its markup.
 * Pressing the left mouse button starts the pressed storyboard, releasing it starts the default
 * one, and changes to IsEnabled start either the disabled or the default storyboard. Four
 * image-source dependency properties hold the pictures for the default, mouse-over, pressed and
 * disabled states. Each CLR setter stores its value and then raises PropertyChanged for that
 * property through the lock-free event below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC_UI
{
    public partial class ImageUserControl : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with null metadata, so the default value is null and no change callback runs.
        /// The name string must match the CLR wrapper so bindings resolve to this property.
        /// </summary>
        public static readonly DependencyProperty ControlMouseLeftDownImageProperty = DependencyProperty.Register("ControlMouseLeftDownImageSource", typeof(ImageSource), typeof(ImageUserControl), null);
        public ImageSource ControlMouseLeftDownImageSource
        {
            get
            {
                return (ImageSource)GetValue(ControlMouseLeftDownImageProperty);
            }
            set
            {
                SetValue(ControlMouseLeftDownImageProperty, value);
                // The notification follows SetValue, so listeners read the new value. It fires
                // only when the value is set through this wrapper, not when SetValue is called
                // directly or a binding writes the property.
                OnPropertyChanged("ControlMouseLeftDownImageSource");
            }
        }
        public static readonly DependencyProperty ControlDisableImageProperty = DependencyProperty.Register("ControlDisableImageSource", typeof(ImageSource), typeof(ImageUserControl), null);
        public ImageSource ControlDisableImageSource
        {
            get
            {
                return (ImageSource)GetValue(ControlDisableImageProperty);
            }
            set
            {
                SetValue(ControlDisableImageProperty, value);
                OnPropertyChanged("ControlDisableImageSource");
            }
        }
        public static readonly DependencyProperty ControlMouseOverImageProperty = DependencyProperty.Register("ControlMouseOverImageSource", typeof(ImageSource), typeof(ImageUserControl), null);
        public ImageSource ControlMouseOverImageSource
        {
            get
            {
                return (ImageSource)GetValue(ControlMouseOverImageProperty);
            }
            set
            {
                SetValue(ControlMouseOverImageProperty, value);
                OnPropertyChanged("ControlMouseOverImageSource");
            }
        }
        public static readonly DependencyProperty ControlDefaultImageProperty = DependencyProperty.Register("ControlDefaultImageSource", typeof(ImageSource), typeof(ImageUserControl), null);
        public ImageSource ControlDefaultImageSource
        {
            get
            {
                return (ImageSource)GetValue(ControlDefaultImageProperty);
            }
            set
            {
                SetValue(ControlDefaultImageProperty, value);
                OnPropertyChanged("ControlDefaultImageSource");
            }
        }

        /// <summary>
        /// Holds the combined delegate of all PropertyChanged subscribers and is null while there
        /// are none. Add, remove and OnPropertyChanged all read this field.
        /// </summary>
        private PropertyChangedEventHandler propertyChangedHandler;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler afterHandler = propertyChangedHandler;
                PropertyChangedEventHandler beforeHandler;
                do
                {
                    beforeHandler = afterHandler;
                    // Delegate.Combine with a null first argument yields just value, which covers
                    // the first subscriber.
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Combine(beforeHandler, value);
                    // CompareExchange writes only if the field still equals beforeHandler, and it
                    // returns the field's prior value. If another thread changed the field in
                    // between, nothing is written and the loop retries with that returned value.
                    afterHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChangedHandler, newValue, beforeHandler);
                }
                while (afterHandler != beforeHandler);
            }
            remove
            {
                PropertyChangedEventHandler afterHandler = propertyChangedHandler;
                PropertyChangedEventHandler beforeHandler;
                do
                {
                    beforeHandler = afterHandler;
                    // Removing the only subscriber yields null. Removing a handler that was never
                    // added leaves the list unchanged, and the exchange still succeeds.
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Remove(beforeHandler, value);
                    afterHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChangedHandler, newValue, beforeHandler);
                }
                while (afterHandler != beforeHandler);
            }
        }

        /// <summary>
        /// Raises one event per name, in the given order. For example, ("A", "B") raises A and then
        /// B, and an empty call raises nothing.
        /// </summary>
        public void OnPropertyChanged(params string[] parameters)
        {
            if (propertyChangedHandler == null)
                return;
            foreach (string parameter in parameters)
                propertyChangedHandler(this, new PropertyChangedEventArgs(parameter)); 
        }
        public ImageUserControl()
        {
            InitializeComponent();
            // These are subscribed after InitializeComponent so the storyboard fields from markup
            // are set before any handler can start them.
            this.MouseLeftButtonDown +=new MouseButtonEventHandler(ImageUserControl_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ImageUserControl_MouseLeftButtonUp);
            this.MouseEnter += new MouseEventHandler(ImageUserControl_MouseEnter);
            this.MouseLeave += new MouseEventHandler(ImageUserControl_MouseLeave);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ImageUserControl_IsEnabledChanged);
        }

        void ImageUserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue boxes a bool, whose ToString gives "True" or "False". False starts the
            // disabled storyboard and True starts the default one.
            if (e.NewValue.ToString()!="True")
            {
                CotrolDisableBoard.Begin();
            }
            else
            {
                ControlDefaultBoard.Begin();
            }
        }

        void ImageUserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the left button switches back to the default storyboard after the pressed
            // one started on button down.
            ControlDefaultBoard.Begin();
        }

        void ImageUserControl_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        void ImageUserControl_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        void ImageUserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts the pressed look, which the button-up handler replaces with the default
            // storyboard.
            ControlMouseLeftDownBoard.Begin();
        }
    }
}
