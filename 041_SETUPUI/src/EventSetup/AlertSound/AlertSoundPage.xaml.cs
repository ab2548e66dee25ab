/*
 * Alert sound settings page that hands its work to two child controls, one for sound settings and
 * one for alert sounds. OpenPage subscribes to MainSystem's UI events, fills the sound file list,
 * shows the first stored event sound if there is one, and opens the alert sound control. ClosePage
 * removes that subscription, so each OpenPage should be paired with a ClosePage to keep the
 * handler from being attached twice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.CommonControl;
using DataMan.Structs;
using System.Collections.Generic;

namespace SETUP_UI.EventSetup.AlertSound
{
    public partial class AlertSoundPage : Page, ISubPage
    {
        private MainSystem main = MainSystem.Instance();

        public AlertSoundPage()
        {
            InitializeComponent();

            SetLanguage();
        }

        /// <summary>
        /// Only EventSoundInfo_OK is handled: its Data is cast to VNP_EVENT_SOUND and passed to the
        /// settings control. Other descriptions are ignored.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.EventSoundInfo_OK:
                    uc_soundSetting.EventSountInfo((VNP_EVENT_SOUND)e.Data);
                    break;
            }
        }

        public void OpenPage()
        {
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
            uc_soundSetting.SoundFileAdd();
            List<VNP_BASE_UNIT> event_sound_list = main.GetAllEventSound();
            // With an empty list no event sound is passed on. The as cast gives null if the first
            // unit is not a VNP_EVENT_SOUND.
            if (event_sound_list.Count > 0)
                uc_soundSetting.EventSountInfo(event_sound_list[0] as VNP_EVENT_SOUND);

            uc_alertSound.OpenPage();
        }

        public void ClosePage()
        {
            // A new delegate instance still removes the earlier one, because delegate equality
            // compares the target and the method.
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        public void SetLanguage()
        {
            uc_soundSetting.SetLanguage();
            uc_alertSound.SetLanguage();
        }

    }
}
