namespace WEB_CLIENT_CC.MediaManager
{
    //비디오 라이브러리 저장사 사용하는 채널의 종류
    #region AVI저장 파일에 대한 이벤트
    public enum AVISAVE_EVENT    //sdk 연동 필요 없다(UI단 연동 처리) 웹과 Native플레폼 환경에 영향 받는
    {
        START_RECORD_OK,
        START_RECORD_ERROR,
        STOP_RECORD_OK,
        STOP_RECORD_ERROR,
        STOP_RECORD_TIME_LIMIT,
        STOP_RECORD_HDD_LIMIT,
        STOP_RECORD_UNKNOWN_ERROR,
        TIME_RECORD,
        CHANGE_RESOLUTION,
        CHANGE_CODEC// 실시간 비디오 저장상황

    }//AVISAVE_EVENT
    #endregion

    #region AVI저장 파일의 저장
    /// <summary>
    /// Reason a saved AVI file was closed.
    /// </summary>
    public enum AVISAVE_CLOSE
    {
        USER,
        TIME_LIMIT,
        HDD_LIMIT,
        CHANGE_RESOLUTION,
        CHANGE_CODEC,
        UNKNOWN_ERROR

    }
    #endregion
    #region 미디어 데이터 핸들링 Tile단

    /// <summary>
    /// Value 4 marks the end of a backup stream rather than a frame.
    /// </summary>
    public enum MPEG_FRAME_TYPE      //미디어 타입 (일반)
    {
        XNSE_MPEG_UNKNOWN = 0,
        XNSE_MPEG_IVOP = 1,
        XNSE_MPEG_PVOP = 2,
        XNSE_MPEG_BVOP = 3,
        XNSE_BACKUP_END = 4
    }
    #endregion

}
