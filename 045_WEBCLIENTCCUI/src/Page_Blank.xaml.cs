/*
 * Placeholder page that implements IWebviewer_Page with no behaviour. Its data members are plain
 * auto-properties. The device event, response, registration, open, close and stop methods do
 * nothing, and the record checks return fixed answers. RegisterDataMan ignores its argument, so
 * _DataMan keeps whatever a caller assigns directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using CommonClassLibrary;

namespace WEB_CLIENT_CC_UI
{
    public partial class Page_Blank : Page,IWebviewer_Page
    {
        public Page_Blank()
        {
            InitializeComponent();
        }

        // 當這個頁面在框架當中被導覽到時執行。
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            

        }



        #region IWebviewer_Page 成員

        public DataMan.DataMan _DataMan
        {
            get;
            set;
        }

        public uint UserID
        {
            get;
            set;
        }

        public int UserPermission
        {
            get;
            set;
        }

        public int MaxChannel
        {
            get;
            set;
        }

        public DataMan.Structs.VNP_RES_TIMEZONE_INFO TimezoneInfo
        {
            get;
            set;
        }

        public void dm_Event(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            
        }

        public void dm_Response(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            
        }

        /// <summary>
        /// The argument is neither stored nor subscribed to, and _DataMan is left unchanged.
        /// </summary>
        public void RegisterDataMan(DataMan.DataMan dataman)
        {
            
        }

        public void UnregisterDataMan()
        {
            
        }

        #endregion

        #region IWebviewer_Page 成員


        /// <summary>
        /// Returns false whatever the page's state.
        /// </summary>
        public bool IsPageRecordCheck()
        {
            return false;
        }

        /// <summary>
        /// Returns true, the opposite fixed answer to IsPageRecordCheck.
        /// </summary>
        public bool IsPageRecordStopCheck()
        {
            return true;
        }

        public bool IsRecordIframeInputCheck()
        {
            return false;
        }

        /// <summary>
        /// There is no recording state here, so there is nothing to stop.
        /// </summary>
        public void PageRecordStop()
        {
          
        }

        public void Open()
        {
            
        }

        public void Close()
        {
            
        }

        #endregion
      
    }

}
