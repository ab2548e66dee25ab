/*
 * Validates names and descriptions against static disallow lists that the static constructor fills
 * once, each holding only the single-quote character. The instance add, remove and clear methods
 * have empty bodies, and CustomCheck returns false for every input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataMan.Utility
{
    public class SpellChecker
    {
        private List<char> charList = new List<char>();
        static List<string> nameDisallowList;
        static List<string> descriptionDisallowList;

        public SpellChecker()
        {
        }


        public void AddDisallowChar(string key)
        {
        }

        public void RemoveDisallowChar(string key)
        {
        }

        public bool CustomCheck(string strCustom)
        {
            return false;
        }

        public void ClearDisallowChar()
        {
        }

        static SpellChecker()
        {
            nameDisallowList = new List<string>()
            {
                "\'"
            };

            descriptionDisallowList = new List<string>()
            {
                "\'"
            };
        }

        /// <summary>
        /// A null name is rejected, and so is any name containing a disallowed string. For example,
        /// "O'Neil" fails.
        /// </summary>
        public static bool NiwNameCheck(string strName)
        {
            if (strName == null)
                return false;
            if(nameDisallowList.Where(disallowChar => strName.Contains(disallowChar)).Count() > 0) 
                return false;
            
            return true;
        }

        public static bool NiwDescriptionCheck(string strDescription)
        {
            // Unlike names, a null description passes the check.
            if (strDescription == null)
                return true;
            if(descriptionDisallowList.Where(disallowChar => strDescription.Contains(disallowChar)).Count() > 0)
                return false;

            return true;
        }
    }
}
