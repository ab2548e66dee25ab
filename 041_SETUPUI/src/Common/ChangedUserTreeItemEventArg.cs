/*
 * Event data describing a selected user tree item: its uid, type string and name, plus a second
 * uint, SelectItem_l_Uid.
 */
using System;

namespace SETUP_UI.Common
{
    public class ChangedUserTreeItemEventArg : EventArgs
    {
        public uint SelectItemUid
        {
            get;
            set;
        }

        public string SelectItemType
        {
            get;
            set;
        }

        public string SelectItemName
        {
            get;
            set;
        }

        public uint SelectItem_l_Uid
        {
            get;
            set;
        }
    }

}
