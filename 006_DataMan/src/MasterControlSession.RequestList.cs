/*
 * Handles responses that the master control session receives for pending requests, by command and
 * then sub-command. A live video-switch-setting response, or an email camera-alarm response whose
 * item is itself the alarm entry, hands that item to RemoveFromList. A camera-type item instead
 * looks up the matching alarm entry in the shared _requestList and hands that entry on. Every
 * other command or sub-command is ignored.
 */
using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.Interfaces;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
	internal sealed class MasterControlSession : ControlSession
	{
		/// <summary>
		/// The commandID and subCommandID passed in are reused for items removed directly. Entries
		/// found in the list are removed under the fixed EMAIL command and the same alarm
		/// sub-command.
		/// </summary>
		public override void ProcessResponse(VNP_BASE_UNIT item, VNPE_COMMAND_ID commandID, VNPE_SUB_COMMAND_ID subCommandID)
		{
			switch (commandID)
			{
				case VNPE_COMMAND_ID.VNPE_COMMAND_ID_LIVE:
					switch (subCommandID)
					{
						case VNPE_SUB_COMMAND_ID.VNPE_GET_VIDEO_SWITCH_SETTING:
							RemoveFromList(item, commandID, subCommandID);
							break;
					}
					break;

				case VNPE_COMMAND_ID.VNPE_COMMAND_ID_EMAIL:
					switch (subCommandID)
					{
						case VNPE_SUB_COMMAND_ID.VNPE_GET_CAMERA_ALARM:
							VNP_BASE_UNIT camera = item;
							// A camera item stands for its alarm entry. The first list entry of
							// type CAMERA_ALARM with the same parent_p_uid is the one removed.
							if (item.type == (byte)VNPE_OFFLINE_TYPE.VNPE_OFFLINE_TYPE_CAMERA)
							{
								VNP_BASE_UNIT camera_alarm = _requestList.Find(
									delegate(VNP_BASE_UNIT unit)
									{
										return (unit.type == (byte)VNPE_OFFLINE_TYPE.VNPE_OFFLINE_TYPE_CAMERA_ALARM) && (camera.parent_p_uid == unit.parent_p_uid); 
									});
								// List.Find returns null when no entry matches, and then nothing
								// is removed.
								if (camera_alarm != null)
								{
									RemoveFromList(camera_alarm, VNPE_COMMAND_ID.VNPE_COMMAND_ID_EMAIL, VNPE_SUB_COMMAND_ID.VNPE_GET_CAMERA_ALARM);
								}
							}
							else if (item.type == (byte)VNPE_OFFLINE_TYPE.VNPE_OFFLINE_TYPE_CAMERA_ALARM)
							{
								RemoveFromList(item, commandID, subCommandID);
							}
							break;

						case VNPE_SUB_COMMAND_ID.VNPE_GET_CAMERA_ALARM_EX:
							VNP_BASE_UNIT camera_ex = item;
							if (item.type == (byte)VNPE_OFFLINE_TYPE.VNPE_OFFLINE_TYPE_CAMERA)
							{
								VNP_BASE_UNIT camera_alarm = _requestList.Find(
									delegate(VNP_BASE_UNIT unit)
									{
										// The extended variant matches on a different key. The
										// entry's email_uid, read through the
										// VNP_EMAIL_CAMERA_ALARM view, must equal the camera
										// item's uid rather than a shared parent_p_uid.
										return (unit.type == (byte)VNPE_OFFLINE_TYPE.VNPE_OFFLINE_TYPE_CAMERA_ALARM_EX) && (((VNP_EMAIL_CAMERA_ALARM)unit).email_uid == camera_ex.uid); 
									});
								if (camera_alarm != null)
								{
									RemoveFromList(camera_alarm, VNPE_COMMAND_ID.VNPE_COMMAND_ID_EMAIL, VNPE_SUB_COMMAND_ID.VNPE_GET_CAMERA_ALARM_EX);
								}
							}
							else if (item.type == (byte)VNPE_OFFLINE_TYPE.VNPE_OFFLINE_TYPE_CAMERA_ALARM_EX)
							{
								RemoveFromList(item, commandID, subCommandID);
							}
							break;
					}
					break;
			}
		}
	}
}
