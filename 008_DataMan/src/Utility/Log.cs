/*
 * Appends timestamped lines to one text file per day, named from the passed date; both overloads
 * share one lock and send any failure to NiwDebug instead of throwing.
 */
using System;
using System.IO;
using DataMan.Diagnostics;

namespace DataMan.Utility
{
    class Log
    {
        /// <summary>
        /// Static, so every call from every thread in the process serializes on the same lock while
        /// the file is created and appended to.
        /// </summary>
        static object _thisLock = new object();
        public static void WriteEntry(System.DateTime now, string message)
        {
            try
            {
                // The day part comes from ToLongDateString, which follows the current culture, so
                // the same date can give different file names under different culture settings.
                string fileName = "C:\\galdanor client_" + now.ToLongDateString() + ".txt";

                lock (_thisLock)
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if (!fileInfo.Exists)
                    {
                        using (StreamWriter fw = fileInfo.CreateText())
                        {
                           
                        }
                    }
                    using (StreamWriter sw = fileInfo.AppendText())
                    {
                        sw.WriteLine("{0} {1} {2}",
                        now.ToShortDateString(), now.ToLongTimeString(), message);
                    
                    }
                }
            }
            catch (Exception exception)
            {
                // Any I/O or path error is caught here, so callers never see an exception and that
                // line is simply not written.
                NiwDebug.WriteLine(exception);
            }
        }

        /// <summary>
        /// Same as the two-argument overload, but inserts the category before the message, giving
        /// "date time category: message".
        /// </summary>
        public static void WriteEntry(System.DateTime now, string message, string category)
        {
            try
            {
                string fileName = "C:\\galdanor client_" + now.ToLongDateString() + ".txt";

                lock (_thisLock)
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if (!fileInfo.Exists)
                    {
                        using (StreamWriter fw = fileInfo.CreateText())
                        {

                        }
                    }
                    using (StreamWriter sw = fileInfo.AppendText())
                    {
                        sw.WriteLine("{0} {1} {2}: {3}",
                        now.ToShortDateString(), now.ToLongTimeString(), category, message);
                    }
                }
            }
            catch (Exception exception)
            {
                NiwDebug.WriteLine(exception);
            }
        }
    }
}
