/*
 * Keeps a process-wide registry of media sessions and a queue of incoming frame headers. The
 * single instance is built by the static initializer, which starts the worker threads.
 * SendMediaProc drains the queue, converts each header to a MediaObj and hands it to MediaMan.
 * Sessions are added, looked up, closed and deleted under a lock on the session list, and closing
 * sends a REQ_MEDIA_CLOSE request through DeviceCenter. Clearing the static m_bMediaThread flag
 * through Release, Destroy or Dispose ends the SendMediaProc loop at its next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace DllMediaMan
{
    partial class MediaCenter : IDisposable
    {
        private unsafe xns_video_header2_tag* m_pVideo;  

        /// <summary>
        /// Session registry. Every access in this class locks the list object itself, and lookups
        /// match either on media ID or on video UID plus stream type.
        /// </summary>
        public List<MediaSession> m_lstMedia;
        public CommonLib.BANDWIDTH_TYPE m_nBandWidthType;

        /// <summary>
        /// Frames waiting to be forwarded. Access is guarded by locking the queue object, and
        /// SendMediaProc takes the frames in arrival order.
        /// </summary>
        public Queue<MediaHeader> m_lstMediaObj;
        public Thread m_OnMediaThread;
        public Thread m_OnTimerThread;             

        /// <summary>
        /// Static, so one flag controls the loop of the sole instance. SendMediaProc reads it on
        /// each pass without a lock.
        /// </summary>
        public static bool m_bMediaThread = false;

        /// <summary>
        /// Created by the type initializer, so the first use of MediaCenter already starts both
        /// threads.
        /// </summary>
        public static MediaCenter m_Instance = new MediaCenter();
        public int m_tCurTimePre;

        private MediaCenter()
        {
            this.m_lstMedia = new List<MediaSession>();
            this.m_lstMediaObj = new Queue<MediaHeader>();            
            // Set before the threads start, so both worker loops are entered.
            m_bMediaThread = true;
            this.m_OnMediaThread = new Thread(new ThreadStart(this.SendMediaProc));
            this.m_OnMediaThread.Start();
            this.m_OnTimerThread = new Thread(new ThreadStart(this.OnTimer));
            this.m_OnTimerThread.Start();
            m_tCurTimePre = 0;
        }

        private void Destroy()
        {
            MediaCenter.m_bMediaThread = false;
        }
        public static MediaCenter GetInstance()
        {
            return m_Instance;
        }

        /// <summary>
        /// Only clears the run flag. It does not wait for the threads, empty the queue or clear the
        /// session list.
        /// </summary>
        public static void Release()
        {
            m_bMediaThread = false;
        }

        /// <summary>
        /// Any existing session with the same agent media ID is closed first, which also sends a
        /// close request to the device, so a media ID appears at most once after this returns. That
        /// lookup and close run before the lock is taken.
        /// </summary>
        public MediaSession AddMediaSession(CommonLib.Control.MediaReq MedReq)
        {
            MediaSession pMedia = GetMediaSession(MedReq.m_nAgentMID);
            if( pMedia != null ) {
                CloseMediaSession(pMedia.m_nMediaID);
            }

            Monitor.Enter(this.m_lstMedia);
            try {
            pMedia = new MediaSession();
            byte[] pOID = pMedia.m_aOID;
            // Copies as many bytes as the new session's OID buffer holds. A shorter request OID
            // makes BlockCopy throw, and the finally block still releases the lock.
            Buffer.BlockCopy(MedReq.m_aOID, 0, pOID, 0, pOID.Length);
            pMedia.m_nDeviceUID = MedReq.m_nParentUID;
            pMedia.m_nUID = MedReq.m_nUID;
            pMedia.m_nMediaID = MedReq.m_nAgentMID;
            pMedia.m_nVideoUID = MedReq.m_nVideoUID;
            pMedia.m_nStreamType = MedReq.m_nStreamType;

            if( MedReq.m_nStreamType == CommonLib.STREAM_TYPE.STRM_TYPE_VIDEO ) {

                CommonLib.Units.Unit pUnit = DeviceCenter.GetInstance().GetUnitWithUID(MedReq.m_nUID);
                // This is an exact type comparison, so a subclass of Camera is not matched. Each
                // flag becomes true for any non-zero value.
                if( pUnit != null  && pUnit.GetType() == typeof(CommonLib.Units.Camera)) {
                    pMedia.m_bCovert = (((CommonLib.Units.Camera)pUnit).m_bCovert == 0) ? false : true;
                    pMedia.m_bVideoOn = (((CommonLib.Units.Camera)pUnit).m_bVideoOn == 0) ? false : true;
                    pMedia.m_bAudioOn = (((CommonLib.Units.Camera)pUnit).m_bAudioOn == 0) ? false : true;
                }
            }

            this.m_lstMedia.Add(pMedia);
            } finally {
                Monitor.Exit(this.m_lstMedia);
            }

            return pMedia;
        }

        /// <summary>
        /// Returns the first match or null. The lock is released before returning, so the caller
        /// uses the session without holding any lock.
        /// </summary>
        public MediaSession GetMediaSession(UInt32 nVideoUID, CommonLib.STREAM_TYPE nType)
        {
            Monitor.Enter(this.m_lstMedia);

            foreach (MediaSession pMedia in this.m_lstMedia) {
                if (pMedia.m_nVideoUID == nVideoUID && pMedia.m_nStreamType == nType) {
                    Monitor.Exit(this.m_lstMedia);
                    return pMedia;
                }
            }
            Monitor.Exit(this.m_lstMedia);
            return null;
        }

        public MediaSession GetMediaSession(UInt32 nMediaID)
        {
            Monitor.Enter(this.m_lstMedia);
            
            foreach (MediaSession pMedia in this.m_lstMedia) {
                if (pMedia.m_nMediaID == nMediaID) {
                    Monitor.Exit(this.m_lstMedia);
                    return pMedia;
                }
            }
            Monitor.Exit(this.m_lstMedia);
            return null;
        }

        /// <summary>
        /// Zeroes the recording start time of every video session and leaves audio sessions
        /// untouched.
        /// </summary>
        public void MediaSessionTimeChanged()
	    {
            Monitor.Enter(this.m_lstMedia);

            foreach (MediaSession pMedia in this.m_lstMedia) {
                if (pMedia.m_nStreamType == CommonLib.STREAM_TYPE.STRM_TYPE_VIDEO) {
                    pMedia.m_nStartRecTime = 0;
                }
            }
            Monitor.Exit(this.m_lstMedia);
	    }

        /// <summary>
        /// Returns -1 if no session has this ID, otherwise 0. The session is removed from the list
        /// before the close request is sent, using values copied into the request.
        /// </summary>
        public int CloseMediaSession(UInt32 nMediaID)
        {
            MediaSession pMedia = GetMediaSession(nMediaID);
            int nRet;
            if (pMedia == null) {
                nRet = -1;
            }
            else {
                CommonLib.RequestObj pReq = new CommonLib.RequestObj();
                CommonLib.Control.MediaReq pCtrl = new CommonLib.Control.MediaReq();
                pCtrl.m_nParentUID = pMedia.m_nDeviceUID;
                pCtrl.m_nUID = pMedia.m_nUID;
                pCtrl.m_nVideoUID = pMedia.m_nVideoUID;
                pCtrl.m_nAgentMID = pMedia.m_nMediaID;
                pCtrl.m_nStreamType = pMedia.m_nStreamType;
                pReq.m_nCommand = CommonLib.REQ_TYPE.REQ_MEDIA_CLOSE;
                pReq.m_nSeqID = DeviceCenter.GetInstance().GetNextSeqID();
                pReq.m_lstData.Add(pCtrl);
                pCtrl.m_nParentUID = pMedia.m_nDeviceUID;
                pCtrl.m_nUID = pMedia.m_nUID;
                pCtrl.m_nVideoUID = pMedia.m_nVideoUID;
                pCtrl.m_nStreamType = pMedia.m_nStreamType;
                DeleteMediaSession(nMediaID);
                DeviceCenter.GetInstance().Req_MediaClose(pReq);
                nRet = 0;
            }
            return nRet;
        }

        public int DeleteMediaSession(UInt32 nVideoUID, CommonLib.STREAM_TYPE nType)
        {
            // The nested GetMediaSession call locks the same object again. Monitor is reentrant
            // per thread, so this does not block, and the lookup and removal happen as one step.
            Monitor.Enter(this.m_lstMedia);

            MediaSession pMedia = GetMediaSession(nVideoUID, nType);
            if (pMedia == null) {
                Monitor.Exit(this.m_lstMedia);
                return -1;
            }
            this.m_lstMedia.Remove(pMedia);
            Monitor.Exit(this.m_lstMedia);
            return 0;
        }

        public int DeleteMediaSession(UInt32 nMediaID)
        {
            Monitor.Enter(this.m_lstMedia);            

            MediaSession pMedia = GetMediaSession(nMediaID);
            if (pMedia == null) {
                Monitor.Exit(this.m_lstMedia);
                return -1;
            }
            this.m_lstMedia.Remove(pMedia);
            Monitor.Exit(this.m_lstMedia);
            return 0;
        }

        /// <summary>
        /// The count is read once without the lock. Each pass re-locks, re-checks for an empty
        /// list, takes the head item and removes it. If other threads have emptied the list, the
        /// loop ends early. Close requests are sent after the lock is released.
        /// </summary>
        public void DeleteAllMediaSession()
        {
            for (int nI = this.m_lstMedia.Count - 1; nI >= 0; nI--) {
                Monitor.Enter(this.m_lstMedia);
                if (this.m_lstMedia.Count == 0) {
                    Monitor.Exit(this.m_lstMedia);
                    break;
                }
                MediaSession pMedia = this.m_lstMedia[0];
                this.m_lstMedia.RemoveAt(0);
                Monitor.Exit(this.m_lstMedia);
                CommonLib.RequestObj pReq = new CommonLib.RequestObj();
                CommonLib.Control.MediaReq pCtrl = new CommonLib.Control.MediaReq();
                pReq.m_nCommand = CommonLib.REQ_TYPE.REQ_MEDIA_CLOSE;
                pReq.m_nSeqID = DeviceCenter.GetInstance().GetNextSeqID();
                pReq.m_lstData.Add(pCtrl);
                pCtrl.m_nParentUID = pMedia.m_nDeviceUID;
                pCtrl.m_nUID = pMedia.m_nUID;
                pCtrl.m_nVideoUID = pMedia.m_nVideoUID;
                pCtrl.m_nAgentMID = pMedia.m_nMediaID;
                pCtrl.m_nStreamType = pMedia.m_nStreamType;
                DeviceCenter.GetInstance().Req_MediaClose(pReq);
            }
        }

        /// <summary>
        /// Polls the queue. When an item exists, it is dequeued under the lock and converted
        /// outside it, so producers are not blocked during conversion. An empty queue costs a 1 ms
        /// sleep. A header with a video pointer is treated as video even if it also has an audio
        /// pointer, and null converter results are dropped.
        /// </summary>
        public unsafe void SendMediaProc()
        {
          while(m_bMediaThread) {
                Monitor.Enter(this.m_lstMediaObj);
                if (this.m_lstMediaObj.Count > 0) {
                    MediaHeader pMov = this.m_lstMediaObj.Peek();
                    this.m_lstMediaObj.Dequeue();
                    Monitor.Exit(this.m_lstMediaObj);
                    if (pMov.m_pVideo != null) {
                        CommonLib.MediaObj pMedObj = ConvVideoMediaObj(pMov);
                        if (pMedObj != null) {
                            MediaMan.GetInstance().OnMediaEx(pMedObj);
                        }
                    }
		            else if (pMov.m_pAudio != null) {
                        CommonLib.MediaObj pMedObj = ConvAudioMediaObj(pMov);
                        if (pMedObj != null) {
                            MediaMan.GetInstance().OnMediaEx(pMedObj);
                        }
		            }
		            // Skips the sleep so a backlog is drained without delay.
		            continue;
	            }
                Monitor.Exit(this.m_lstMediaObj);
	            Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Only the disposing path clears the run flag. A false argument does nothing.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing) {
                Destroy();
            }
        }

        //// Implemented Dispose!
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
