/*
 * Change-notifying record of a tile's sender object, its ID and two integer times, with one static
 * collection shared by every user of the type. Each setter returns early when the value is
 * unchanged, so notifications fire only on real changes. The property is named through the
 * lambda-based RaisePropertyChanged extension.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC.SearchControls
{
    public class OpenTileMediaDisplayTime : ObservableBase
    {
        /// <summary>
        /// Static and created once per application domain, so all instances and callers see the
        /// same collection.
        /// </summary>
        public static ObservableCollection<OpenTileMediaDisplayTime> DisplayTileTimeCollection=new ObservableCollection<OpenTileMediaDisplayTime>();

        public OpenTileMediaDisplayTime()
        {

        }

        private object _Sender;
        public object Sender
        {
            get { return _Sender; }
            set
            {
                // Both sides are object, so this compares references: two separately boxed equal
                // numbers still count as a change.
                if (_Sender == value) return;
                _Sender = value;
                this.RaisePropertyChanged(p => p.Sender);
            }
        }

        private int _TileID;
        public int TileID
        {
            get { return _TileID; }
            set
            {
                if (_TileID == value) return;
                _TileID = value;
                this.RaisePropertyChanged(p => p.TileID);
            }
        }

        private int _TileGMTime;
        public int TileGMTime
        {
            get { return _TileGMTime; }
            set
            {
                if (_TileGMTime == value) return;
                _TileGMTime = value;
                this.RaisePropertyChanged(p => p.TileGMTime);
            }
        }

        private int _LocalTime;
        public int LocalTime
        {
            get { return _LocalTime; }
            set
            {
                if (_LocalTime == value) return;
                _LocalTime = value;
                this.RaisePropertyChanged(p => p.LocalTime);
            }
        }

    }
}
