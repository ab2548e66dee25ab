/*
 * Holds SMTP settings for sending mail. The constructor that takes a server name starts with port
 * 25, SSL off and the default network credentials, and the setters change the port, the SSL flag
 * and a login. The five-argument SendMail forwards to an overload that also takes a file name.
 */
namespace CommonLib
{
    using System;
    using System.Collections.Generic;    
    using System.Runtime.InteropServices;
    using System.Net.Mail;
    using System.Net;

    public partial class CMailSender : IDisposable
    {
        private int m_nPortNo;
        private bool m_bUseSSL;
        private bool m_bUseAuthentication;
        private string m_szID;
        private string m_szPW;
        private string m_szSmtpServer;
        private string m_szErrorMessage;
        
        ICredentialsByHost m_Credential;        

        public CMailSender(string szSmtpServer)
        {
            this.m_szSmtpServer = szSmtpServer;
            this.m_nPortNo = 25;
            this.m_bUseSSL = false;
            m_szErrorMessage = "";
            this.m_Credential = CredentialCache.DefaultNetworkCredentials;            
        }

        /// <summary>
        /// Leaves every field at its default, so the port is 0 and both the server and the error
        /// message are null.
        /// </summary>
        public CMailSender()
        {

        }

        public void SetSmtpServer(string szSmtpServer)
        {
        }

        public void SetPortNumber(int nPortNo)
        {
            this.m_nPortNo = nPortNo;
        }

        public void SetCredentials(string szID, string szPassword)
        {
            this.m_szID = szID;
            this.m_szPW = szPassword;
            // Storing a login also turns on m_bUseAuthentication, and nothing shown here turns it
            // off again.
            this.m_bUseAuthentication = true;
        }

        public void SetUeSSL([MarshalAs(UnmanagedType.U1)] bool bUseSSL)
        {
            this.m_bUseSSL = bUseSSL;
        }

        public int SendMail(string szFrom, List<string> szTo, List<string> szCC, string szSubject, string szBody)
        {
            // Forwards the call with an empty file name.
            string szFile = "";
            return SendMail(szFrom, szTo, szCC, szSubject, szBody, szFile);
        }

        public string GetLastErrorMessage()
        {
            // The constructor that takes a server name starts this value as "".
            return m_szErrorMessage;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
