/*
 * Supplies version and build strings for the About page. buildTime reads the link time stamped
 * into the page's assembly file through RetrieveLinkerTimestamp. ver starts from the "ver" query
 * value in Page_Load, and GetFileInfoDate can append a date suffix to it afterwards.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.Serialization;
using System.Windows;
using System.Reflection;
using System.Management;

namespace WEB_CLIENT_CC_WEB
{
    public partial class About : System.Web.UI.Page
    {
        public string buildTime
        {
            get
            {
                DateTime bt = RetrieveLinkerTimestamp();
                // The date is written as a zero-padded four-digit year, then two-digit month and
                // day, so month 3 becomes "03".
                return string.Format("{0:D4}{1:D2}{2:D2}", bt.Year, bt.Month, bt.Day);
            }
        }

        /// <summary>
        /// Holds the "ver" query value, or stays empty; GetFileInfoDate appends to whatever is
        /// here.
        /// </summary>
        public string ver = string.Empty;
        public string year = string.Empty;
        public string month = string.Empty;
        public string day = string.Empty;

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or empty "ver" parameter leaves ver as the empty string.
            if (!string.IsNullOrEmpty(Request.QueryString["ver"]))
            {
                ver = Request.QueryString["ver"];
            }
        }

        /// <summary>
        /// 사용자의 용도에 맞게 동작하므로, 정적배포용 페이지에서는 이 함수를 거치면 이상한 결과가 나올 수 있다.
        /// 정적배포를 위해서는 이 함수를 평가하지 않는다.
        /// </summary>
        public void GetFileInfoDate()
        {
            string path = "ClientBin\\Viewer_SL.xap";
            // MapPath of the root gives the site's physical folder, and the relative package path
            // is joined onto it.
            string abs_path = Server.MapPath("\\") + path;
            FileInfo fileInfo = new FileInfo(abs_path);
            DateTime dateTime = fileInfo.LastWriteTime;
            // Adds "_" and a two-digit-year date such as "_yyMMdd". Each call appends again, so
            // calling it twice yields two suffixes.
            ver = ver + "_" + dateTime.ToString("yyMMdd");
        }

        /// <summary>
        /// 빌드정보를 얻습니다. 읽어 올 때 마다 이 함수는 정적배포용 페이지와 맞지 않는다.
        /// </summary>
        /// <returns></returns>
        public static DateTime RetrieveLinkerTimestamp()
        {            
            // Uses the assembly that called this method, which for buildTime is the one holding
            // this page class.
            string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;

            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            byte[] b = new byte[2048];
            System.IO.Stream s = null;

            try
            {
                s = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // Only the first 2048 bytes are read, so the PE header must start inside that
                // block.
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            // The PE format stores the PE header's file offset at byte 60; the time stamp lies 8
            // bytes past that offset. If the offset points beyond the buffer, BitConverter throws.
            int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
            int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Turns the UTC time into local time by adding only the hours part of the current
            // zone's offset; with a +9 hour offset, 00:00 becomes 09:00.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }
    }
}
