/*
 * Loads the current language's translation pairs from an XML file named after it into a shared
 * dictionary, and translates strings through an extension method. Init restores the saved language
 * name and assigns Language, whose setter saves the name, reloads the dictionary and raises
 * LanguageChanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace LangLib_SL
{
    /// <summary>
    /// 多語操作
    /// </summary>
    public static class MultilingualOperation
    {
        /// <summary>
        /// 多語檔名樣板
        /// </summary>
        const string filepathTemplate = @"SOLRALIXLangXml/SOLRALIX{0}.xml";
        
        private static string language = "English";

        private static Dictionary<string, string> languageDictionary = new Dictionary<string, string>();

        private static bool IsDebugMode = false;

        /// <summary>
        /// 語系改變
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// 翻譯條目數
        /// </summary>
        public static int Count { get { return languageDictionary.Count; } }

        /// <summary>
        /// 設定目前的語系
        /// </summary>
        public static string Language
        {
            get { return language; }
            set
            {
                try
                {
                    language = value;
                    SolralixIsolatedStorageSetting.SaveData("Lang", language);
                    // Cleared before loading, so a missing or malformed file leaves it empty and
                    // every lookup returns its input; any exception is silently caught below.
                    languageDictionary.Clear();

                    // 讀取xml檔
                    string filepath = string.Format(filepathTemplate, language);
                    // The path comes from the name, so "French" loads
                    // SOLRALIXLangXml/SOLRALIXFrench.xml.
                    var document = XDocument.Load(filepath);

                    // 讀取功能清單
                    var contactLists = document.Elements().Nodes();

                    // 逐一將清單讀入字典
                    foreach (XElement contact in contactLists)
                    {
                        // Each child of the root gives one pair: its first child element's value
                        // is the key, its last child element's value the translation.
                        string first = (contact.FirstNode as XElement).Value;
                        string last = (contact.LastNode as XElement).Value;
                        // When a key repeats, the first translation read is kept.
                        if (!languageDictionary.ContainsKey(first)) { languageDictionary.Add(first, last); }
                    }


                    // 通知語言改變
                    if (LanguageChanged != null)
                    {
                        // Raised with null sender and arguments, only after the whole file has
                        // loaded.
                        LanguageChanged(null, null);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 使用隔離儲存讀取之前儲存在電腦上的語系設定
        /// </summary>
        public static void Init()
        {
            string SaveLangStr = SolralixIsolatedStorageSetting.LoadData("Lang");
            // LoadData gives an empty string when nothing was saved or reading failed, so English
            // is chosen then.
            Language = (SaveLangStr != "" ? SaveLangStr : "English");
        }

        /// <summary>
        /// 獲取翻譯語言
        /// </summary>
        public static string GetTransText(this string message)
        {
            // Returns the loaded translation, or the message itself when the key has no entry.
            if (languageDictionary.ContainsKey(message))
            {
                return languageDictionary[message];
            }
            return string.Format("{0}", message);
        }
    }
}
