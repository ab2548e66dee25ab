/*
 * Property container that joins a user and a group, with their names and identifiers, to an e-mail
 * address and its identifier, plus a number No.
 */
using System.Windows;
namespace SETUP_UI.EventSetup.EMail
{
    public class UserMailSource
    {
        public int No { get; set; }
        public string UserName { get; set; }
        public uint EmailUid { get; set; }
        public uint UserUid { get; set; }
        public uint GroupUid { get; set; }
        public string Groupname { get; set; }
        public string EmailAddr { get; set; }
    }
}
