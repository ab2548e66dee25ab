/*
 * Declares a user control whose settings are an image source, a text and a list of strings, each
 * held in a registered dependency property so markup can set or bind it. Every property follows
 * the same pattern: a public wrapper reads and writes the property, a static change callback casts
 * the sender back to this control, and an overridable instance method receives the change
 * arguments. The instance methods do nothing here, so setting a value only stores it for the
 * control's markup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using DataMan_SL;

namespace SETUP_UI.Common.CommonControl
{
    public partial class ItemAllChangeControl : UserControl
    {
        #region Internal control, constructor

        public static readonly DependencyProperty ChackImageDefaultSourceProperty = DependencyProperty.Register("ChackImageDefaultSource", typeof(ImageSource), typeof(ItemAllChangeControl), new PropertyMetadata(new PropertyChangedCallback(OnChackImageDefaultSourceChanged)));
        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty CheckControlContentsProperty = DependencyProperty.Register("CheckControlContents", typeof(String), typeof(ItemAllChangeControl), new PropertyMetadata("", new PropertyChangedCallback(OnCheckControlContentsChanged)));
        /// <summary>
        /// No default value is given, so the list is null until set, and a change is raised only
        /// when a different list object is assigned, not when items are added to the same list.
        /// </summary>
        public static readonly DependencyProperty CheckItemControlListProperty = DependencyProperty.Register("CheckItemControlList", typeof(List<String>), typeof(ItemAllChangeControl), new PropertyMetadata(new PropertyChangedCallback(OnCheckItemControlListChanged)));

        public ItemAllChangeControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
        
        public ImageSource ChackImageDefaultSource
        {
            get { return (ImageSource)GetValue(ChackImageDefaultSourceProperty); }
            set { SetValue(ChackImageDefaultSourceProperty, value); }
        }

        #region property changed for ChackImageDefaultSource
        /// <summary>
        /// Runs on each change of ChackImageDefaultSource and forwards to the instance hook; the
        /// cast holds because the property is registered with this type as owner.
        /// </summary>
        private static void OnChackImageDefaultSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemAllChangeControl)d).OnChackImageDefaultSourceChanged(e);
        }
        protected virtual void OnChackImageDefaultSourceChanged(DependencyPropertyChangedEventArgs e)
        {

        }
        #endregion

        public String CheckControlContents
        {
            get { return (String)GetValue(CheckControlContentsProperty); }
            set { SetValue(CheckControlContentsProperty, value); }
        }

        #region property changed for CheckControlContents
        private static void OnCheckControlContentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemAllChangeControl)d).OnCheckControlContentsChanged(e);
        }
        protected virtual void OnCheckControlContentsChanged(DependencyPropertyChangedEventArgs e)
        {

        }
        #endregion

        public List<String> CheckItemControlList
        {
            get { return (List<String>)GetValue(CheckItemControlListProperty); }
            set { SetValue(CheckItemControlListProperty, value); }
        }

        #region property changed for CheckItemControlList
        private static void OnCheckItemControlListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemAllChangeControl)d).OnCheckItemControlListChanged(e);
        }
        protected virtual void OnCheckItemControlListChanged(DependencyPropertyChangedEventArgs e)
        {

        }
        #endregion

        #endregion


    }
}
