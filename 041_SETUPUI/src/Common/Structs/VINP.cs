using System;
using ScheduleClassLibrary.Structs;


namespace SETUP_UI.Common.Structs
{
    #region [ 비디오 해상도 정보 ]

    /// <summary>
    /// 비디오 해상도 정보
    /// </summary>
    public class VideoResolution
    {
        /// <summary>
        /// 비디오 해상도의 넓이
        /// </summary>
        public UInt16 Width;

        /// <summary>
        /// 비디오 해상도의 높이
        /// </summary>
        public UInt16 Height;
    }
    #endregion

    public class ScheduleRemoteBackupCommon : Baseunit
    {
        /// <summary>
        /// Attachment files older than this many days are deleted.
        /// </summary>
        public UInt16 autodel_duration;    /*!< 첨부파일 삭제시 이전 몇일 주기로 삭제할지 설정 ( 단위 : 일 ) */
        public UInt16 file_size;           /*!< 첨부파일 크기 ( 단위 : MB ) */
        /// <summary>
        /// Minimum free space in MB that must remain on the remote backup server.
        /// </summary>
        public UInt32 min_free_space;      /*!< 원격백업 서버에 저장 가능한 최소 여유 용량 ( 단위 : MB ) */
        /// <summary>
        /// Minutes between retries after a failed remote backup.
        /// </summary>
        public byte retry_cycle;           /*!< 원격백업 실패시 재시도 하는 주기 ( 단위 : 분 ) */
        /// <summary>
        /// Byte used as a flag for automatic deletion of remote backup log files.
        /// </summary>
        public byte use_autodel_backupfile;/*!< 원격백업 로깅파일 자동삭제 기능 사용 유무 */
        public byte use_overwrite;         /*!< 원격백업 서버에 파일이 존재할 경우 덮어쓰기 여부 */
    }

}
