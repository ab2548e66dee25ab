/*
 * Lists the event sound files from the main system in a two-column grid. OpenPage fills the grid
 * first and then sets translated column headers. Each fill builds a new list, numbering rows from
 * 1 in retrieval order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using DataMan.Utility;
using SETUP_UI.Common.Main;
using DataMan.Structs;

namespace SETUP_UI.EventSetup.AlertSound
{
    public partial class AlertSound : UserControl
    {
        public AlertSound()
        {
            InitializeComponent();
        }

        private void DataSource()
        {
            MainSystem main = MainSystem.Instance();

            List<SoundFileData> l = new List<SoundFileData>();

            foreach (VNP_BASE_UNIT temp in main.GetAllEventSoundFiles())
            {
                 // The cast throws InvalidCastException if any returned unit is not an event sound
                 // file.
                 VNP_EVENT_SOUND_FILE file = (VNP_EVENT_SOUND_FILE)temp;
                 // l.Count is 0 before the first Add, so the first row gets "1" and the second
                 // gets "2".
                 l.Add(new SoundFileData
                 {
                     FileIndex = (l.Count + 1).ToString(),
                     FileName = ObjectByteArrayConverter.ByteArrayToString(file.file_name)
                 });
            }

            dg_AlertSoundFile.ItemsSource = l;
        }

        public void SetLanguage() 
        {
            // Headers are set by column position, so the grid needs at least two columns in this
            // order.
            dg_AlertSoundFile.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            dg_AlertSoundFile.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Sound File Name");
        }

        public void OpenPage()
        {
            this.DataSource();
            this.SetLanguage();
        }
    }
}
