/*
 * Wraps a VNP_BASE_UNIT record as a bindable tree node. Name and description are decoded from the
 * record's byte arrays on every read. Children sit in an observable collection that Insert keeps
 * in descending name order. SetData swaps the record and raises change notifications for all three
 * display properties, and equality compares only the record uid.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataMan.Utility;
using DataMan.Structs;
using System.Linq;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public class UI_BASE_UNIT : INotifyPropertyChanged,IEquatable<UI_BASE_UNIT>
    {
        public VNP_BASE_UNIT ObjectData;
        
        private PropertyChangedEventHandler mObjModified = null;
        //////////////////////////////////////////////////////////////////////
        // Property
        public ObservableCollection<UI_BASE_UNIT> Children { get; set; }

        public ImageSource ObjImage
        {
            get
            {
                // The icon is reloaded from the embedded resource on every get, so each read
                // builds a new BitmapImage.
                StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("SETUP_UI;component/Images/icon_menu.png", UriKind.Relative));
                BitmapImage bmp = new BitmapImage();
                bmp.SetSource(streamResourceInfo.Stream);
                return bmp;
            }
        }
        public string ObjName
        {
            get
            {
                return ObjectByteArrayConverter.ByteArrayToString(ObjectData.name);
            }
        }
        public string ObjDescription
        {
            get
            {
                return ObjectByteArrayConverter.ByteArrayToString(ObjectData.description);
            }
        }

        public void Insert(UI_BASE_UNIT obj)
        {
            List<UI_BASE_UNIT> list = Children.ToList();
            list.Add(obj);
            // OrderByDescending is a stable sort, so if Children is already sorted, the new item's
            // index here is its sorted position. For example, existing "C","A" plus new "B" gives
            // index 1; a duplicate name lands after its equals.
            list = list.OrderByDescending(unit => unit.ObjName).ToList();
            int idx = list.IndexOf(obj);

            // Inserting into the existing collection leaves current items in place, so bound views
            // receive a single add notification.
            Children.Insert(idx, obj);
        }

        public UI_BASE_UNIT()
        {
            Children = new ObservableCollection<UI_BASE_UNIT>();
        }

        //////////////////////////////////////////////////////////////////////
        public void SetData(VNP_BASE_UNIT data)
        {
            ObjectData = data;
            // The notification comes after the assignment so that listeners reading the properties
            // see the new record.
            NotifyPropertyChange();
        }

        public void NotifyPropertyChange()
        {
            NotifyPropertyChanged("ObjImage");
            NotifyPropertyChanged("ObjName");
            NotifyPropertyChanged("ObjDescription");
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are stored in the private field that NotifyPropertyChanged invokes.
            add { mObjModified += value; }
            remove { mObjModified -= value; }
        }
        
        public void NotifyPropertyChanged(String propertyName)
        {
            // With no handlers attached, the notification does nothing.
            if (mObjModified != null)
            {
                mObjModified(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //////////////////////////////////////////////////////////////////////
        public bool Equals(UI_BASE_UNIT other)
        {
            // Two units with the same uid are equal even if their names or descriptions differ.
            if (this.ObjectData.uid == other.ObjectData.uid)
                return true;

            return false;
        }
    }
}
