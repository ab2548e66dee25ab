/*
 * Defines an attached boolean ForceOpen property for a ComboBox. While the value is true, the
 * drop-down opens each time the control raises Loaded. Each value change removes the handler when
 * the old value was true and adds it when the new value is true.
 */
using System.Windows;
using System.Windows.Controls;

namespace SETUP_UI.Common
{
    public class ComboBoxService
    { 
        public static readonly DependencyProperty ForceOpenProperty =
            DependencyProperty.RegisterAttached("ForceOpen", typeof(bool), typeof(ComboBoxService),
            new PropertyMetadata(OnForceOpenChanged));

        public static bool GetForceOpen(DependencyObject d)
        {
            return (bool)d.GetValue(ForceOpenProperty);
        }

        public static void SetForceOpen(DependencyObject d, bool value)
        {
            d.SetValue(ForceOpenProperty, value);
        }

        private static void OnForceOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cb = d as ComboBox;
            if ((bool)e.OldValue) cb.Loaded -= comboBox_Loaded;
            if ((bool)e.NewValue) cb.Loaded += comboBox_Loaded;
        }

        private static void comboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var cb = sender as ComboBox;

            // Falls back to the event's original source when the sender is not a ComboBox.
            if (cb == null)
            {
                cb = e.OriginalSource as ComboBox;
            }

            cb.IsDropDownOpen = true;
        }
    }
}
