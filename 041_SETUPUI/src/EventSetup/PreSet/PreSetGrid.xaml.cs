/*
 * Builds and saves the table of per-alarm camera presets shown in the dg_Preset grid. PresetValues
 * runs on each Loaded. It pairs activated cameras that pass a ptz_cap bit test with alarm objects
 * under the same parent that also have a matching uid among a second object type, then binds one
 * PresetSource row per alarm. ChangeEventPreset reads that same bound collection back, converts
 * each row's Preset text to a short and sends the updated alarm to PresetSystem. Grid selection
 * changes are passed on through the Selected event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Common;
using ClientCommon;
using DataMan;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Communication.Packets;
using SETUP_UI.Common.Main;
using LangLib_SL;

namespace SETUP_UI.EventSetup.PreSet
{
    public partial class PreSetGrid : UserControl
    {
        /// <summary>
        /// Raised with the grid as sender each time the grid's SelectionChanged fires.
        /// </summary>
        public event EventHandler Selected;

        /// <summary>
        /// Process-wide instances: mainSystem supplies cameras and object data, and presetSystem
        /// receives the edited presets.
        /// </summary>
        private PresetSystem presetSystem = PresetSystem.Instance();
        private Common.Common commonSystem = Common.Common.Instance();
        private ECameraSystem eCameraSystem = ECameraSystem.Instance();

        private MainSystem mainSystem = MainSystem.Instance();

        public PreSetGrid()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(PreSetGrid_Loaded);

            this.dg_Preset.SelectionChanged += new SelectionChangedEventHandler(dg_Preset_SelectionChanged);

            // Headers are set once here; calling SetLanguage again refreshes them after a language
            // change.
            SetLanguage();
        }

        public void SetLanguage()
        {
            // Relies on the grid's first three columns being, in order, the number, alarm and
            // preset columns.
            dg_Preset.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            dg_Preset.Columns[1].Header = MultilingualOperation.GetTransText("Alarm");
            dg_Preset.Columns[2].Header = MultilingualOperation.GetTransText("Preset");
        }

        public void PresetValues()
        {
            // Unbinding first means the grid stays empty if the method returns early, either
            // because DataManObj is null or because there are no activated cameras.
            dg_Preset.ItemsSource = null;
            ObservableCollection<PresetSource> presetSource = new ObservableCollection<PresetSource>();
            List<VNP_BASE_UNIT> all_ECamera = new List<VNP_BASE_UNIT>();

            all_ECamera = this.mainSystem.GetAllActivatedCameras();

            List<VNP_BASE_UNIT> alarms = new List<VNP_BASE_UNIT>();

            if (mainSystem.DataManObj == null)
            {
                return;
            }

            alarms = mainSystem.DataManObj.GetAllObjects(2).FindAll(item => item.type == 5);

            List<VNP_BASE_UNIT> pan_Cams = new List<VNP_BASE_UNIT>();

            pan_Cams = mainSystem.DataManObj.GetAllObjects(2).FindAll(item => item.type == 50);

            if (all_ECamera.Count != 0)
            {
                // count numbers rows from 1 and only advances when a row is actually added, so
                // Index stays consecutive even when duplicates are dropped.
                int count = 1;
                presetSource.Clear();
                foreach (VNP_CAMERA camera in all_ECamera)
                {
                    if (camera.is_activated == 1)
                    {
                        if ((camera.ptz_cap & 64) != 0)
                        {
                            foreach (VNP_ALARM_IN in_alarm in alarms)
                            {
                                foreach (VNP_BASE_UNIT pan_cam in pan_Cams)
                                {
                                    // An alarm qualifies for a camera when both share a
                                    // parent_p_uid and some object in pan_Cams has the alarm's
                                    // uid.
                                    if (in_alarm.parent_p_uid == camera.parent_p_uid && pan_cam.uid == in_alarm.uid)
                                    {
                                        PresetSource Source = new PresetSource();
                                        Source.Index = count;
                                        Source.Alarm = ObjectByteArrayConverter.ByteArrayToString(in_alarm.name);
                                        Source.AlarminUid = in_alarm.uid;
                                        Source.CameraName = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                                        Source.CameraUid = camera.uid;
                                        // Presets of zero or below show as blank, and
                                        // ChangeEventPreset saves a blank as -1, so a stored 0
                                        // becomes -1 after a save.
                                        if (in_alarm.preset > 0)
                                        {
                                            Source.Preset = in_alarm.preset.ToString();
                                        }
                                        else
                                        {
                                            Source.Preset = "";
                                        }

                                        // One alarm can match several cameras under the same
                                        // parent; only the first match is kept, so the row shows
                                        // the first qualifying camera's name. Because no uid is
                                        // ever added twice, SingleOrDefault finds at most one row.
                                        var query = presetSource.Where(i => i.AlarminUid == Source.AlarminUid).SingleOrDefault();
                                        if (query == null)
                                        {
                                            presetSource.Add(Source);
                                            count++;
                                        }
                                    }
                                }                               
                            }
                        }
                    }
                }
                dg_Preset.ItemsSource = presetSource;
                // Clears any selection left from a previous load.
                dg_Preset.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Writes every grid row back. For each row it looks up the alarm with the row's AlarminUid
        /// in fresh data from DataManObj, sets its preset from the row text and makes one
        /// PresetSystem.PreSetValue call. Rows whose alarm is no longer present are skipped.
        /// </summary>
        public void ChangeEventPreset()
        {
            if (mainSystem.DataManObj == null)
            {
                return;
            }
            List<VNP_BASE_UNIT> alarms = new List<VNP_BASE_UNIT>();
            alarms = mainSystem.DataManObj.GetAllObjects(2).FindAll(item => item.type == 5);
            // Only works while the grid is bound to the collection PresetValues created; otherwise
            // nothing is saved.
            ObservableCollection<PresetSource> presetSource = dg_Preset.ItemsSource as ObservableCollection<PresetSource>;

            if (presetSource != null)
            {
                foreach (PresetSource PreSource in presetSource)
                {
                    foreach (VNP_ALARM_IN alarm in alarms)
                    {
                        if (PreSource.AlarminUid == alarm.uid)
                        {
                            VNP_ALARM_IN Event_In = new VNP_ALARM_IN();
                            Event_In = alarm;
                            // Non-empty Preset text that is no short number is not saved, and
                            // the alarm keeps its preset.
                            if (PreSource.Preset != "")
                            {
                                short preset;
                                if (!short.TryParse(PreSource.Preset, out preset))
                                    continue;
                                Event_In.preset = preset;//短整形
                            }
                            else
                            {
                                // Blank text clears the preset by storing -1.
                                Event_In.preset = -1;
                            }
                            presetSystem.PreSetValue(Event_In);
                        }
                    }
                }
            }
        }

        void PreSetGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilds rows from current data on every load, so edits not yet passed to
            // ChangeEventPreset are discarded.
            PresetValues();
        }

        void dg_Preset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Selected != null)
            {
                this.Selected(sender, e);
            }
        }
    }
}
