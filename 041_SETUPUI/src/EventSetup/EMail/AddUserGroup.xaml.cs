/*
 * Row model for a user group list, holding a group name, member count and group uid as properties
 * that a list can bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common.Main;
using SETUP_UI.Common;
using SETUP_UI.Common.CommonControl;
using DataMan.Structs;

namespace SETUP_UI.EventSetup.EMail
{
	public class UserGroupSource
	{
		public string UserGroupName { get; set; }
		public int NumberofMember { get; set; }
		public uint GroupUid { get; set; }
    }



}
