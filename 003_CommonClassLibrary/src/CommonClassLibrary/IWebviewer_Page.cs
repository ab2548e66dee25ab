/*
 * Holds shared numeric constants and the contract a viewer page implements. Through it the host
 * supplies a DataMan instance, user, permission, channel and timezone data, forwards device events
 * and responses, checks and stops recording state, and opens or closes the page.
 */
using DataMan;
using DataMan.EventArgs;
using DataMan.Structs;
using CommonClassLibrary.CommonWindow;
using DataMan.Enumerations;
using LangLib_SL;

namespace CommonClassLibrary
{
    public static class SYSTEM_DEFINE
    {
        public const int SERVERGROUPID = 2;
        public const int MAX_TILE = 9;
        public const double H264_FIRSTTIMESTAMP_LIVE = 0.5;
        public const double H264_FIRSTTIMESTAMP_SEARCH = 1.0;
        public const double H264_FIRSTTIMESTAMP_SEARCH_ONE = 0.1;
        public const int AUTOREFRESH_COUNT = 155520;
    }

    public interface IWebviewer_Page
    {
        DataMan.DataMan _DataMan { get; set; }
        /// <summary>
        /// These properties are write-only: the host pushes the values into the page and cannot
        /// read them back through this interface.
        /// </summary>
        uint UserID { set; }
        int UserPermission { set; }
        int MaxChannel { set; }
        VNP_RES_TIMEZONE_INFO TimezoneInfo { set; }
        /// <summary>
        /// Both callbacks carry a server group ID and a server ID alongside the event arguments, so
        /// a page can tell which server a message came from.
        /// </summary>
        void dm_Event(int serverGroupID, uint serverID, DeviceEventArgs e);
        void dm_Response(int serverGroupID, uint serverID, DeviceEventArgs e);
        void RegisterDataMan(DataMan.DataMan dataman);
        void UnregisterDataMan();
        bool IsPageRecordCheck();
        bool IsPageRecordStopCheck();
        bool IsRecordIframeInputCheck();
        void PageRecordStop();
        void Open();
        void Close();
}
}
