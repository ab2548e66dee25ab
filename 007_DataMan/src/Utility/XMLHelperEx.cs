/*
 * Converts objects to XMLHelper attributes by reflection, and turns ten-byte oids into hex strings
 * and back. ObjToXml writes one attribute per public field and uses oidString for byte arrays
 * whose names contain "oid".
 */
using System;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Windows;

using DataMan;
using DataMan.Enumerations;

namespace DataMan.Utility
{
    public static class XMLHelperEx
    {
        public static XMLHelper ObjToXml(object obj, string name)
        {
            Type type = obj.GetType();
            XMLHelper xmlHelper = new XMLHelper(name);
            // A byte-array field whose name contains "password" is UTF-8 decoded and passed
            // through Encrypt.EncryptString. Other byte arrays are written as hex when the name
            // contains "oid", or else decoded as UTF-8 with NUL characters removed. Arrays of
            // other element types are skipped, and every other field is written with ToString.
            foreach (FieldInfo item in type.GetFields())
            {
                if (item.FieldType.IsArray)
                {
                    switch (item.FieldType.Name)
                    {
                        case "byte[]":
                        case "Byte[]":
                            if (item.Name.Contains("password"))
                            {
                                byte[] pw = (byte[])item.GetValue(obj);
                                string s = Encrypt.EncryptString(Encoding.UTF8.GetString(pw, 0, pw.Length));
                                xmlHelper.SetAttribute(item.Name, s);
                            }
                            else
                            {
                                byte[] bytesValue = (byte[])item.GetValue(obj);
                                if (bytesValue != null)
                                {
                                    string s = item.Name.Contains("oid") ? oidString(bytesValue)  : Encoding.UTF8.GetString(bytesValue, 0, bytesValue.Length).Replace("\0", "");
                                    xmlHelper.SetAttribute(item.Name, s);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    xmlHelper.SetAttribute(item.Name, item.GetValue(obj).ToString());
                }
            }
            return xmlHelper;
        }

        public static byte[] oidArray(this string oid)
        {
            byte[] returnArray = new byte[10];
            try
            {
                // Reads two hex digits per byte from the first 20 characters. A short or non-hex
                // string stops at the failing pair and leaves the rest of the array zero. Example:
                // "0A1B" gives 0x0A, 0x1B and then eight zeros.
                for (int i = 0; i < 10; i++)
                {
                    returnArray[i] = (byte)Convert.ToInt32(oid.Substring(i * 2, 2), 16);
                }
            }
            catch { }
            return returnArray;
        }

        public static string oidString(this byte[] oid)
        {
            if (null == oid)
            {
                return "";
            }

            StringBuilder returnString = new StringBuilder();
            // Writes exactly ten bytes as upper-case hex, 20 characters in all; any further bytes
            // are ignored.
            for (int i = 0; i < 10; i++)
            {
                returnString.AppendFormat("{0:X2}", oid[i]);
            }
            return returnString.ToString();
        }
    }
}
