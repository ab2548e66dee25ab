/*
 * Keeps the To and Cc address lists for e-mail setup as static observable collections, shared by
 * every instance. Each Set method replaces a whole list from a semicolon-separated string. Each
 * Delete method removes one address.
 */
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;

namespace SETUP_UI.EventSetup.EMail
{
    public class EmailAddressData
    {
        /// <summary>
        /// Static, so every EmailAddressData instance and anything bound to these lists see the
        /// same contents.
        /// </summary>
        public static ObservableCollection<string> MailToAddressCollection = new ObservableCollection<string>();
        public static ObservableCollection<string> MailCcAddressCollection = new ObservableCollection<string>();

        public void SetToAddressValue(string ToAddress)
        {
            // Clearing first means each call replaces the list rather than appending to it.
            MailToAddressCollection.Clear();

            string[] strSpilt = ToAddress.Split(';');

            foreach (string value in strSpilt)
            {
                string newValue = value.Trim();

                if (newValue != "")
                    MailToAddressCollection.Add(newValue);
            }
        }

        public void SetCcAddressValue(string CcAddress)
        {
            MailCcAddressCollection.Clear();

            string[] strSpilt = CcAddress.Split(';');

            foreach (string value in strSpilt)
            {
                string newValue = value.Trim();

                if (newValue != "")
                    MailCcAddressCollection.Add(newValue);
            }
        }

        public void DeleteToAddressValue(string ToAddress)
        {
            // Removes only the first exact string match and does nothing if the address is absent.
            MailToAddressCollection.Remove(ToAddress);
        }

        public void DeleteCcAddressValue(string CcAddress)
        {
            MailCcAddressCollection.Remove(CcAddress);
        }
    }
}
