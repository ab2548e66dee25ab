using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;

namespace DllRecordMan
{
    /// <summary>
    /// One frame of a recording file as found by reading the file's frame headers.
    /// </summary>
    public class RecordFrame
    {
        public string FileName;
        public long Offset;             // of the frame bytes
        public int Length;
        public DateTime Time;           // UTC
        public MEDIA_TYPE MediaType;
        public FRAME_TYPE FrameType;
        public CODEC_TYPE CodecType;
        public RECORD_TYPE RecType;

        public byte[] ReadData()
        {
            using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] btData = new byte[Length];
                fs.Seek(Offset, SeekOrigin.Begin);
                int nRead = 0;
                while (nRead < Length)
                {
                    int n = fs.Read(btData, nRead, Length - nRead);
                    if (n <= 0)
                        break;
                    nRead += n;
                }
                return btData;
            }
        }
    }

    /// <summary>
    /// Searches of the recordings: days with recordings (calendar), recorded time ranges by
    /// record type, events, and overlapping tracks. Requests carry a SearchTime (m_lstUID,
    /// m_tStart, m_tEnd in UTC, m_nRecType) or an OverlapTrack; the answer carries the same object
    /// filled in.
    /// </summary>
    public partial class RecordMan
    {
        const string EVENT_FILE = "event.idx";
        const RECORD_TYPE RECORDING_TYPES = RECORD_TYPE.CONTINUOUS | RECORD_TYPE.MANUAL;

        /// <summary>
        /// The frames of a camera's recordings in file (start time) order; a frame cut short at
        /// the end of a file (still being written) is left out.
        /// </summary>
        public static List<RecordFrame> ReadFrames(uint nCameraUID)
        {
            List<RecordFrame> lstFrame = new List<RecordFrame>();
            string strDir = Path.Combine(RecordPath, nCameraUID.ToString());
            if (!Directory.Exists(strDir))
                return lstFrame;

            string[] arrFile = Directory.GetFiles(strDir, "*.rec");
            Array.Sort(arrFile, StringComparer.Ordinal);
            foreach (string strFile in arrFile)
            {
                using (FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    long nLength = fs.Length;
                    while (fs.Position + RecordFile.HEADER_SIZE <= nLength)
                    {
                        RecordFrame Frame = new RecordFrame();
                        Frame.FileName = strFile;
                        Frame.Time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                        Frame.MediaType = (MEDIA_TYPE)reader.ReadInt32();
                        Frame.FrameType = (FRAME_TYPE)reader.ReadInt32();
                        Frame.CodecType = (CODEC_TYPE)reader.ReadInt32();
                        Frame.RecType = (RECORD_TYPE)reader.ReadInt32();
                        Frame.Length = reader.ReadInt32();
                        Frame.Offset = fs.Position;
                        if (Frame.Offset + Frame.Length > nLength)
                            break;
                        fs.Seek(Frame.Length, SeekOrigin.Current);
                        lstFrame.Add(Frame);
                    }
                }
            }
            return lstFrame;
        }

        /// <summary>
        /// Recorded time ranges of a camera: one per file and record type (a range ends where the
        /// record type changes).
        /// </summary>
        public static List<SearchTime.RecordTime> GetRecordTimes(uint nCameraUID)
        {
            List<SearchTime.RecordTime> lstTime = new List<SearchTime.RecordTime>();
            SearchTime.RecordTime Curr = null;
            string strFile = null;
            foreach (RecordFrame Frame in ReadFrames(nCameraUID))
            {
                if (Curr == null || Frame.FileName != strFile || Frame.RecType != Curr.m_nRecType)
                {
                    Curr = new SearchTime.RecordTime();
                    BitConverter.GetBytes(nCameraUID).CopyTo(Curr.m_aOID, 0);
                    Curr.m_nRecType = Frame.RecType;
                    Curr.m_tStart = Frame.Time;
                    Curr.m_nRecID = (uint)lstTime.Count + 1;
                    lstTime.Add(Curr);
                    strFile = Frame.FileName;
                }
                Curr.m_tEnd = Frame.Time;
            }
            return lstTime;
        }

        static RECORD_TYPE GetEventRecordType(EVENT_TYPE nEvent)
        {
            switch (nEvent)
            {
                case EVENT_TYPE.MOTION_DETECT: return RECORD_TYPE.MOTION;
                case EVENT_TYPE.ALARM_IN: return RECORD_TYPE.ALARM;
                case EVENT_TYPE.VIDEO_LOSS: return RECORD_TYPE.VIDEOLOSS;
                case EVENT_TYPE.AUDIO_DETECT: return RECORD_TYPE.AUDIO;
                case EVENT_TYPE.IV_DETECT: return RECORD_TYPE.IV;
                case EVENT_TYPE.FACE_DETECTION_OCCUR: return RECORD_TYPE.FACE_DETECTION;
            }
            return RECORD_TYPE.NONE;
        }

        /// <summary>
        /// An event of a recorded camera is kept in the camera's event list
        /// (&lt;record folder&gt;/&lt;camera UID&gt;/event.idx, one line "time(UTC ticks) record type" each).
        /// </summary>
        void AddEvent(uint nCameraUID, RECORD_TYPE nType, DateTime tEvent)
        {
            if (!IsRecording(nCameraUID))
                return;
            string strDir = Path.Combine(RecordPath, nCameraUID.ToString());
            Directory.CreateDirectory(strDir);
            lock (m_dicFile)
                File.AppendAllText(Path.Combine(strDir, EVENT_FILE), tEvent.ToUniversalTime().Ticks + " " + (int)nType + "\n");
        }

        /// <summary>
        /// The camera's events of the given types, each as a range of the camera's event
        /// duration (at least one second) from the event time.
        /// </summary>
        List<SearchTime.RecordTime> GetEventTimes(uint nCameraUID, RECORD_TYPE nTypes)
        {
            List<SearchTime.RecordTime> lstTime = new List<SearchTime.RecordTime>();
            string strFile = Path.Combine(Path.Combine(RecordPath, nCameraUID.ToString()), EVENT_FILE);
            if (!File.Exists(strFile))
                return lstTime;

            int nDuration = 1;
            lock (m_dicCamera)
            {
                Camera Cam;
                if (m_dicCamera.TryGetValue(nCameraUID, out Cam) && Cam.m_nEventDuration > 1)
                    nDuration = Cam.m_nEventDuration;
            }

            string[] arrLine;
            lock (m_dicFile)
                arrLine = File.ReadAllLines(strFile);
            foreach (string strLine in arrLine)
            {
                string[] arrField = strLine.Split(' ');
                if (arrField.Length < 2)
                    continue;
                RECORD_TYPE nType = (RECORD_TYPE)int.Parse(arrField[1], CultureInfo.InvariantCulture);
                if ((nType & nTypes) == 0)
                    continue;
                SearchTime.RecordTime Time = new SearchTime.RecordTime();
                BitConverter.GetBytes(nCameraUID).CopyTo(Time.m_aOID, 0);
                Time.m_nRecType = nType;
                Time.m_tStart = new DateTime(long.Parse(arrField[0], CultureInfo.InvariantCulture), DateTimeKind.Utc);
                Time.m_tEnd = Time.m_tStart.AddSeconds(nDuration);
                Time.m_nRecID = (uint)lstTime.Count + 1;
                lstTime.Add(Time);
            }
            return lstTime;
        }

        static bool Overlaps(SearchTime.RecordTime Time, DateTime tStart, DateTime tEnd)
        {
            return Time.m_tStart <= tEnd && Time.m_tEnd >= tStart;
        }

        /// <summary>
        /// Calendar: m_aCalendar[d] is 1 when a camera of m_lstUID recorded on local day d (1..31) of
        /// m_tStart's local month, from m_tStart's local day up to m_tEnd (the client asks for its
        /// local month in UTC).
        /// </summary>
        int Req_SearchDay(RequestObj ReqObj)
        {
            SearchTime Search = (SearchTime)ReqObj.m_lstData[0];
            Search.m_aCalendar = new byte[32];
            DateTime tFirst = Search.m_tStart.ToLocalTime();
            foreach (uint nUID in Search.m_lstUID)
            {
                foreach (SearchTime.RecordTime Time in GetRecordTimes(nUID))
                {
                    for (DateTime tDay = tFirst.Date; tDay <= Search.m_tEnd.ToLocalTime() && tDay.Month == tFirst.Month; tDay = tDay.AddDays(1))
                    {
                        if (Overlaps(Time, tDay.ToUniversalTime(), tDay.AddDays(1).ToUniversalTime().AddTicks(-1)))
                            Search.m_aCalendar[tDay.Day] = 1;
                    }
                }
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Time search: the recorded ranges between m_tStart and m_tEnd of the cameras of m_lstUID
        /// (record types CONTINUOUS/MANUAL), and their events (event record types); m_nRecType
        /// NONE or ALL finds both.
        /// </summary>
        int Req_SearchTime(RequestObj ReqObj)
        {
            SearchTime Search = (SearchTime)ReqObj.m_lstData[0];
            RECORD_TYPE nTypes = Search.m_nRecType == RECORD_TYPE.NONE ? RECORD_TYPE.ALL : Search.m_nRecType;
            Search.m_lstRecTime = new List<SearchTime.RecordTime>();
            foreach (uint nUID in Search.m_lstUID)
            {
                List<SearchTime.RecordTime> lstTime = new List<SearchTime.RecordTime>();
                if ((nTypes & RECORDING_TYPES) != 0)
                    lstTime.AddRange(GetRecordTimes(nUID).FindAll(t => (t.m_nRecType & nTypes) != 0));
                if ((nTypes & ~RECORDING_TYPES) != 0)
                    lstTime.AddRange(GetEventTimes(nUID, nTypes & ~RECORDING_TYPES));
                Search.m_lstRecTime.AddRange(lstTime.FindAll(t => Overlaps(t, Search.m_tStart, Search.m_tEnd)));
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Overlapping tracks between m_tStart and m_tEnd (recordings made twice for the same time,
        /// after the clock was set back): a recorded range is on the first track none of the
        /// ranges before it on that track overlaps.
        /// </summary>
        int Req_OverlapTrackSearch(RequestObj ReqObj)
        {
            OverlapTrack Track = (OverlapTrack)ReqObj.m_lstData[0];
            Track.m_lstTrackValue = new List<uint>();

            List<uint> lstUID = new List<uint>();
            if (Track.m_nUID != 0)
                lstUID.Add(Track.m_nUID);
            else
            {
                lock (m_dicCamera)
                    lstUID.AddRange(m_dicCamera.Keys);
            }

            foreach (uint nUID in lstUID)
            {
                List<List<SearchTime.RecordTime>> lstTracks = new List<List<SearchTime.RecordTime>>();
                foreach (SearchTime.RecordTime Time in GetRecordTimes(nUID))
                {
                    int nTrack = lstTracks.FindIndex(lst => !lst.Exists(t => Overlaps(t, Time.m_tStart, Time.m_tEnd)));
                    if (nTrack < 0)
                    {
                        nTrack = lstTracks.Count;
                        lstTracks.Add(new List<SearchTime.RecordTime>());
                    }
                    lstTracks[nTrack].Add(Time);
                    if (Overlaps(Time, Track.m_tStart, Track.m_tEnd) && !Track.m_lstTrackValue.Contains((uint)nTrack))
                        Track.m_lstTrackValue.Add((uint)nTrack);
                }
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }
    }
}
