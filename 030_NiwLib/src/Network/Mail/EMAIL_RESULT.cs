/*
 * Result codes for email operations; SUCCESS is the zero default.
 */
using System.Net.Mail;

namespace NiwLib.Network.Mail
{
    public enum EMAIL_RESULT
    {
        SUCCESS,
        EMAIL_FORMAT_ERROR,
        SMTP_SEND_FAILURE,
        SMTP_SERVER_NOT_DEFINE,
        UNKNOWN_ERROR
    };
}
