namespace CommonLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Text;

    public partial class CMailSender
    {
        /// <summary>
        /// Sends a plain-text mail through the SMTP server; szFile, when not empty, is a file
        /// attached from disk. Returns 0 when the server accepted the mail, 1 otherwise (the
        /// reason is kept for GetLastErrorMessage).
        /// </summary>
        public int SendMail(string szFrom, List<string> szTo, List<string> szCC, string szSubject, string szBody, string szFile)
        {
            return Send(szFrom, szTo, szCC, szSubject, szBody, szFile, null, 0);
        }

        /// <summary>
        /// As above, with the attachment taken from memory: the first nLength bytes of btImage,
        /// named szFile. Without bytes, a name or a length nothing is attached.
        /// </summary>
        public int SendMail(string szFrom, List<string> szTo, List<string> szCC, string szSubject, string szBody, string szFile, byte[] btImage, int nLength)
        {
            return Send(szFrom, szTo, szCC, szSubject, szBody, szFile, btImage, nLength);
        }

        private int Send(string szFrom, List<string> szTo, List<string> szCC, string szSubject, string szBody, string szFile, byte[] btImage, int nLength)
        {
            try
            {
                using (MailMessage message = new MailMessage())
                {
                    message.From = new MailAddress(szFrom);
                    foreach (string to in szTo)
                    {
                        if (!string.IsNullOrEmpty(to))
                            message.To.Add(to);
                    }
                    foreach (string cc in szCC)
                    {
                        if (!string.IsNullOrEmpty(cc))
                            message.CC.Add(cc);
                    }
                    message.Subject = szSubject;
                    message.SubjectEncoding = Encoding.UTF8;
                    message.Body = szBody;
                    message.BodyEncoding = Encoding.UTF8;
                    message.IsBodyHtml = false;

                    if (!string.IsNullOrEmpty(szFile))
                    {
                        if (btImage != null && nLength > 0)
                            message.Attachments.Add(new Attachment(new MemoryStream(btImage, 0, nLength), szFile, "image/jpeg"));
                        else if (btImage == null && File.Exists(szFile))
                            message.Attachments.Add(new Attachment(szFile));
                    }

                    SmtpClient client = new SmtpClient(m_szSmtpServer, m_nPortNo);
                    client.EnableSsl = m_bUseSSL;
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    if (m_bUseAuthentication)
                        client.Credentials = new NetworkCredential(m_szID, m_szPW);
                    else
                        client.Credentials = m_Credential;
                    client.Send(message);
                }
                m_szErrorMessage = "";
                return 0;
            }
            catch (Exception e)
            {
                m_szErrorMessage = e.Message;
                return 1;
            }
        }
    }
}
