using System.Collections.Generic;

namespace DllStrgSystemMan
{
    /// <summary>
    /// Event bookkeeping of one camera: the tick (ms) each kind of event was last passed on, so a
    /// camera's repeated events are passed on at most once per m_nEventDuration seconds.
    /// </summary>
    class ObjectStatus
    {
        public uint m_nUID;
        public uint m_nEventDuration;
        public uint m_nMotionEventTime;
        public uint m_nAudioDetectionTime;
        public uint m_nFaceDetectionOccurEventTime;
        public uint m_nVideoLossEventTime;
        public uint m_nIVEventTime;
        public uint[] m_arAlarmEventTime = new uint[8];
    }

    /// <summary>
    /// The ObjectStatus of every camera, keyed by camera UID.
    /// </summary>
    class ObjectStatusCenter
    {
        private readonly Dictionary<uint, ObjectStatus> m_dicStatus = new Dictionary<uint, ObjectStatus>();

        public void AddStatus(ObjectStatus Status)
        {
            lock (m_dicStatus)
                m_dicStatus[Status.m_nUID] = Status;
        }

        public void UpdateStatus(ObjectStatus Status)
        {
            lock (m_dicStatus)
                m_dicStatus[Status.m_nUID] = Status;
        }

        public ObjectStatus GetStatus(uint nUID)
        {
            lock (m_dicStatus)
            {
                ObjectStatus Status;
                return m_dicStatus.TryGetValue(nUID, out Status) ? Status : null;
            }
        }

        public void DeleteStatus(uint nUID)
        {
            lock (m_dicStatus)
                m_dicStatus.Remove(nUID);
        }

        public void DeleteAllStatus()
        {
            lock (m_dicStatus)
                m_dicStatus.Clear();
        }
    }

    /// <summary>
    /// Counters of the frames handed to MediaProvider.SendMedia (diagnostics).
    /// </summary>
    static class MediaCounter
    {
        public static long nSendMediaCallCount;
        public static long nEnqueuedMediaCount;
    }
}
