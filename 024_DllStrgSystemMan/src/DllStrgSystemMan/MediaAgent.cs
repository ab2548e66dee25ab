/*
 * Keeps the media sessions opened against one video source and routes close requests and events
 * for them. Each MediaToken records which manager asked for a media ID, by which protocol, stream
 * and profile; AddMediaToken inserts or overwrites a token by media ID, and the lookup, delete and
 * count methods search the same list. Req_MediaClose drops a token and answers through
 * Res_MediaClose; once the last token of an opened media is gone, it also forwards the close to
 * the TCP or RTP input manager. The Evt_MediaEvent overloads send one event to each token's
 * requesting manager. All token work locks the m_lstToken list itself.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using CommonUtil;


namespace DllStrgSystemMan
{
    /// <summary>
    /// One media session handed out for this agent, keyed by m_nMediaID; the defaults (TCP, no
    /// stream, CFG_MAN, profile 1) apply only until AddMediaToken overwrites every field from the
    /// request.
    /// </summary>
    class MediaToken
    {
        public uint m_nDeviceUID;
        public uint m_nCameraUID;
        public uint m_nVideoUID;
        public uint m_nMediaID;
        /// <summary>
        /// Set only for UDP multicast sessions and 0 otherwise, so a nonzero value implies the
        /// multicast protocol.
        /// </summary>
        public uint m_nMulticastMID;

        public CLIENT_PROTOCOL_TYPE m_nPtclType;
        public STREAM_TYPE          m_nStreamType;
        /// <summary>
        /// Manager that asked for this session; the Evt_MediaEvent overloads address each event to
        /// this manager only.
        /// </summary>
        public MAN_TYPE             m_nReqMan;
        public int                  m_nProfileID;

        public MediaToken()
        {
            m_nDeviceUID        = 0;
            m_nCameraUID        = 0;
            m_nVideoUID         = 0;
            m_nMediaID          = 0;
            m_nMulticastMID     = 0;
            m_nPtclType         = CLIENT_PROTOCOL_TYPE.CLIENT_PTCL_TCP;
            m_nStreamType       = STREAM_TYPE.STREAM_NONE;
            m_nReqMan           = MAN_TYPE.CFG_MAN;
            m_nProfileID        = 1;
        }
    }

    partial class MediaAgent : IDisposable
    {
        /// <summary>
        /// Allocated as 10 zero bytes by the constructor; nothing shown here fills it.
        /// </summary>
        public byte[]       m_btUID;
        public uint         m_nUID;
        public uint         m_nDeviceUID;
        public uint         m_nVideoUID;
        public uint         m_nAgentMID;
        public uint         m_nMulticastMID;
        public string       m_strMulticastAddress;
        public UInt16       m_nMulticastPort;
        public UInt16       m_nTtl;
        public STREAM_TYPE  m_nStreamType;

        /// <summary>
        /// Cleared by DeleteAllMediaToken and by Req_MediaClose when the last token goes; while
        /// true, closing the last token also sends a close to the input manager.
        /// </summary>
        public bool         m_bMediaOpened;
        public bool         m_bCovert; // 숨김연계영상
        public bool         m_bVideoLoss;
        public bool         m_bVideoOn;
        public bool         m_bAudioOn;
        

        //비디오, 오디오 받은 시간 기록
        public uint         m_tLastMediaReceived;       //마지막 수신시간
        public bool         m_bMediaAccessError;
        public uint         m_tLastMediaReceivedVideo;  //카메라에 마지막 받은 비디오 시간
        public uint         m_tLastMediaReceivedAudio;  //카메라에 마지막 받은 오디오 시간

        /// <summary>
        /// Sessions held by this agent; it is also the lock object for every token method and for
        /// Lock/UnLock.
        /// </summary>
        public List<MediaToken> m_lstToken;

        public MediaAgent()
        {
            m_nUID              = 0;
            m_nDeviceUID        = 0;
            m_nVideoUID         = 0;
            m_nAgentMID         = 0;
            m_nMulticastMID     = 0;
            m_nTtl              = (UInt16)DEF_NETWORK.DEFAULT_MULTICAST_TTL;
            m_nStreamType       = STREAM_TYPE.STREAM_NONE;
            m_bMediaOpened      = false;
            m_bCovert           = false;
            m_bVideoLoss        = false;
            m_bVideoOn          = false;
            m_bAudioOn          = false;
            m_tLastMediaReceived = 0;
            m_bMediaAccessError = false;

            m_btUID = new byte[10];

            m_lstToken = new List<MediaToken>();
            
            m_tLastMediaReceivedVideo = 0;
            m_tLastMediaReceivedAudio = 0;

        }

        //
        // Media Control
        //
        public int AddMediaToken( MediaReq MedReq, MAN_TYPE nReqMan )
        {
            lock( m_lstToken )
            {
                MediaToken mToken = GetMediaToken( MedReq.m_nMediaID );
                if( mToken == null)
                {
                    mToken = new MediaToken();

                    mToken.m_nDeviceUID     = MedReq.m_nParentUID;
                    mToken.m_nCameraUID     = MedReq.m_nUID;
                    mToken.m_nVideoUID      = MedReq.m_nVideoUID;
                    mToken.m_nMediaID       = MedReq.m_nMediaID;
                    mToken.m_nStreamType    = MedReq.m_nStreamType;
                    mToken.m_nPtclType      = MedReq.m_nPtclType;
                    mToken.m_nReqMan        = nReqMan;
                    mToken.m_nMulticastMID  = (MedReq.m_nPtclType == CLIENT_PROTOCOL_TYPE.CLIENT_PTCL_UDP_MULTICAST) ? MedReq.m_nMulticastMID : 0;
                    mToken.m_nProfileID     = MedReq.m_nProfileID;

                    m_lstToken.Add( mToken );
                }
                else
                {
                    mToken.m_nDeviceUID     = MedReq.m_nParentUID;
                    mToken.m_nCameraUID     = MedReq.m_nUID;
                    mToken.m_nVideoUID      = MedReq.m_nVideoUID;
                    mToken.m_nMediaID       = MedReq.m_nMediaID;
                    mToken.m_nStreamType    = MedReq.m_nStreamType;
                    mToken.m_nPtclType      = MedReq.m_nPtclType;
                    mToken.m_nReqMan        = nReqMan;
                    mToken.m_nMulticastMID  = (MedReq.m_nPtclType == CLIENT_PROTOCOL_TYPE.CLIENT_PTCL_UDP_MULTICAST) ? MedReq.m_nMulticastMID : 0;
                    mToken.m_nProfileID     = MedReq.m_nProfileID;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 when a token with this media ID was removed, -1 when none matched; removing
        /// inside the foreach is possible only because the method returns at once, before the
        /// enumerator advances.
        /// </summary>
        public int DeleteMediaToken( uint nMediaID )
        {
            lock( m_lstToken )
            {
                foreach( MediaToken Token in m_lstToken )
                {
                    if( Token.m_nMediaID == nMediaID )
                    {
                        m_lstToken.Remove( Token );
                        return 0;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Also clears m_bMediaOpened under the same lock, so a later Req_MediaClose only answers
        /// the requester and sends nothing to the input manager.
        /// </summary>
        public int DeleteAllMediaToken( )
        {
            lock( m_lstToken )
            {
                m_bMediaOpened = false;
                m_lstToken.Clear();
            }

            return 0;
        }

        public MediaToken GetMediaToken( uint nMediaID )
        {
            lock( m_lstToken )
            {
                foreach( MediaToken Token in m_lstToken )
                {
                    if( Token.m_nMediaID == nMediaID )
                        return Token;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the count without taking the list lock, unlike the other token methods.
        /// </summary>
        public int GetMediaTokenCount()
        {
            return m_lstToken.Count;
        }

        /// <summary>
        /// Counts only UDP multicast tokens; for example, tokens of TCP, multicast and multicast
        /// give 2.
        /// </summary>
        public int GetMediaMulticastTokenCount()
        {
            int nCnt = 0;
            lock( m_lstToken )
            {
                foreach( MediaToken Token in m_lstToken )
                {
                    if( Token.m_nPtclType == CLIENT_PROTOCOL_TYPE.CLIENT_PTCL_UDP_MULTICAST )
                        nCnt++;
                }
            }

            return nCnt;
        }

        public void SetMulticastInfo( uint nMulticastMID, string strAddress, UInt16 nPort, UInt16 nTtl )
        {
            m_nMulticastMID         = nMulticastMID;
            m_nMulticastPort        = nPort;
            m_nTtl                  = nTtl;
            m_strMulticastAddress   = Utility.SolralixFormat( strAddress );
        }

        public bool IsValidMediaID( uint nMediaID )
        {
            lock( m_lstToken )
            {
                foreach( MediaToken Token in m_lstToken )
                {
                    if( Token.m_nMediaID == nMediaID )
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns -1 with no response when the request carries no data or names an unknown media
        /// ID; for an unknown ID it sets E_INVALID_PARAMETER first.
        /// </summary>
        public int Req_MediaClose( RequestObj ReqObj )
        {
            if( ReqObj.m_lstData.Count == 0 )
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            if( !IsValidMediaID( MedReq.m_nMediaID ) )
            {
                ReqObj.m_nResCode = RES_CODE.E_INVALID_PARAMETER;
                return -1;
            }

            // Stamps this agent's media ID into the request before it is answered or forwarded.
            MedReq.m_nAgentMID = m_nAgentMID;
            DeleteMediaToken( MedReq.m_nMediaID );

            Unit ParentUnit = StrgSystemMan.GetInstance().GetUnitWithUID( MedReq.m_nUID );
            if( ParentUnit != null )
                NVRUtil.OutputDebugString(1, this, Utility.SolralixFormat("[REQ]-2--- CMD[{0}],SUB_CMD[{1}],UID[{2}],NAME[{3}],MID[{4}],Seq[{5}],AMID[{6}],VID[{7}],TOKEN_NUM[{8}], MediaAgent", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ParentUnit.m_nUID, ParentUnit.m_strName, MedReq.m_nMediaID, ReqObj.m_nSeqID, MedReq.m_nAgentMID, MedReq.m_nVideoUID, m_lstToken.Count ));

            // Only the close that empties an opened session goes on to the input manager; any
            // other close is just answered. With two viewers, the first close takes the else
            // branch and the second reaches the input.
            if (m_bMediaOpened && m_lstToken.Count == 0)
            {
                m_bMediaOpened = false;

                IManInput Input;
                // Main, MPEG and protocol streams are closed through TCP_MAN; low-rate video and
                // audio through RTP_MAN. Any other stream type, or a missing input, returns -1
                // before any response, after m_bMediaOpened has already been cleared.
                switch (MedReq.m_nStreamType)
                {
                    case STREAM_TYPE.STREAM_MAIN_VIDEO:
                    case STREAM_TYPE.STREAM_MPEG:
                    case STREAM_TYPE.STREAM_PROTOCOL:
                        {
                            Input = StrgSystemMan.GetInstance().GetInput(MAN_TYPE.TCP_MAN);
                            if (Input == null)
                                return -1;

                            break;
                        }

                    case STREAM_TYPE.STREAM_LOWRATE_VIDEO:
                    case STREAM_TYPE.STREAM_ADUIO:
                        {
                            Input = StrgSystemMan.GetInstance().GetInput(MAN_TYPE.RTP_MAN);
                            if (Input == null)
                                return -1;

                            break;
                        }
                        
                    default:
                        {
                            return -1;
                        }
                }

                // The requester is answered before the input is told to close.
                Res_MediaClose( ReqObj );

                // The forwarded copy gets a cleared requestor chain with only WAS_MAN and a fresh
                // sequence ID, so the input sees a new request rather than the caller's.
                RequestObj Req = ReqObj.Copy();
                Req.m_Requestor.Clear();
                Req.PushRequestor( MAN_TYPE.WAS_MAN, StrgSystemMan.GetInstance().GetNextSeqID() );
                Input.Request( Req );
            }
            else
            {
                Res_MediaClose( ReqObj );
            }

            return 0;
        }

        /// <summary>
        /// Expects m_lstData to hold a MediaReq at index 0. Deleting a token that is already gone
        /// just returns -1, which is ignored here.
        /// </summary>
        public int Res_MediaClose( RequestObj ResObj )
        {
            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];

            DeleteMediaToken( MedReq.m_nMediaID );

            return StrgSystemMan.GetInstance().OnResponseEx( ResObj );
        }

        public int Res_MediaControl( RequestObj ResObj )
        {
            return StrgSystemMan.GetInstance().OnResponseEx( ResObj );
        }

        /// <summary>
        /// Snapshots the tokens under the lock and sends the events after releasing it, so
        /// OnEventEx never runs while the list is held. Only tokens with the given media ID get an
        /// event.
        /// </summary>
        public int Evt_MediaEvent( EVENT_TYPE nType, uint nMediaID )
        {
            List<MAN_TYPE>  lstDest;
            EventObj        EvtObj;
            MediaToken[]    Tokens;

            lock( m_lstToken )
            {
                Tokens = new MediaToken[ m_lstToken.Count ];
                m_lstToken.CopyTo( Tokens );
            }

            for( int i = 0; i < Tokens.Length; ++i )
            {
                MediaToken Token = Tokens[ i ];
                if( nMediaID == Token.m_nMediaID )
                {
                    lstDest     = new List<MAN_TYPE>();
                    EvtObj      = new EventObj();

                    EvtObj.m_nCommand   = nType;
                    EvtObj.m_nUID       = m_nUID;
                    EvtObj.m_nParam     = (int)Token.m_nMediaID;
                    lstDest.Add( Token.m_nReqMan );
                    StrgSystemMan.GetInstance().OnEventEx( EvtObj, lstDest );
                }
            }

            return 0;
        }

        /// <summary>
        /// Sends the event to every token, one event per token, addressed to that token's
        /// requesting manager and carrying its media ID in m_nParam.
        /// </summary>
        public int Evt_MediaEvent( EVENT_TYPE nType )
        {
            List<MAN_TYPE>  lstDest;
            EventObj        EvtObj;
            MediaToken[]    Tokens;

            lock( m_lstToken )
            {
                Tokens = new MediaToken[ m_lstToken.Count ];
                m_lstToken.CopyTo( Tokens );
            }

            for( int i = 0; i < Tokens.Length; ++i )
            {
                MediaToken Token = Tokens[ i ];
                lstDest     = new List<MAN_TYPE>();
                EvtObj      = new EventObj();

                EvtObj.m_nCommand   = nType;
                EvtObj.m_nUID       = m_nUID;
                EvtObj.m_nParam     = (int)Token.m_nMediaID;
                lstDest.Add( Token.m_nReqMan );
                StrgSystemMan.GetInstance().OnEventEx( EvtObj, lstDest );
            }

            return 0;
        }

        /// <summary>
        /// Each token gets its own copy of EvtObj, so setting m_nParam per token changes neither
        /// the caller's object nor the events already sent.
        /// </summary>
        public int Evt_MediaEvent( EventObj EvtObj )
        {
            MediaToken[]    Tokens;

            lock( m_lstToken )
            {
                Tokens = new MediaToken[ m_lstToken.Count ];
                m_lstToken.CopyTo( Tokens );
            }

            for( int i = 0; i < Tokens.Length; ++i )
            {
                MediaToken              Token = Tokens[ i ];
                List<MAN_TYPE>          lstDest = new List<MAN_TYPE>();
                EventObj                EvtSubObj = EvtObj.Copy();

                EvtSubObj.m_nParam = (int)Token.m_nMediaID;
                lstDest.Add( Token.m_nReqMan );
                StrgSystemMan.GetInstance().OnEventEx( EvtSubObj, lstDest );
            }

            return 0;
        }

        /// <summary>
        /// Takes the same monitor as the token methods; each call must be paired with UnLock on the
        /// same thread, or Monitor.Exit throws.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter( m_lstToken );
        }

        public void UnLock()
        {
            Monitor.Exit( m_lstToken );
        }


        /// <summary>
        /// Only the disposing path clears the token list.
        /// </summary>
        protected virtual void Dispose( bool bDisposing )
        {
            if( bDisposing )
            {
                lock( m_lstToken )
                {
                    m_lstToken.Clear();
                }
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
    }
}
