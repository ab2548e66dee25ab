/*
 * Edits the IP filter settings: an on/off flag and a list of up to 10 allowed addresses held in
 * the cb_AllowedIp combo box. GetIpList loads both from the SettingSystem singleton.
 * CheckIpFilterUsage and IpFilterList turn the current state back into plain values for callers.
 * Changing IsIpUsage drives IsIpListBoxEnable through the dependency-property callbacks. New
 * addresses come from a separate AddIPFilter window through its AddIpValues event, and duplicates
 * are rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;

using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Enums;

using LangLib_SL;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class IPFilter : UserControl
    {
        /// <summary>
        /// Both are process-wide singletons obtained through Instance(), not per-control objects.
        /// </summary>
        private SettingSystem systemSetting = SettingSystem.Instance();
        private Common.Main.MainSystem mainSystem = Common.Main.MainSystem.Instance();

        /// <summary>
        /// Default is false. Changes go through the static OnIsIpUsageChanged, which forwards to
        /// the instance's virtual overload.
        /// </summary>
        public static readonly DependencyProperty IsIpUsageProperty =
            DependencyProperty.Register(
                "IsIpUsage",
                typeof(bool),
                typeof(IPFilter),
                new PropertyMetadata(false, new PropertyChangedCallback(OnIsIpUsageChanged)));

        public static readonly DependencyProperty IsIpListBoxEnableProperty =
            DependencyProperty.Register(
                "IsIpListBoxEnable",
                typeof(bool),
                typeof(IPFilter),
                new PropertyMetadata(false, new PropertyChangedCallback(OnIsIpListBoxEnableChanged)));

        public bool IsIpUsage
        {
            get
            {
                return (bool)GetValue(IsIpUsageProperty);
            }
            set
            {
                SetValue(IsIpUsageProperty, value);
            }
        }

        public bool IsIpListBoxEnable
        {
            get
            {
                return (bool)GetValue(IsIpListBoxEnableProperty);
            }
            set
            {
                SetValue(IsIpListBoxEnableProperty, value);
            }
        }

        public IPFilter()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(IPFilter_Loaded);
            btn_ADD.Click += new RoutedEventHandler(btn_ADD_Click);
            btn_Delete.Click += new RoutedEventHandler(btn_Delete_Click);
          
            // 기본 설정 -> 언어 변경에 따라 표시 텍스트 변경
            this.SetLanguage();
        }

        public void SetLanguage()
        {
            cb_Use.Content = MultilingualOperation.GetTransText("Use");
            tbAllowedIp.Text = MultilingualOperation.GetTransText("Allowed IP");
            btn_ADD.Content = MultilingualOperation.GetTransText("Add");
            btn_Delete.Content = MultilingualOperation.GetTransText("Del");
        }

        public void GetIpList()
        {
            // This local shadows the systemSetting field, which is why the field is reached
            // through this.
            SystemSetting systemSetting = this.systemSetting.GetIpFilterList();
            //0 : off, 1 : on
            if (systemSetting.use_ipfilter == 1)
            {
                IsIpUsage = true;
            }
            else
            {
                IsIpUsage = false;
            }

            // The list is cleared first, so a second load replaces the items instead of adding to
            // them.
            cb_AllowedIp.Items.Clear();
            List<string> item = systemSetting.allowed_ip;
            foreach (string str in item)
            {
                // Empty entries are skipped. SelectedIndex is set to 0 on each accepted item, so
                // the first address ends up selected.
                if (str != "")
                {
                    cb_AllowedIp.Items.Add(str);
                    cb_AllowedIp.SelectedIndex = 0;
                }
            }
        }

        // Ip Items Delete
        private void DeleteIpItems()
        {
            object task = cb_AllowedIp.SelectedItem;
            cb_AllowedIp.Items.Remove(task);
        }

        // Check Ip Filter In Usage or Not
        // 0 : off, 1 : on
        public int CheckIpFilterUsage()
        {
            int result = 0;

            if (IsIpUsage)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }

            return result;
        }


        public List<string> IpFilterList()
        {
            List<string> result = new List<string>();

            // Each item is cast to string. This holds because the items come only from GetIpList
            // and add_AddIpValues, which both add strings.
            foreach (string item in cb_AllowedIp.Items)
            {
                result.Add(item);
            }
            return result;
        }

        protected virtual void OnIsIpUsageChanged(DependencyPropertyChangedEventArgs e)
        {
            // The list-box enable flag simply follows the usage flag, for both true and false.
            bool c = (bool)e.NewValue;
            if (c)
            {
                IsIpListBoxEnable = true;
            }
            else
            {
                IsIpListBoxEnable = false;
            }
        }

        protected virtual void OnIsIpListBoxEnableChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Static callback required by DependencyProperty.Register. It routes the change to the
        /// instance's virtual handler.
        /// </summary>
        private static void OnIsIpUsageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPFilter)d).OnIsIpUsageChanged(e);
        }

        private static void OnIsIpListBoxEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPFilter)d).OnIsIpListBoxEnableChanged(e);
        }

        void IPFilter_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            // With no items, nothing happens. After a removal, the first remaining item is
            // selected, or the selection is cleared when the list is empty.
            if (cb_AllowedIp.Items.Count > 0)
            {
                DeleteIpItems();

                if (cb_AllowedIp.Items.Count > 0)
                {
                    cb_AllowedIp.SelectedIndex = 0;
                }
                else
                {
                    cb_AllowedIp.SelectedIndex = -1;
                }
            }
        }

        private void btn_ADD_Click(object sender, RoutedEventArgs e)
        {
            // At 10 items an error window is shown instead of the add window, which holds the list
            // at 10.
            if (cb_AllowedIp.Items.Count == 10)
            {

                CommonWindow commonWindow = new CommonWindow();
                commonWindow.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"); 
                commonWindow.WindowContents = MultilingualOperation.GetTransText("The number of allowed IPs should not exceed 10."); 
                commonWindow.WindowButtonType = ButtonType.OK; 
                commonWindow.WindowType = WindowType.ERROR;
                commonWindow.Show();
            }
            else
            {
                AddIPFilter AddWindow = new AddIPFilter();
                AddWindow.Show();
                // The entered address comes back through AddIpValues and is handled by
                // add_AddIpValues.
                AddWindow.AddIpValues += new Common.AddIpValuesEventHandler(add_AddIpValues);
            }
        }

        private void add_AddIpValues(object sender, AddIpValuesEventArg e)
        {
            string ipData = string.Empty;
            ipData = e.IPArray;

            // Items are address strings, from GetIpList or added here.
            if (cb_AllowedIp.Items.Contains(ipData) == true)
            {
                string[] wParam = { MultilingualOperation.GetTransText("The same item name already exists.") };
                WindowManager.ShowErrWindow(wParam);
            }
            else
            {
                // 선택된 아이템 추가
                cb_AllowedIp.Items.Add(ipData);
                // The new address becomes the selected item.
                cb_AllowedIp.SelectedItem = ipData;

                // Keeps IsIpListBoxEnable matched to IsIpUsage after adding.
                if (IsIpUsage)
                {
                    IsIpListBoxEnable = true;
                }
                else
                {
                    IsIpListBoxEnable = false;
                }
            }
        }

    }
}
