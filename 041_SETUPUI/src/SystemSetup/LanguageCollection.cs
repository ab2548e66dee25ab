/*
 * Holds one shared list of 24 language names translated into the current UI language, exposed as
 * an ObservableCollection for binding. The order comes from languageList: SetLanguage translates
 * entries 0 to 23 into Language1 to Language24, and ChangedLanguage copies those properties, in
 * that order, into the collection. The single instance is created on first use, and its
 * constructor performs the first translation. Later calls to ChangedLanguage refill the same
 * collection object in place, so existing bindings see the new names.
 */
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LangLib_SL;

namespace SETUP_UI.SystemSetup
{
    public class LanguageCollection
    {
        /// <summary>
        /// The instance lives in a static readonly field of a nested type. The CLR runs type
        /// initialization once, so every Instance call returns the same object, and the private
        /// constructor keeps any other instance from being made.
        /// </summary>
        private class Nested
        {
            internal static readonly LanguageCollection instance = new LanguageCollection();
        }

        public static LanguageCollection Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// This collection is cleared and refilled, never replaced, so the reference handed out by
        /// LanguageCollections stays valid across language changes.
        /// </summary>
        private ObservableCollection<string> Languages = new ObservableCollection<string>();

        /// <summary>
        /// Untranslated keys in display order, where index i feeds Language(i+1). SetLanguage reads
        /// indexes 0 to 23 directly, so the list needs at least 24 entries, and any entry past the
        /// 24th is never shown.
        /// </summary>
        private List<string> languageList = new List<string> 
        {
            "Chinese", "English", "French", "German", "Italian", "Japanese",
            "Korean", "Russian", "Spanish", "Turkish", "Polish", "Czech", "Serbian",
            "Romanian", "Portuguese", "Dutch", "Croatian", "Hungarian", "Greek",
            "TraditionalChinese", "Sweden", "Denmark", "Norway", "Finland"
        };
        
        /// <summary>
        /// Holds one translated name per list entry. Only SetLanguage sets these inside the class,
        /// and ChangedLanguage reads them back to fill the collection.
        /// </summary>
        private string language1;
        private string language2;
        private string language3;
        private string language4;
        private string language5;
        private string language6;
        private string language7;
        private string language8;
        private string language9;
        private string language10;
        private string language11;
        private string language12;
        private string language13;
        private string language14;
        private string language15;
        private string language16;
        private string language17;
        private string language18;
        private string language19;
        private string language20;
        private string language21;
        private string language22;
        private string language23;
        private string language24;

        /// <summary>
        /// Field initializers run before this body, so languageList and Languages already exist
        /// when ChangedLanguage reads and fills them.
        /// </summary>
        private LanguageCollection()
        {
            ChangedLanguage();
        }

        /// <summary>
        /// Plain field wrappers with no change notification. Assigning one does not alter the
        /// collection until ChangedLanguage runs, and that call overwrites the value with a fresh
        /// translation.
        /// </summary>
        public string Language1
        {
            get { return language1; }
            set { language1 = value; }
        }

        public string Language2
        {
            get { return language2; }
            set { language2 = value; }
        }

        public string Language3
        {
            get { return language3; }
            set { language3 = value; }
        }

        public string Language4
        {
            get { return language4; }
            set { language4 = value; }
        }

        public string Language5
        {
            get { return language5; }
            set { language5 = value; }
        }

        public string Language6
        {
            get { return language6; }
            set { language6 = value; }
        }

        public string Language7
        {
            get { return language7; }
            set { language7 = value; }
        }

        public string Language8
        {
            get { return language8; }
            set { language8 = value; }
        }

        public string Language9
        {
            get { return language9; }
            set { language9 = value; }
        }

        public string Language10
        {
            get { return language10; }
            set { language10 = value; }
        }

        public string Language11
        {
            get { return language11; }
            set { language11 = value; }
        }

        public string Language12
        {
            get { return language12; }
            set { language12 = value; }
        }

        public string Language13
        {
            get { return language13; }
            set { language13 = value; }
        }

        public string Language14
        {
            get { return language14; }
            set { language14 = value; }
        }

        public string Language15
        {
            get { return language15; }
            set { language15 = value; }
        }

        public string Language16
        {
            get { return language16; }
            set { language16 = value; }
        }

