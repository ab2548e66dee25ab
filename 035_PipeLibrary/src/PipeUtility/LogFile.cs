/*
 * Writes a byte array or a string to a file, creating it or overwriting any existing file; the
 * string overload writes UTF-8 text through File.CreateText.
 */
using System.IO;

namespace PipeLibrary.PipeUtility
{
    public class LogFile
    {
        public static void WriteLogFile(string path, byte[] buf)
        {
            FileStream fs = File.Create(path);
            fs.Write(buf, 0, buf.Length);
            fs.Flush();
            fs.Close();
        }

        public static void WriteLogFile(string path, string data)
        {
            StreamWriter sw = File.CreateText(path);
            sw.Write(data);
            sw.Flush();
            sw.Close();
        }
    }
}
