/*
 * Drives the alarm preset screen, which pairs a preset grid with a setting panel. Opening or
 * refreshing prepares preset data in the main system and reloads the grid. Choosing a row fills
 * the panel with that camera's name, alarm, current preset and available preset numbers. A preset
 * picked in the panel is written back to the selected row, and Apply asks the grid to send its
 * event presets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LangLib_SL;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.CommonStructures;
using SETUP_UI.Common.Language;

using DataMan.Structs;
using DataMan.Enumerations;

namespace SETUP_UI.EventSetup.PreSet
{
    /// <summary> 
    /// 알람프리셋전체.
    /// </summary>
    public partial class PreSetPage : Page, ISubPage
    {
        Common.Common commonSystem = Common.Common.Instance();
        MainSystem mainSystem = MainSystem.Instance();

        public PreSetPage()
        {
            InitializeComponent();
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            btn_Refresh.Click += new RoutedEventHandler(btn_Refresh_Click);
            uc_Preset.Selected += new EventHandler(uc_Preset_Selected);
            uc_PresetSetting.PresetChanged += new PresetSetting.PresetChangedHandler(uc_PresetSetting_PresetChanged);

            SetLanguage();
        }

        void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            // ReadyToPreset runs before PresetValues so the grid reloads from freshly prepared
            // data. The selection and panel are then cleared so no stale row stays shown.
            mainSystem.ReadyToPreset();
            uc_Preset.PresetValues();
            uc_Preset.dg_Preset.SelectedIndex = -1;
            uc_PresetSetting.SetPage("", "", "", null);
        }

        void uc_PresetSetting_PresetChanged(int preset)
        {
            PresetSource ps = uc_Preset.dg_Preset.SelectedItem as PresetSource;
            if (null != ps)
            {
                // A positive number is stored as text, while zero or a negative value clears the
                // row's preset. For example, 3 gives "3" and 0 gives an empty string.
                if (preset > 0)
                    ps.Preset = preset.ToString();
                else
                    ps.Preset = "";
            }
        }

        void uc_Preset_Selected(object sender, EventArgs e)
        {
            // The sender is expected to be the preset DataGrid. When nothing is selected, the else
            // branch blanks the panel.
            PresetSource ps = (sender as System.Windows.Controls.DataGrid).SelectedItem
                                      as PresetSource;

            if (null != ps)
            {
                List<int> preset = mainSystem.GetPreset(ps.CameraUid);
                uc_PresetSetting.SetPage(ps.CameraName, ps.Alarm, ps.Preset,  preset);
            }
            else
            {
                uc_PresetSetting.SetPage("", "", "", null);
            }
        }

        void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            uc_Preset.ChangeEventPreset();
        }

        #region ISubPage

        /// <summary>
        /// Prepares and loads presets like Refresh, but leaves the current selection and panel as
        /// they are.
        /// </summary>
        public void OpenPage()
        {
            mainSystem.ReadyToPreset();
            uc_Preset.PresetValues();
        }

        public void ClosePage()
        {
        }

        public void SetLanguage()
        {
            this.btn_Apply.Content = MultilingualOperation.GetTransText("Apply");
            this.btn_Refresh.Content = MultilingualOperation.GetTransText("Refresh");
            uc_Preset.SetLanguage();
            uc_PresetSetting.SetLanguage();
        }
        #endregion
    }
}
