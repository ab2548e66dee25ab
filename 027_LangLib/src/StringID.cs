/*
 * Gives each localized text a numeric ID, and lets a second set of names resolve to the same
 * numbers, so code using either naming reaches the same text. Each member sets its value
 * explicitly, so the order of declaration never decides a number.
 */
namespace LangLib
{
    /// <summary>
    /// Several members share one value, so Enum.ToString or Enum.GetName on such a value can return
    /// either name. Compare these IDs by value, not by name text.
    /// </summary>
    public enum StringID
    {
	    /// <summary>
	    /// Because every member states its value, moving lines changes no ID.
	    /// </summary>
	    IDS_NIW_TAB3_INSERT_PKEY_DKEY = 707,
	    IDS_NIW_TAB3_REMOVE_PKEY = 711,
	    IDS_NIW_FAIL_RUN_EXE = 229,
        IDS_NIW_ERROR = 224,
	    IDS_NIW_TAB3_MSG_ADDKEY = 709,
	    IDS_NIW_TAB3_INSERT_MAINKEY = 710,
	    IDS_NIW_TAB3_NEVER_USED = 718,
	    IDS_NIW_TAB3_EXPIRED = 717,
	    IDS_NIW_TAB3_LIMIT = 716,
	    IDS_NIW_TAB3_INSERT_DKEY_TOCANCEL = 715,
	    IDS_NIW_TAB3_CLICK_SERVICESTOP = 702,
	    IDS_NIW_TAB3_CLICK_SERVICESTART = 703,
	    IDS_NIW_TAB3_MSG_CHANNEL = 704,
	    IDS_NIW_TAB3_REMOVE_MAINKEY = 713,
	    IDS_NIW_SERVICE_PROPERTY = 205,
	    IDS_NIW_APPLY = 222,
	    IDS_NIW_CLOSE = 223,
	    IDS_NIW_COMMENCE_SERVICE = 206,
	    IDS_NIW_SETUP = 207,
	    IDS_NIW_TAB3_KEY = 697,
	    IDS_NIW_SW_VERSION = 208,
        IDS_NIW_COMMENCE_NIWSERVICE = 216,
	    IDS_NIW_STOP_NIWSERVICE = 217,
	    IDS_NIW_VIEW_PROPERTY = 226,
	    IDS_NIW_VIEW_SETUP = 225,
	    IDS_NIW_START_UPDATER = 227,
	    IDS_NIW_EXIT2 = 228,

	    // UM Status
	    IDS_NIW_WATCHDOG_SERVICE_STATUS = 545,
	    /// <summary>
	    /// The four status IDs are consecutive, 545 through 548.
	    /// </summary>
	    IDS_NIW_MASTER_SERVICE_STATUS = 546,
	    IDS_NIW_STORAGE_SERVICE_STATUS = 547,
        IDS_NIW_LICENSING_STATUS = 548,

	    IDS_NIW_START_NIWSERVICE = 218,
	    IDS_NIW_RUN_SYVAVIK = 219,
	    IDS_NIW_TAB3_KEYLIST = 698,
	    IDS_NIW_TAB3_CHANNELS = 699,
	    IDS_NIW_TAB3_ADD = 700,
	    IDS_NIW_TAB3_REMOVE = 701,
	    IDS_NIW_MODEL = 210,
	    IDS_NIW_VERSION = 209,
	    IDS_NIW_SERVICE_MANAGER = 211,
	    IDS_NIW_FACTORY_DEFAULT_ROOT_PW = 221,
	    IDS_NIW_FACTORY_DEFAULT = 220,
	    IDS_NIW_INACTIVATED = 215,
	    IDS_NIW_ACTIVATED = 214,
	    IDS_NIW_STOPPED = 212,
	    IDS_NIW_STARTED = 213,
        /// <summary>
        /// This ID has no second name in the alias block below.
        /// </summary>
        IDS_NIW_ONLYONE_PROCESS = 855,

        // Names the service manager (032) uses for the same texts.
        ServiceNameMain = IDS_NIW_SERVICE_PROPERTY,
        /// <summary>
        /// An alias is the same value, so a switch cannot list both Common_Q_APPLY and
        /// IDS_NIW_APPLY as cases, because the compiler rejects the duplicate label.
        /// </summary>
        Common_Q_APPLY = IDS_NIW_APPLY,
        Common_Q_CLOSE = IDS_NIW_CLOSE,
        MAIN_SERVICESSTARTUP = IDS_NIW_COMMENCE_SERVICE,
        MAIN_SERVICESETTING = IDS_NIW_SETUP,
        Tab_Product_Key = IDS_NIW_TAB3_KEY,
        MAIN_SEVERVERSIONINFO = IDS_NIW_SW_VERSION,
        MAIN_STARTSERVICE = IDS_NIW_START_NIWSERVICE,
        MAIN_STOPSERVICE = IDS_NIW_STOP_NIWSERVICE,
        MAIN_VIEWSERVICE = IDS_NIW_VIEW_PROPERTY,
        MAIN_RUNSYSTEMSETUP = IDS_NIW_VIEW_SETUP,
        MAIN_RUNUPDATER = IDS_NIW_START_UPDATER,
        MAIN_EXIT = IDS_NIW_EXIT2,
        MAIN_WATCHDOGSERVICE = IDS_NIW_WATCHDOG_SERVICE_STATUS,
        MAIN_MASTERSERVICE = IDS_NIW_MASTER_SERVICE_STATUS,
        MAIN_STORAGESERVICE = IDS_NIW_STORAGE_SERVICE_STATUS,
        MAIN_LICENSING = IDS_NIW_LICENSING_STATUS,
        Tab_lv_ProductKey = IDS_NIW_TAB3_KEYLIST,
        TabPage3_lv_Channel = IDS_NIW_TAB3_CHANNELS,
        Tab_Add_BTN = IDS_NIW_TAB3_ADD,
        MAIN_SERVICE_REMOVE = IDS_NIW_TAB3_REMOVE,
        MAIN_MODEL = IDS_NIW_MODEL,
        MAIN_VERSION = IDS_NIW_VERSION,
        Title_ServiceManager = IDS_NIW_SERVICE_MANAGER,
        /// <summary>
        /// MAIN_RUNNING points at the started text and MAIN_DEACTIVATED at the inactivated one, so
        /// alias names do not always match their targets word for word.
        /// </summary>
        MAIN_RUNNING = IDS_NIW_STARTED,
        MAIN_STOPPED = IDS_NIW_STOPPED,
        MAIN_ACTIVATED = IDS_NIW_ACTIVATED,
        MAIN_DEACTIVATED = IDS_NIW_INACTIVATED,
        // Texts of the service manager with no IDS_NIW_ name.
        MAIN_RUN_SERVICE_BOOTUP = 900,
        /// <summary>
        /// These IDs start at 900, above the largest IDS_NIW value of 855, so none of them collides
        /// with an existing text.
        /// </summary>
        MAIN_RUN_UPDATER_BOOTUP = 901,
        Kill_The_Serice = 902,
        Kill_The_Question = 903,
        MsgLicenseRegistered = 904,
        MsgKeyInformation = 905,
        Licensed_Channels = 906,
        MsgNotRemove = 907,
        /// <summary>
        /// A member added after this one with no value would become 909.
        /// </summary>
        MsgUSBDisconnected = 908
    }
}
