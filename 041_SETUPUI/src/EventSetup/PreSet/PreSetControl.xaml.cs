/*
 * Defines PresetSource, a row that pairs an alarm input and a camera with a preset string. Only
 * Preset raises a change notification. The other members are plain auto-properties, so bound views
 * are not told when they change later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI;
using SETUP_UI.EventSetup;
using ScheduleClassLibrary;
using SETUP_UI.Common;
using CommonClassLibrary;
using SETUP_UI.Common.C2S;

namespace SETUP_UI.EventSetup.PreSet
{
    public class PresetSource : ObservableBase
    {
        #region Methods 8
        public PresetSource()
        {
        }

        #endregion
        #region Properties 6

        public string Alarm { get; set; }

        public uint AlarminUid { get; set; }

        public string CameraName { get; set; }

        public uint CameraUid { get; set; }

        public int Index { get; set; }

        public string Preset
        {
            get
            {
                return preset;
            }
            set
            {
                preset = value;
                this.RaisePropertyChanged(p => p.Preset);
            }
        }

        #endregion

        /// <summary>
        /// Starts as an empty string, so Preset reads "" rather than null until it is assigned.
        /// </summary>
        string preset = "";
    }
}
