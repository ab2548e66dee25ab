/*
 * Event argument types for e-mail changes: one carries a list of addresses, the other a single
 * receiver address.
 */
using System;
using System.Collections.Generic;

namespace SETUP_UI.Common
{		
	public class UserEmailAddressAddEventArg : EventArgs
    {
        private List<string> mailList = new List<string>();
    
        public void EmailAddress(string[] Email)
        {
            // Clearing first makes each call replace the list; MailAddress hands out this same
            // list object.
            mailList.Clear();
            foreach (string mail in Email)
            {
                mailList.Add(mail);
            }
        }

        public List<string> MailAddress()
        {
            return mailList;
        }
	}

    public class SetEmailRecieverAddressEventArg : EventArgs
    {
        public string EmailAddress { get; set; }
    }
}
