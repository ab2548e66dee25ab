/*
 * Turns one raw log line into a tab-separated record of level, timestamp, dotted category, pid and
 * message. The record is built from a bracketed header and the message text that follows it. It
 * tries a header with separate date and time first, then a header with a single time field. Any
 * line that fits neither form is returned unchanged, and any exception yields an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace DllLogMan
{
    public class DebugLogDataStruct
    {
        public static String SetLogData(String msgstring)
        {
            try
            {
                if (msgstring == "")
                    return "";

                String pid, level, date, time, category, subcategory, subsubcategory = "";
                // Needs a space inside the third bracket; it is tried first because rex2's time
                // group would also take the whole "date time" text unsplit.
                Regex rex1 = new Regex(@"\[(?<pid>.*?)\]\[(?<level>.*?)\]\[(?<date>.*?) (?<time>.*?)\]\[(?<category>.*?)\.(?<subcategory>.*?)\.(?<subsubcategory>.*?)\](?<msg>.*?)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Regex rex2 = new Regex(@"\[(?<pid>.*?)\]\[(?<level>.*?)\]\[(?<time>.*?)\]\[(?<category>.*?)\.(?<subcategory>.*?)\.(?<subsubcategory>.*?)\](?<msg>.*?)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

                // Without "][" neither pattern can match, so such lines pass through as they are.
                if (msgstring.Contains("]["))
                {
                    Match m1 = rex1.Match(msgstring);
                    if (m1.Success)
                    {
                        pid = m1.Groups["pid"].Value.ToString();
                        level = m1.Groups["level"].Value.ToString();
                        date = m1.Groups["date"].Value.ToString();
                        time = m1.Groups["time"].Value.ToString();
                        category = m1.Groups["category"].Value.ToString();
                        subcategory = m1.Groups["subcategory"].Value.ToString();
                        subsubcategory = m1.Groups["subsubcategory"].Value.ToString();
                        // Singleline lets the message span newlines; trailing CR/LF is trimmed so
                        // the caller's WriteLine adds the only break.
                        msgstring = m1.Groups["msg"].Value.TrimEnd(new char[] { '\r', '\n' });
                    }
                    else
                    {
                        Match m2 = rex2.Match(msgstring);
                        if (m2.Success)
                        {
                            pid = m2.Groups["pid"].Value.ToString();
                            level = m2.Groups["level"].Value.ToString();
                            time = m2.Groups["time"].Value.ToString();
                            category = m2.Groups["category"].Value.ToString();
                            subcategory = m2.Groups["subcategory"].Value.ToString();
                            subsubcategory = m2.Groups["subsubcategory"].Value.ToString();
                            msgstring = m2.Groups["msg"].Value.TrimEnd(new char[] { '\r', '\n' });
                            msgstring = String.Format("{0}\t{1}\t{2}.{3}.{4}\t{5}\t{6}", level, time, category, subcategory, subsubcategory, pid, msgstring);
                        }

                        // If rex2 also fails, the raw line is returned unchanged.
                        return msgstring;
                    }
                    // Example: "[12][INFO][2016-05-30 10:30:00][A.B.C]hi\r\n" becomes
                    // "INFO\t2016-05-30 10:30:00\tA.B.C\t12\thi".
                    return String.Format("{0}\t{1} {2}\t{3}.{4}.{5}\t{6}\t{7}", level, date, time, category, subcategory, subsubcategory, pid, msgstring);
                }
                else
                    return msgstring;
            }
            catch (Exception err)
            {
                LogUtil.WriteErrorLog(String.Format("### DllLogManager:: SetLogData() - " + err.Message));
                // The error goes to the trace output, and the caller writes an empty line in place
                // of this record.
                return "";
            }

        }
    }
}
