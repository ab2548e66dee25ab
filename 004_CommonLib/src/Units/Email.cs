using System;
using System.Collections.Generic;
using CommonLib.Control;

namespace CommonLib.Units
{
    /// <summary>
    /// An e-mail rule: the SMTP account that sends, the receivers, and the cameras whose events
    /// trigger it. The event fields (m_Camera, m_CameraEventType, m_tEventTime, image) carry the
    /// event being mailed.
    /// </summary>
    [Serializable]
    public class Email : Unit
    {
        public string m_strSenderServer;
        public int m_nSMTPPort;
        public int m_bUseSSL;
        public int m_nUseAuthentication;
        public string m_strSenderID;
        public string m_strSenderPwd;
        public string m_strSenderAddr;
        public string m_strSenderName;
        public string m_strSubject;

        public List<EmailReceiver> m_lstReceiver;
        public List<EmailCC> m_lstCC;
        public List<Camera> m_lstCamera;

        public Camera m_Camera;
        public CommonLib.Control.CAMERA_EVENT_TYPE m_CameraEventType;
        public DateTime m_tEventTime;
        public byte[] m_btEventImage;
        public int m_nWidth;
        public int m_nHeight;

        public Email()
        {
            m_nType = UNIT_TYPE.EMAIL;
            m_strSenderServer = "";
            m_nSMTPPort = 25;
            m_strSenderID = "";
            m_strSenderPwd = "";
            m_strSenderAddr = "";
            m_strSenderName = "";
            m_strSubject = "";
            m_lstReceiver = new List<EmailReceiver>();
            m_lstCC = new List<EmailCC>();
            m_lstCamera = new List<Camera>();
        }

        /// <summary>
        /// Shallow copy: one per mailed event, with the rule's lists shared.
        /// </summary>
        public Email Copy()
        {
            return (Email)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class EmailReceiver : Unit
    {
        public string m_strAddress;

        public EmailReceiver()
        {
            m_strAddress = "";
        }
    }

    [Serializable]
    public class EmailCC : Unit
    {
        public string m_strAddress;

        public EmailCC()
        {
            m_strAddress = "";
        }
    }
}
