/*
 * Turns a server response code and a detail code into text to show the user. MakeMessage is the
 * only public entry. It switches on the ResponseCode and hands most failure codes to a private
 * builder that switches on the Description. Each builder passes one or more English phrases to
 * message(), which looks each up through MultilingualOperation.GetTransText and stacks the results
 * line by line. Some paths skip translation and return the enum names themselves. The only shared
 * state is maxChannel, which the device-registration text reads while it is built, so it must be
 * assigned before that message is requested.
 */
using DataMan.Enumerations;
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace LangLib_SL
{
	/// <summary>
	/// Holds no state apart from maxChannel; every member is static and each call builds a new
	/// string.
	/// </summary>
	public static class MessageManager
	{
		/// <summary>
		/// Upper limit shown in the Exceed_Camera_Num text of CreateObject_Failed. It is a plain
		/// static field that stays at the default 0 until a caller assigns it, and nothing here
		/// checks or synchronizes it.
		/// </summary>
		public static int maxChannel;

		/// <summary>
		/// Joins the translated form of each phrase with "\r\n" after each one, so any non-empty
		/// result ends with a line break. For example, phrases "A" and "B" give GetTransText("A") +
		/// "\r\n" + GetTransText("B") + "\r\n". With no arguments it returns an empty string.
		/// </summary>
		private static string message(params string[] msgs)
		{
            string msg = "";
            // Phrases are translated one at a time, so each argument must be a whole lookup key
            // and not a sentence fragment.
            foreach (var item in msgs) msg += MultilingualOperation.GetTransText(item) + "\r\n";
            return msg;
		}
		/// <summary>
		/// Entry point. For CreateObject_Failed the first arg, when given, fills any "{0}"
		/// placeholder; other codes ignore args. Success codes and any unlisted code return the raw enum names as
		/// "Code\r\nDescription", which is not translated and has no trailing line break, unlike
		/// the output of message().
		/// </summary>
		public static string MakeMessage(ResponseCode resCode, Description description, params object[] args)
		{
			switch (resCode)
			{
				case ResponseCode.Authenticate_OK:
				case ResponseCode.Connect_OK:
				case ResponseCode.DisconnectThread_OK:
				case ResponseCode.CreateObject_OK:
				case ResponseCode.ChangeObject_OK:
				case ResponseCode.StartRecording_OK:
				case ResponseCode.StopRecording_OK:
				case ResponseCode.InitBookmarkSearch_OK:
				case ResponseCode.StartRemoteAccess_OK:
				case ResponseCode.KeepAlive_OK:
				case ResponseCode.RegisterClient_OK:
				case ResponseCode.AutoStorageSelection_OK:
				case ResponseCode.DownloadLogin_OK:
				case ResponseCode.DeleteRecordingFiles_OK:
				case ResponseCode.StartDayRecording_OK:
				case ResponseCode.StopDayRecording_OK:
				case ResponseCode.DownloadLogout_OK:
				case ResponseCode.BackupLogout_OK:
				case ResponseCode.SetFocus_OK:
				case ResponseCode.Test_RecordingForAutoBackup_OK:
				case ResponseCode.DeleteObject_OK:
				case ResponseCode.ConnectDevice_OK:
				case ResponseCode.OpenSetupAuth_OK:
				case ResponseCode.TreeExpand_OK:
				case ResponseCode.AutoDiskDistribution_OK:	
				case ResponseCode.ObjectList_OK:
                case ResponseCode.CloseSetupAuth_OK:
                case ResponseCode.NoProcess_OK:
                    // Success codes are reported with the raw enum names, and no translation
                    // lookup happens on this path.
                    return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.NoExecution:
					// Both lines are translated separately and joined by one "\r\n" with no
					// trailing break. The Description is not used here.
					return string.Format("{0}\r\n{1}", MultilingualOperation.GetTransText("A network error has occurred."), MultilingualOperation.GetTransText("You must restart the browser."));
                case ResponseCode.Connect_Failed: return MakeMessage_Connect_Failed(description);
				case ResponseCode.Authenticate_Failed: return MakeMessage_Authenticate_Failed(description);
                case ResponseCode.ObjectList_Failed: return MakeMessage_ObjectList_Failed(description);
				case ResponseCode.StorageServerAutoScan_Failed: return MakeMessage_StorageServerAutoScan_Failed(description);
                case ResponseCode.DeviceAutoScan_Failed: return MakeMessage_DeviceAutoScan_Failed(description);
				case ResponseCode.DeviceIpInstall_OK: return MakeMessage_DeviceIpInstall_OK(description);
                case ResponseCode.DeviceIpInstall_Failed: return MakeMessage_DeviceIpInstall_Failed(description);
                // Substitution runs on the already translated text, so only a "{0}" that survives
                // translation is filled. For example, Diff_User_MaxCnt with args {20} yields
                // "...should not exceed 20." if the translated phrase kept the placeholder. With
                // null or empty args the "{0}" stays in the text.
                case ResponseCode.CreateObject_Failed: return (args != null && args.Length > 0) ? MakeMessage_CreateObject_Failed(description).Replace("{0}", Convert.ToString(args[0])) : MakeMessage_CreateObject_Failed(description);
                case ResponseCode.DeleteObject_Failed: return MakeMessage_DeleteObject_Failed( description);
                case ResponseCode.ChangeObject_Failed: return MakeMessage_ChangeObject_Failed(description);
				case ResponseCode.ConnectDevice_Failed: return MakeMessage_DeviceConnection_Failed(description);
				case ResponseCode.StartRecording_Failed: return MakeMessage_StartRecording_Failed(description);
				case ResponseCode.StopRecording_Failed: return MakeMessage_StopRecording_Failed(description);
				// This code and the next five codes produce the same untranslated
				// "Code\r\nDescription" form as the default branch.
				case ResponseCode.Redo_StartRecording: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.Redo_StopRecording: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.InitBookmarkSearch_Failed: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.StartRemoteAccess_Failed: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.KeepAlive_Failed: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.RegisterClient_Failed: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
				case ResponseCode.TestEmail_OK: return MakeMessage_TestEmail_OK(description);
                case ResponseCode.TestEmail_Failed: return MakeMessage_TestEmail_Failed(description);
                case ResponseCode.TestDDNS_OK: return MakeMessage_TestDDNS_OK(description);
                case ResponseCode.TestDDNS_Failed: return MakeMessage_TestDDNS_Failed(description);
				case ResponseCode.DeleteRecordingFiles_Failed: return MakeMessage_DeleteRecordingFiles_Failed(description);	
				case ResponseCode.AutoDiskDistribution_Failed: return MakeMessage_AutoDiskDistribution_Failed(description);
                case ResponseCode.GetSetupAuth_Failed: return MakeMessage_GetSetupAuth_Failed(description);
				// Reached by any ResponseCode not listed above, including an integer cast to the
				// enum with no named member, for which ToString prints the number.
				default: return string.Format("{0}\r\n{1}", resCode.ToString(), description.ToString());
			}
		}

        /// <summary>
        /// Used for ConnectDevice_Failed. Each case starts with the same headline and adds a detail
        /// line, and Device_Connection_Error adds two.
        /// </summary>
        private static string MakeMessage_DeviceConnection_Failed(Description description)
		{
			switch (description)
			{
				case Description.Invalid_User_ID:      return message("Can not connect to the device.", "Can not find the user ID.");
				case Description.Invalid_Password:     return message("Can not connect to the device.", "The password is incorrect.");
				case Description.Exceed_Max_User_Cnt:  return message("Can not connect to the device.", "It exceeds the maximum number of users to add.");
				case Description.Diff_User_Login:      return message("Can not connect to the device.", "A different user has already logged in.");
				case Description.Invalid_Device:       return message("Can not connect to the device.", "The device does not exist.");
				case Description.Device_Connection_Failed: return message("Can not connect to the device.", "Check the network or device connection status.");
				case Description.Device_Connection_Error: return message("Can not connect to the device.", "A network error has occurred.", "Check the network or device connection status.");
				case Description.Invalid_Parameter:    return message("Can not connect to the device.", "At least one of the parameters is invalid.");
				case Description.Invalid_MAC_Address:  return message("Can not connect to the device.", "MAC addresses do not match.");
				case Description.DB_Query_Failed:      return message("Can not connect to the device.", "A DB error has occurred.");
				case Description.Login_Failed:         return message("Can not connect to the device.", "The user ID or password is incorrect.");
				case Description.Incompatible_Model:              return message("Can not connect to the device.", "Device does not support.");
			}

			// Any Description not matched above gets only the headline.
			return message("Can not connect to the device.");
		}
		/// <summary>
		/// The description is ignored, so the result is always the one-line headline. The short
		/// builders for DDNS success, the mail tests, IP install, the auto scans, recording-file
		/// deletion and the object list work the same way.
		/// </summary>
		private static string MakeMessage_AutoDiskDistribution_Failed( Description description)
		{
			return message("Auto disk assignment has failed.");
		}
		/// <summary>
		/// Maps the DDNS-related Descriptions to a second line. Invalid_Mail_Address is reported as
		/// an ID that cannot be found. Unmatched values fall back to the headline alone.
		/// </summary>
		private static string MakeMessage_TestDDNS_Failed(Description description)
		{
			switch (description)
			{
				case Description.Write_Stream_Failed:   return message("DDNS test has failed.", "Can not send packets.");
				case Description.Read_Stream_Failed:    return message("DDNS test has failed.", "Can not receive packets.");
				case Description.DDNS_Connection_Failed: return message("DDNS test has failed.", "A connection attempt to the DDNS server has failed.");
				case Description.Login_Failed:          return message("DDNS test has failed.", "The user ID or password is incorrect.");
				case Description.Access_Denied:         return message("DDNS test has failed.", "The user account was restricted from access.");
				case Description.Invalid_Mail_Address:  return message("DDNS test has failed.", "Can not find the ID.");				
			}

			return message("DDNS test has failed.");
		}
		private static string MakeMessage_TestDDNS_OK(Description description)
		{
			return message("DDNS test is completed.");
		}
		private static string MakeMessage_TestEmail_Failed(Description description)
		{
			return message("Mail Test has failed.");
		}
		private static string MakeMessage_TestEmail_OK( Description description)
		{
			return message("Mail Test has completed.");
		}
		private static string MakeMessage_DeviceIpInstall_Failed( Description description)
		{
			return message("Device IP install has failed.");
		}
		private static string MakeMessage_DeviceIpInstall_OK(Description description)
		{
			return message("Device IP install is successful.");
		}
		private static string MakeMessage_DeviceAutoScan_Failed(Description description)
		{
			return message("Auto Device Scan has failed.");
		}
		private static string MakeMessage_StorageServerAutoScan_Failed(Description description)
		{
			return message("Auto scan for a storage server has failed.");
		}
		/// <summary>
		/// Only No_Assigned_DB_Disk and DriverIsOutOfSpace are mapped. The latter returns a single
		/// line without the "Failed to start recording." headline.
		/// </summary>
		private static string MakeMessage_StartRecording_Failed(Description description)
		{
			switch (description)
			{
				case Description.No_Assigned_DB_Disk:  return message("Failed to start recording.","No disk is assigned.");
				case Description.DriverIsOutOfSpace: return message("{0}: drive is full.");
			}

			return message("Failed to start recording.");
		}
		/// <summary>
		/// Only Invalid_Recording_Time gets a detail line. The 30-second figure is part of the text
		/// and is not checked here.
		/// </summary>
		private static string MakeMessage_StopRecording_Failed(Description description)
		{
			switch (description)
			{
				case Description.Invalid_Recording_Time: return message( "Failed to stop recording.","The recording time should be at least 30 seconds.");
			}

			return message("Failed to stop recording.");
		}
		private static string MakeMessage_DeleteRecordingFiles_Failed(Description description)
		{
			return message("Failed to remove the recording files.");
		}
		private static string MakeMessage_ObjectList_Failed(Description description)
		{
			return message("Failed to get the object list.");
		}
		/// <summary>
		/// Used for Connect_Failed. connectionRefuse gives a three-line message, and the default
		/// branch covers every other Description inside the switch, so no statement follows it.
		/// </summary>
		private static string MakeMessage_Connect_Failed(Description description)
		{
			switch (description)
			{
				// The three lines are translated separately, and the service name is part of the
				// lookup keys themselves.
				case Description.connectionRefuse: return message("Login has failed.", "Cannot connect to BribeNex ware service.", "Please check if the BribeNex ware service is running normally.");
				default: return message("Login has failed.");
			}
		}
		/// <summary>
		/// Same layout as the device-connection builder, with an authentication headline.
		/// Invalid_User_IP and Exceeds_IP_For_IPFilter are the address-based refusals, and
		/// Device_Connection_Failed here reports that the storage server cannot be reached.
		/// </summary>
		private static string MakeMessage_Authenticate_Failed(Description description)
		{
            switch (description)
            {
                case Description.Invalid_User_ID: return message("User Authentication failed.", "Can not find the user ID.");
                case Description.Invalid_Password: return message("User Authentication failed.", "The password is incorrect.");
                case Description.Exceed_Max_User_Cnt: return message("User Authentication failed.", "It exceeds the maximum number of users to add.");
                case Description.Diff_User_Login: return message("User Authentication failed.", "A different user has already logged in.");
                case Description.Invalid_User_IP: return message("User Authentication failed.", "The user account was restricted from access.");
                case Description.Exceeds_IP_For_IPFilter: return message("User Authentication failed.", "The address does not fall in the range specified by the IP filter.");
                case Description.Version_Mismatch: return message("User Authentication failed.", "Version does not match.");
                case Description.Invalid_License: return message("User Authentication failed.", "The license is invalid.");
                case Description.Device_Connection_Failed: return message("User Authentication failed.", "Can not connect to the storage server.");
            }

            // Unmatched Descriptions get only the authentication headline.
            return message("User Authentication failed.");
		}
		/// <summary>
		/// Checks the Description in three steps: an explicit case, then a numeric range, then the
		/// generic headline.
		/// </summary>
		private static string MakeMessage_DeleteObject_Failed(Description description)
		{
            switch (description)
            {
                // Handled before the range test, so NO_PERMISSION gets translated text even if its
                // value lies within that range.
                case Description.NO_PERMISSION: return message("Failed to delete an item.", "NO PERMISSION");
            }

            // The comparison uses the enum's underlying numbers, so it depends on the member order
            // in Description. Any value from Delete_Recording through invalidSubscription
            // inclusive, except Invalid_Mail_Address, returns the untranslated
            // "DeleteObject_Failed\r\nName" with no trailing break. Reordering or inserting
            // members changes which values land here.
            if (description >= Description.Delete_Recording && description <= Description.invalidSubscription && description != Description.Invalid_Mail_Address)
                return string.Format("DeleteObject_Failed\r\n{0}", description.ToString());

            // Values below Delete_Recording or above invalidSubscription, plus
            // Invalid_Mail_Address, end with the translated generic headline.
            return message("Failed to delete an item.");
		}
		/// <summary>
		/// Headlines vary by case. Several use "Failed to change the settings of the device." or a
		/// single replacement line, and many end with "Do you want to continue?" as the last line.
		/// </summary>
		private static string MakeMessage_ChangeObject_Failed(Description description)
		{
			switch(description)
			{
				case Description.Delete_Recording: return message("Failed to change the item.", "Do you want to continue?");
				case Description.Unsupported_Device_Model:        return message("Failed to change the item.", "Device does not support.");
				#region DDNS Description
				case Description.Write_Stream_Failed:                return message("Failed to change the item.", "Can not send packets.");
				case Description.Read_Stream_Failed:                 return message("Failed to change the item.", "Can not receive packets.");
				// This case has no "Failed to change the item." headline, so the DDNS error is the
				// only line. Login_Failed below likewise starts straight with its detail.
				case Description.DDNS_Connection_Failed:             return message("A connection attempt to the DDNS server has failed.");
				case Description.Invalid_Mail_Address:               return message("Failed to change the item.", "Can not find the ID.");
				case Description.Invalid_Device:                     return message("Failed to change the item.", "The item does not exist.");
				#endregion

				case Description.Invalid_Parameter:      return message("Failed to change the item.", "At least one of the parameters is invalid.");
				
				#region Incompatible_Information
				case Description.Invalid_User_ID:                    return message("Failed to change the settings of the device.", "Can not find the user ID.", "Do you want to continue?");
				case Description.Invalid_Password:                   return message("Failed to change the settings of the device.", "The password is incorrect.", "Do you want to continue?");
				// Device_Connection_Failed and Device_Connection_Error give identical text.
				case Description.Device_Connection_Failed:           return message("Failed to connect to the device using the changed network information.", "Do you want to continue?");
				case Description.Device_Connection_Error:            return message("Failed to connect to the device using the changed network information.", "Do you want to continue?");
				// The composed lines are passed into message() as well. Each " - ..." string,
				// already built from translated pieces, is looked up again as a whole key before
				// it is added.
				case Description.Device_Network_Information_Mismatch: return message("Failed to change the item.", "Please check the items below.", " - " + MultilingualOperation.GetTransText("Device Information") + " (" + MultilingualOperation.GetTransText("ID") + " ," + MultilingualOperation.GetTransText("Password") + ")", " - " + MultilingualOperation.GetTransText("The PC time and camera time of sync status"), "Do you want to continue?");
				case Description.Recoding_Format_Error:                     return message("Failed to change the item.", "A wrong device model is selected.", "Do you want to continue?");
				#endregion

				#region MAC Description
				case Description.Invalid_MAC_Address:           return message("Failed to change the item.", "MAC addresses do not match.", "Do you want to continue?");
				#endregion

				#region Device Connection
				case Description.Exceed_Max_User_Cnt:           return message("Failed to change the item.", "It exceeds the maximum number of users to add.", "Do you want to continue?");
				case Description.Login_Failed:                  return message("The user ID or password is incorrect.", "Do you want to continue?");
				case Description.Same_Device_IPAddress_Exist:   return message("Failed to change the settings of the device.", "The addresses conflict with each other.");
				#endregion
				#region Group Description
				case Description.Same_Device_Name_Exist:        return message("Failed to change the item.", "The same item name already exists.");
				#endregion
				case Description.Same_Data_Exist: return message("Failed to change the item.", "The same item already exists.");
				#region Access관련
				
				case Description.DB_Query_Failed:   return message("Failed to change the item.", "A DB error has occurred.");
				case Description.Access_Denied:      return message("Failed to change the item.", "The user account was restricted from access.");
				// A single-line case in which the question is part of one translation key rather
				// than a separate line.
				case Description.Delete_Backup_Recordings:   return message("Delete the recording files in order to secure free space. Do you want to continue?");
				case Description.DriverIsOutOfSpace:      return message("There isn't enough disk space.");
				case Description.invalidSubscription:     return message("At least one of the parameters is invalid.", "Set the file path before starting backup.");
				case Description.Device_Not_In_Domain: return message("You have chosen a path that does not belong to the external USB HDD.", "Please specify a path belonging to the external USB HDD.");
				case Description.Device_Not_UseNetwork_Drive: return message("You have chosen a path on other than the network drive.", "Please specify a path on the network drive.");
                case Description.NO_PERMISSION: return message("Failed to change the item.", "NO PERMISSION");
				case Description.SessionForwardingTimeOutError:   return message("A network error has occurred.");
				case Description.Device_Mac_Install_Failed: return message("Failed to change the item.", "Setting the device MAC has failed.");
				#endregion
			}

			// Uses the same underlying-number range test as the delete builder but does not
			// exclude Invalid_Mail_Address, which the switch already handles. Only values that
			// match no case reach this test, and they return the untranslated
			// "ChangeObject_Failed\r\nName".
			if (description >= Description.Delete_Recording && description <= Description.invalidSubscription)
				return string.Format("ChangeObject_Failed\r\n{0}", description.ToString());

			// Fallback for values outside the range.
			return message("Failed to change the item.");
		}
		/// <summary>
		/// Headlines differ by case. Device problems say a new device failed to register, duplicate
		/// and DB errors say an item could not be added, and DDNS_Connection_Failed reuses the
		/// change-item headline.
		/// </summary>
		private static string MakeMessage_CreateObject_Failed(Description description)
		{
			switch(description)
			{
				case Description.Invalid_User_ID:       return message("Failed to register a new device.", "Can not find the user ID.");
				case Description.Invalid_Password:      return message("Failed to register a new device.", "The password is incorrect.");
				case Description.Exceed_Max_User_Cnt:   return message("Failed to register a new device.", "It exceeds the maximum number of users to add.");
                case Description.Device_Connection_Failed: return message("Failed to register a new device.", "Can not connect to the device.");
				case Description.Incompatible_Model:              return message("Failed to register a new device.", "Device does not support.");
				case Description.Device_Connection_Error:   return message("Failed to register a new device.", "A network error has occurred.");
				case Description.Invalid_Parameter:     return message("Failed to register a new device.", "At least one of the parameters is invalid.");
				case Description.Invalid_MAC_Address:   return message("Failed to register a new device.", "MAC addresses do not match.");
				case Description.Same_Device_IPAddress_Exist: return message("Failed to register a new device.", "The addresses conflict with each other.");
                case Description.Incompartible_Update_Session: return message("Failed to register a new device.", "Version does not match.");
				case Description.Same_Device_Name_Exist: return message("Failed to add an item.", "The same item name already exists.");
				case Description.Same_Data_Exist: return message("Failed to add an item.", "The same item already exists.");
                case Description.DB_Query_Failed: return message("Failed to add an item.", "A DB error has occurred.");
                case Description.DDNS_Connection_Failed: return message("Failed to change the item.", "A connection attempt to the DDNS server has failed.");
                case Description.Login_Failed: return message("Failed to register a new device.", "The user ID or password is incorrect.");
                // Filled here with maxChannel after translation. With maxChannel at 16 the line
                // reads "...should not exceed 16." if the translated phrase kept the placeholder,
                // and then MakeMessage's own replacement finds nothing. If maxChannel was never
                // assigned, the number shown is 0.
                case Description.Exceed_Camera_Num: return message("Failed to register a new device.", "The number of devices should not exceed {0}.").Replace("{0}", maxChannel.ToString());
    			// Builds the same two-item list as the change builder but without the closing
    			// question.
    			case Description.Device_Network_Information_Mismatch: return message("Failed to register a new device.", "Please check the items below.", " - " + MultilingualOperation.GetTransText("Device Information") + " (" + MultilingualOperation.GetTransText("ID") + " ," + MultilingualOperation.GetTransText("Password") + ")", " - " + MultilingualOperation.GetTransText("The PC time and camera time of sync status"));
                // Here and in the next branch "{0}" is left in the returned text and is
                // replaced by MakeMessage with its first arg, when one is given.
                case Description.Diff_User_FavoriteView_MaxCnt: return message("Failed to add a new user group.", "The number of user groups should not exceed {0}.");
				case Description.Diff_User_MaxCnt: return message("Failed to add a new user group.", "The number of users should not exceed {0}.");
			}

			// Catch-all for every unmatched Description. There is no range check here, so unmapped
			// values never show their enum name.
			return message("Failed to add an item.");
		}
		/// <summary>
		/// The text is a yes-or-no question, and the same single line is returned whatever
		/// Description arrives.
		/// </summary>
		private static string MakeMessage_GetSetupAuth_Failed( Description description)
		{
			return message("It is already being used by other user. Do you still want to proceed?");
		}
	}
}
