/*
 * Bindable row for a sound file list: FileIndex and FileName are strings, null until set, and each
 * setter notifies bound views through ObservableBase.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SETUP_UI.Common;
using DataMan.Structs;


namespace SETUP_UI.EventSetup.AlertSound
{
    public class SoundFileData : ObservableBase
    {
        private string fileIndex = null;
        public string FileIndex {
            get { return fileIndex; }
            // The change notification is raised on every set, including when the new value equals
            // the old one.
            set { fileIndex = value; this.RaisePropertyChanged(p => p.FileIndex); }
        }

        private string fileName = null;
        public string FileName {
            get { return fileName; }
            set { fileName = value; this.RaisePropertyChanged(p => p.FileName); }
        }
    }
}