        public string Language17
        {
            get { return language17; }
            set { language17 = value; }
        }

        public string Language18
        {
            get { return language18; }
            set { language18 = value; }
        }

        public string Language19
        {
            get { return language19; }
            set { language19 = value; }
        }

        public string Language20
        {
            get { return language20; }
            set { language20 = value; }
        }

        public string Language21
        {
            get { return language21; }
            set { language21 = value; }
        }

        public string Language22
        {
            get { return language22; }
            set { language22 = value; }
        }

        public string Language23
        {
            get { return language23; }
            set { language23 = value; }
        }

        public string Language24
        {
            get { return language24; }
            set { language24 = value; }
        }

        /// <summary>
        /// Returns the list object itself, not a copy, so changes made through it affect the next
        /// SetLanguage.
        /// </summary>
        public List<string> LanguageList
        {
            get {return languageList;}
        }

        /// <summary>
        /// Each line translates one key by position. For example, LanguageList[1], "English",
        /// becomes Language2 in the current UI language.
        /// </summary>
        private void SetLanguage()
        {
            Language1 = MultilingualOperation.GetTransText(LanguageList[0]); //Chinese
            Language2 = MultilingualOperation.GetTransText(LanguageList[1]); //English
            Language3 = MultilingualOperation.GetTransText(LanguageList[2]); //French
            Language4 = MultilingualOperation.GetTransText(LanguageList[3]); //German
            Language5 = MultilingualOperation.GetTransText(LanguageList[4]); //Italian
            Language6 = MultilingualOperation.GetTransText(LanguageList[5]); //Japanese
            Language7 = MultilingualOperation.GetTransText(LanguageList[6]); //Korean
            Language8 = MultilingualOperation.GetTransText(LanguageList[7]); //Russian
            Language9 = MultilingualOperation.GetTransText(LanguageList[8]); //Spanish
            Language10 = MultilingualOperation.GetTransText(LanguageList[9]); //Turkish
            Language11 = MultilingualOperation.GetTransText(LanguageList[10]); //Polish
            Language12 = MultilingualOperation.GetTransText(LanguageList[11]); //Czech
            Language13 = MultilingualOperation.GetTransText(LanguageList[12]); //Serbian
            Language14 = MultilingualOperation.GetTransText(LanguageList[13]); //Romanian
            Language15 = MultilingualOperation.GetTransText(LanguageList[14]); //Portuguese
            Language16 = MultilingualOperation.GetTransText(LanguageList[15]); //Dutch
            Language17 = MultilingualOperation.GetTransText(LanguageList[16]); //Croatian
            Language18 = MultilingualOperation.GetTransText(LanguageList[17]); //Hungarian
            Language19 = MultilingualOperation.GetTransText(LanguageList[18]); //Greek
            Language20 = MultilingualOperation.GetTransText(LanguageList[19]); //Traditional Chinese
            Language21 = MultilingualOperation.GetTransText(LanguageList[20]); //Sweden
            Language22 = MultilingualOperation.GetTransText(LanguageList[21]); //Denmark
            Language23 = MultilingualOperation.GetTransText(LanguageList[22]); //Norway
            Language24 = MultilingualOperation.GetTransText(LanguageList[23]); //Finland
        }

        /// <summary>
        /// Call this after the UI language changes. Translation must happen first, because the
        /// array below captures the properties as they are at that moment.
        /// </summary>
        public void ChangedLanguage()
        {
            SetLanguage();
            string[] languages = { Language1, Language2, Language3, Language4, Language5, Language6, Language7, Language8, Language9, Language10, Language11, Language12, Language13, Language14, Language15, Language16, Language17, Language18, Language19, Language20, Language21, Language22, Language23, Language24 };
            SetObservableCollection(languages);
        }


        /// <summary>
        /// Clear followed by one Add per element raises a reset and then one add notification per
        /// name on the same collection, instead of swapping in a new one. An empty array leaves the
        /// collection empty.
        /// </summary>
        private void SetObservableCollection(string[] LangArray)
        {
            Languages.Clear();
            foreach (string lang in LangArray)
            {
                Languages.Add(lang);
            }
        }
        

        /// <summary>
        /// Returns the live collection, whose contents change each time ChangedLanguage runs.
        /// </summary>
        public ObservableCollection<string> LanguageCollections()
        {
            return Languages;
        }
    }
    
}
