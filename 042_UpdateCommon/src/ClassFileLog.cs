/*
 * Appends timestamped lines to a per-day text log named as the constructor's prefix, then the day
 * as yyyyMMdd, then .txt, so each day starts a new file. Each WriteLog call opens, writes and
 * closes the file itself, and any failure goes only to debug output.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace UpdateCommon
{
    public class ClassFileLog
    {
        StreamWriter m_logCreater;
        StreamWriter m_logWriter;

        string m_szFileName = "";
        DateTime m_dtNow = DateTime.Now;

        public ClassFileLog(string szFileName)
        {
            m_szFileName = szFileName;
        }

        public void WriteLog(string szMessage)
        {
            try
            {
                // One clock reading serves both the file name and the line stamp, so each line
                // lands in the file of the day shown in its stamp.
                m_dtNow = DateTime.Now;
                string szLogFileName = m_szFileName + m_dtNow.ToString("yyyyMMdd") + ".txt";
                if (!File.Exists(szLogFileName))
                {
                    m_logCreater = System.IO.File.CreateText(szLogFileName);
                    m_logCreater.Close();
                }

                using (m_logWriter = System.IO.File.AppendText(szLogFileName))
                {
                    m_logWriter.WriteLine("[" + m_dtNow.ToString("yyyy-MM-dd HH:mm:ss") + "] " + szMessage);
                    m_logWriter.Close();
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("Log Write Error [" + szMessage + "] : " + e.Message);
            }
        }
    }
}
