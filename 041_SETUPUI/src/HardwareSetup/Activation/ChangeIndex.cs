/*
 * Moves an item in an ObservableCollection by removing it and reinserting it, so bound views see a
 * remove followed by an insert.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using DataMan;

namespace SETUP_UI.HardwareSetup.Activation
{
    public class ChangeIndex<T>
    {
        private T _temp;
        public ObservableCollection<T> Items = new ObservableCollection<T>();

        public ChangeIndex()
        {

        }

        public ChangeIndex(ObservableCollection<T> items)
        {
            Items = items;
        }

        public void Up(int selectedIndex)
        {
            _temp = Items[selectedIndex];
            // Up needs selectedIndex of at least 1. For example, [A,B,C] with Up(2) removes C and
            // inserts it at 1, giving [A,C,B].
            InsertItem((selectedIndex - 1), _temp);
        }

        public void Down(int selectedIndex)
        {
            _temp = Items[selectedIndex];
            // Down needs selectedIndex below Count-1, because the insert index is applied to the
            // shortened list. For example, [A,B,C] with Down(0) gives [B,A,C].
            InsertItem((selectedIndex + 1),_temp);
        }

        public void InsertItem(int insertIndex, T item)
        {
            // Remove drops the first equal element, which is the one at selectedIndex only when
            // the values are distinct.
            Items.Remove(item);
            Items.Insert(insertIndex, item);
        }
    }
}
