/*
 * Event data carrying the index, name, uid and type string of a register tree item.
 */
using System;

namespace SETUP_UI.Common
{
    public class ChangedRegisterTreeItemEventArg : EventArgs
    {
        public int TreeItemIndex{get;set;}

        public string TreeItemName { get; set; }

        public uint TreeItemUid { get; set; }

        public string TreeItemType { get; set; }


    }
}
