using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using MediaManager.GlobalData;
using DataManager.GlobalData;

using SETUP_UI.ClassData;
using SETUP_UI.ClassMedia;
using SETUP_UI.Configure;
using SETUP_UI.AddClass;
using SETUP_UI.DataSearch;
using SETUP_UI.CommonView;
using SETUP_UI.IONotice;
using SETUP_UI.SubInterfaces;
using SETUP_UI.CommonView.Popup;
using SETUP_UI.Common.Popup;
using SETUP_UI.Common.MediaManager;
using SETUP_UI.HardwareSetup;
using SETUP_UI.HardwareSetup.DeviceRegister;
using SETUP_UI.HardwareSetup.Register;
using SETUP_UI.HardwareSetup.Register.ViewModel;
using SETUP_UI.RecordingSetup;
using SETUP_UI.EventSetup;
using SETUP_UI.UI;
using SETUP_UI.Common.Enums;
using SETUP_UI.SubTab;
using SETUP_UI.BackupSetup;
using SETUP_UI.SystemSetting;
using SETUP_UI.SystemSetting.Views;
using SETUP_UI.Common.Structs;       

namespace SETUP_UI.Common.Main
{
    /// <summary>
    /// Display state of a video tile; EMPTY is zero, so a new tile starts empty.
    /// </summary>
    public enum TILE_STATUS
    {
	    EMPTY = 0,				    // tile is empty
	    MEDIA_OK,			        // media is ok
	    MEDIA_FAILED,		        // media open isn't successed.
	    CODEC_NOTSUPPORT,	        // Codec isn't supported
	    DISCONNECTED,		        // media disconnected.
	    VIDEOLOSS,		            // video loss
        MEDIA_PLAYREADY,            // meida play ready
        COVERT,
        RESOLUTION_NOTSUPPORT,      // resolution isn't supported 
    }

    /// <summary>
    /// TIME MODE 
    /// </summary>
    public enum TIME_MODE 	    
    { 
        PC_TIME,    // PC Time mode
        NVR_TIME 	// NVR Time mode
    }

    /// <summary>
    /// mpeg frame type2 AVI Backup
    /// </summary>
    public enum MPEG_FRAME_TYPE2     
    {
        MPEG_UNKNOWN = 0,
        MPEG_IVOP,
        MPEG_PVOP,
        MPEG_BVOP
    }

    public static class DefineSystem
    {
        /// <summary>
        /// The setup screen uses one tile.
        /// </summary>
        public const int MAX_TILENUM = 1;
        
        /// <summary>
        /// Live First timestamp 설정
        /// </summary>
        public const double H264_FIRSTTIMESTAMP_LIVE = 0.5;
        public const double H264_FIRSTTIMESTAMP_SEARCH = 1;
        public const double H264_FIRSTTIMESTAMP_SEARCH_ONE = 0.1;

        /// <summary>
        /// 셋업은 타일이 1개뿐이긴 하지만 포맷 유지를 위해 랜덤 넘버.
        /// 서치의 타일과 겹치지만 않으면 된다.
        /// </summary>
        public const int SETUP_TILEID = 1;

        /// <summary>
        /// 자동 갱신 타이머가 작동된 후에 갱신하이하는 Count
        /// </summary>
        public const int AUTOREFRESH_COUNT = 155520;
    }

    /// <summary>
    /// Tree view sort order; NAME is zero and so is the default.
    /// </summary>
    public enum TREEVIEW_SORT
    {
        NAME,
        ACVITE_INDEX,
    }
}
