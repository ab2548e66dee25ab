/*
 * Loads per-language text tables from XML files and serves them as zero-terminated byte arrays
 * keyed by numeric string ID. Setting Language reads the file, builds a new dictionary, swaps it
 * in whole and then raises LanguageChanged. GetText looks IDs up in whichever dictionary is
 * current. The static constructor picks the starting language from the INI settings, so the first
 * use of the class already loads a file.
 */
using SolralixInfoManager = NiwLib.NiwInfo.NiwInfoManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace LangLib
{
    public static class LangID
    {
        /// <summary>
        /// Twenty-four language names, all lower case; the list is public and mutable.
        /// </summary>
        public static List<string> Languages = new List<string>() { "chinese", "english", "french", "german", "italian", "japanese", "korean", "russian", "spanish", "turkish", "polish", "czech", "serbian", "romanian", "portuguese", "dutch", "croatian", "hungarian", "greek", "traditionalchinese", "sweden", "denmark", "norway", "finland" };
    }

    //多语言操作
    public static class MultilingualOperation
    {
        //路径模板
        private const string filepathTemplate = @"SOLRALIXLangXml/SOLRALIX{0}.xml";
        //语言
        private static string language;
        public static int Count
        {
            get { return languageDictionary.Count; }
        }
        public static string Language
        {
            get { return language; }
            set
            {
                try
                {
                    string rootFolder = SolralixInfoManager.Path+"Language\\Client\\SOLRALIX{0}.xml";
                    // Exceptions are swallowed, so a failed load keeps the previous language and
                    // texts and raises no event.
                    Dictionary<string, byte[]> loaded = new Dictionary<string, byte[]>();
                    string filepath = String.Format(rootFolder, value);
                    System.Xml.Linq.XDocument file = System.Xml.Linq.XDocument.Load(filepath);
                    var stringNodes = file.Elements().Nodes();
                    // Each child of the root is one entry, with the key in its first child element
                    // and the text in its last. A node that is not shaped like this makes the cast
                    // or the member access throw, which aborts the whole load.
                    foreach (System.Xml.Linq.XElement element in stringNodes)
                    {
                        string key = (element.FirstNode as System.Xml.Linq.XElement).Value;
                        string text = (element.LastNode as System.Xml.Linq.XElement).Value;
                        // Duplicate keys keep the first text.
                        if (loaded.ContainsKey(key) == false)
                        {
                            byte[] ba = Encoding.Default.GetBytes(text);
                            // One extra zero byte terminates the text: "Hi" gives 2 bytes, stored
                            // as 3 with a trailing 0.
                            byte[] ba2 = new byte[ba.Length + 1];
                            Array.Copy(ba, ba2, ba.Length);
                            loaded.Add(key, ba2);
                        }
                    }
                    // The new table replaces the old one only after every entry has been parsed.
                    languageDictionary = loaded;
                    language = value;
                    if (LanguageChanged != null)
                    {
                        // Handlers receive null for both sender and arguments.
                        LanguageChanged(null, null);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
        }
        static MultilingualOperation()
        {
            // Set before loading so the getter still returns a name if the load below fails.
            language = "English";
            try {
                // The setter swallows its own errors, so this catch only handles a failure of the
                // INI read.
                Language = SolralixInfoManager.IniReadValue(SolralixInfoManager.CommonSession, "Language");
            }
            catch
            {
                Language = "English";
            }
        }
        private static bool IsDebugMode = false;
        //多语言字典
        private static Dictionary<string, byte[]> languageDictionary = new Dictionary<string, byte[]>();
        //语言改变触发的事件
        public static event EventHandler LanguageChanged;
        //获取文字
        public static byte[] GetText(int stringID)
        {
            // Keys are stored as text, so the number becomes its decimal string: 42 looks up "42".
            string id = stringID + "";
            if (languageDictionary.ContainsKey(id))
            {
                return languageDictionary[id];
            }
            else
            {
                // Unknown IDs get a single zero byte, an empty terminated string, never null.
                return new byte[1];
            }
        }
    }
}
