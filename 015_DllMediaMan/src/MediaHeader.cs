/*
 * Carries one queued frame: a native video or audio header pointer, along with its frame bytes,
 * media ID and timestamp. Clear and Dispose free the native headers through Module1.delete.
 */
using System;

namespace DllMediaMan
{
    class MediaHeader : IDisposable
    {
        public UInt32 m_nMID;
        public unsafe xns_video_header2_tag* m_pVideo;
        public unsafe xns_audio_header2_tag* m_pAudio;
        public byte[] m_btFrameData;
        public Int64 m_i64Time;

        public unsafe MediaHeader(){
            this.m_pVideo=null;
            this.m_pAudio=null;
            this.m_nMID = 0;
            this.m_i64Time = 0;
        }
        private void Destroy(){
            Clear();
        }

        /// <summary>
        /// Each pointer is set to null after freeing, so calling Clear or Dispose again does not
        /// free it twice.
        /// </summary>
        public unsafe void Clear()
        {
            if( this.m_pVideo != null ) {
                Module1.delete((void*)this.m_pVideo);
            }
            this.m_pVideo = null;
            if( this.m_pAudio != null ) {
                Module1.delete((void*)this.m_pAudio);
            }
            this.m_pAudio = null;
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing)
        {
            if( bDisposing ) {
                Clear();
            }
        }

        //// Implemented Dispose!
        public void Dispose(){
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
