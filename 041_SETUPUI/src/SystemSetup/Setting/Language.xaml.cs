/*
 * Shows the available languages in a combo box and reports the user's choice by index and by name.
 * When the control loads, the list is filled from the LanguageCollection singleton. The entry
 * matching MultilingualOperation.Language is then preselected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using LangLib_SL;

using SETUP_UI.Common;
using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;

using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class Language : UserControl
    {
        public string SelectedLanguageString
        {    
            // The name is looked up in LanguageList by the combo index, not read from the item
            // text, so the combo items and LanguageList must stay in the same order.
            get { return languagelist.LanguageList[cb_language.SelectedIndex]; }
        }


        public int SelectLanguageIndex
        {
            get { return cb_language.SelectedIndex; }
        }

        private SettingSystem setting = SettingSystem.Instance();
        private LanguageCollection languagelist = LanguageCollection.Instance();
        public Language()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(Language_Loaded);
        }

        private void SetLanguageItemList()
        {
            // The collection is refreshed before its names are copied into the combo.
            languagelist.ChangedLanguage();
            ObservableCollection<string> item = languagelist.LanguageCollections();
            foreach (string i in item)
            {
                cb_language.Items.Add(i);
            }
        }

        void Language_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SetLanguageItemList();

            // If the current language is not in LanguageList, IndexOf returns -1 and nothing is
            // selected.
            cb_language.SelectedIndex = languagelist.LanguageList.IndexOf(MultilingualOperation.Language);
        }
    }
}
