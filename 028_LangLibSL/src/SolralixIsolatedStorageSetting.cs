/*
 * Stores and reads string values under a key in the site-wide isolated storage settings, so they
 * last between sessions.
 */
using System;
using System.IO.IsolatedStorage;

namespace LangLib_SL
{
    /// <summary>
    /// 存储的名词为Lang
    /// </summary>
    public static class SolralixIsolatedStorageSetting
    {
        public static void SaveData(string key, string value)
        {
            try
            {
                IsolatedStorageSettings set = IsolatedStorageSettings.SiteSettings;
                // Overwrites an existing entry or adds a new one; Save then writes it, and any
                // exception is ignored.
                if (set.Contains(key))
                {
                    set[key] = value;
                }
                else
                {
                    set.Add(key, value);
                }
                set.Save();
            }
            catch (Exception)
            {

            }
        }

        public static string LoadData(string key)
        {
            try
            {
                IsolatedStorageSettings set = IsolatedStorageSettings.SiteSettings;
                if (set.Contains(key))
                {
                    // Gives null if the stored value is not a string; an absent key or any
                    // exception gives an empty string.
                    return set[key] as string;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
