namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// Tree entry for one camera. cameraName starts empty rather than null.
    /// </summary>
    public class CCameraObject
    {
        ///<summary>
        ///Camera Name: MINI_DOME
        ///</summary>
        public string cameraName = "";
        ///<summary>
        /// 當前tile ID
        ///</summary>
        public int cameraID;
        /// <summary>
        /// 0: 未被點選/ -1: 已被點選
        /// </summary>
        public TreeStatus status;
        public int showtileID;
        public bool IsClick;
    }
}
