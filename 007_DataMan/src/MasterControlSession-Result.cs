/*
 * Turns response packets for master-session requests into DeviceEventArgs and raises each one
 * through FireResponse. Every handler reads the command header for the sequence number, the device
 * result code, and the command and sub-command, then maps the result code to an OK, failed or
 * in-progress ResponseCode, sometimes with a Description. Most handlers also attach the payload
 * bytes after the header, sized by PayloadLength, which caps the header's declared length at what
 * was actually received. The change-object handler instead parses the payload into object and
 * video lists, keeps the shared authCamera map current for session results, and for most codes
 * applies the objects through UpdateObjectList before raising the event. The manual-backup-size
 * handler reads the payload as XML and returns the marshalled bytes of a VNP_BACKUP_MANUAL struct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataMan.Network;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Enumerations;
using DataMan.EventArgs;
using System.Runtime.InteropServices;
using System.Windows;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// Handles the reply to a change-object request in three steps: parse the payload into base
        /// units and video info, refresh the session-to-camera map when the sub-command is
        /// OID_SESSION, then pick the response code and description from header.rescode. Most
        /// branches call UpdateObjectList before FireResponse, so the local object state is already
        /// current when listeners receive the event.
        /// </summary>
        private void OnResultToChangeObject(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            List<VNP_BASE_UNIT> objList = new List<VNP_BASE_UNIT>();
            List<VideoInfo> vList = new List<VideoInfo>();
            // The payload starts right after the marshalled header, and its length here is
            // PacketStreamLength minus the header size, not the value from PayloadLength.
            ParseList(ref objList, ref vList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));
            // This runs before the result code is checked, so the camera list for a session is
            // replaced even when the device reports a failure.
            if (header.command_sub == VNP.OID_BASE.OID_SESSION)
            {
                // The SID unit's uid is the key into authCamera, and every OID_CAM unit in the
                // same reply becomes that session's camera list.
                VNP_BASE_UNIT sUnit = ObjectByteArrayConverter.Find(objList, obj => obj.type == VNP.OID_BASE.OID_SID);
                // This is a deferred LINQ query. It is enumerated only when AddRange or ToList
                // consumes it, which happens after the objList filter is fixed.
                IEnumerable<uint> oidCams = objList.Where(obj => obj.type == VNP.OID_BASE.OID_CAM).Select(obj => obj.uid);
                if (authCamera.ContainsKey(sUnit.uid))
                {
                    // Clearing and refilling keeps the same List instance, so any code that
                    // already holds this session's list sees the new cameras. Duplicate camera
                    // uids in the reply are kept as they come.
                    authCamera[sUnit.uid].Clear();
                    authCamera[sUnit.uid].AddRange(oidCams);
                }
                else
                {
                    // The first reply for a session stores a new list built from the matching
                    // camera uids. If the reply has no OID_CAM units, that list is empty.
                    authCamera.Add(sUnit.uid, oidCams.ToList());
                }
            }
            // Each result code maps to exactly one branch below. Only RES_NOERR,
            // RES_OBJ_PARTIAL_CHANGED and RES_WILL_BE_SERVERREBOOTED report ChangeObject_OK; every
            // other code, known or unknown, reports ChangeObject_Failed.
            if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_NOERR)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                // A success event carries the parsed object list as Data, along with the command
                // and sub-command from the header.
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_OK, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_OBJ_PARTIAL_CHANGED)
            {
                // A partial change is reported as success with the object list. Unlike most
                // branches, Command and SubCommand are left unset in these arguments.
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_OK, Data = objList });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_USERNOFOUND)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.UserNotFound, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_PASSWDINVALID)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.PasswordInvalid, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_USER_COUNT_EXCEEDED)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.UserCountExceeded, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_DEVICE_MISMATCH)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DeviceModelMismatch, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_MAC_MISMATCH)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.MacMismatch, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_OBJ_FAIL_TO_SEND)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.FailedToSend, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_OBJ_FAIL_TO_RECV)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.FailedToReceive, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_OBJNOTEXIST)
            {                                       
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.ObjectNotExist, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_NOTCONNECTED)
            {
                // For a not-connected reply, the list is applied first, and then an event is
                // raised for each object in it, not once per reply.
                UpdateObjectList(objList, vList, header.command_sub);
                // A list with two device objects raises two identical NotConnected events. A list
                // with no device or DDNS objects raises none, so the caller gets no response for
                // that sequence.
                foreach (VNP_BASE_UNIT o in objList)
                {
                    // Any of the four device-related object types selects the NotConnected
                    // description. The OID_DDNS type selects DDNSConnectionRefused instead.
                    if (o.type == VNP.OID_BASE.OID_DEVICE || o.type == VNP.OID_BASE.OID_DEVICE_IP
                        || o.type == VNP.OID_BASE.OID_DEVICE_NAME || o.type == VNP.OID_BASE.OID_DEVICE_POST)
                    {
                        FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.NotConnected, Data = objList, Command = header.command, SubCommand = header.command_sub });
                    }
                    else if (o.type == VNP.OID_BASE.OID_DDNS)
                    {
                        FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DDNSConnectionRefused, Data = objList, Command = header.command, SubCommand = header.command_sub });
                    }
                }
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_NETWORK_ERR)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.NetworkError, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_PARAM_INVALID)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.ParameterInvalid, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_MAC_DUPLICATED)
            {
                // When reserved1 equals VNP.VNET.CHANGE_OBJ, the duplicate-MAC failure is reported
                // without applying the objects. For any other reserved1 value, the list is updated
                // first.
                if (header.reserved1 != VNP.VNET.CHANGE_OBJ)
                {
                    UpdateObjectList(objList, vList, header.command_sub);
                }
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DuplicateAddressesNotAllowed, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_DBERR)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DBError, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_UNAUTHORIZED_USER_ACCT)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.UnauthorizedUserAccount, Data = objList, Command = header.command , SubCommand = header.command_sub});
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BANNED_USER_ACCT)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.BannedUserAccount, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_NAME_DUPLICATED)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DuplicateNamesNotAllowed, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_VALUE_DUPLICATED)
            {
                // The handling of a duplicated value depends on the sub-command.
                switch (header.command_sub)
                {
                    // For sub-command 25, the switch exits without updating the list or raising an
                    // event.
                    case 25:
                        break;
                    // For sub-command 28, the method returns at once. Like case 25, no event is
                    // raised, so listeners get no reply for this sequence.
                    case 28:
                        return;
                    default:
                        // Every other sub-command applies the list and reports
                        // DuplicateItemEncountered.
                        UpdateObjectList(objList, vList, header.command_sub);
                        FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DuplicateItemEncountered, Data = objList, Command = header.command, SubCommand = header.command_sub });
                        break;
                }
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_LOGON_FAIL_WINDOWS)
            {
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.WindowsLogonFailed, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_WILL_BE_SERVERREBOOTED)
            {
                // A pending server reboot still counts as a successful change, so the objects are
                // applied before the event is raised.
                UpdateObjectList(objList, vList, header.command_sub);

                // The OK code is paired with the UseSystemRestart description, so listeners can
                // tell this case apart from a plain success.
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_OK, Description = Description.UseSystemRestart, Data = objList, Command = header.command, SubCommand = header.command_sub });

            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BKP_DRIVE_NOT_ENOUGH_SPACE)
            {

                // From this backup-drive case through the MAC-conflict case, and again for the
                // ONVIF case, the failure carries the parsed object list but UpdateObjectList is
                // not called.
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.MinDiskSpaceInsufficient, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BKP_DRIVE_FULL)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.DiskNoMoreFreeSpace, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BKP_DRIVE_PATH_INVALID)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.InvalidDrivePath, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BKP_USBHDD_PATH_INVALID)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.InvalidUSBHDDPath, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BKP_NETWORKHDD_PATH_INVALID)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.InvalidNetworkDrivePath, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_DO_NOT_HAVE_AUTHORITY)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.CameraAuthority, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_DDNS_ID_NOT_FOUND)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.IPOLISDDNSIDNotFound, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_NOT_SUPPORT_MODEL)
            {
                // Unlike its neighbours, this event sets no Command or SubCommand.
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.NotSupportModel, Data = objList });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_MAC_CONFLICTED)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.MacConflicted, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_LOGIN_TIME_MISMATCH)
            {
                // A login-time mismatch, unlike the branches just above, does apply the object
                // list before reporting.
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.LoginTimeMismatch, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_NOT_SUPPORT_ONVIF_MODEL)
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Description = Description.NotSupportOnvifModel, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
            else
            {
                // Any result code not handled above still applies the list and reports a failure,
                // but with no Description.
                UpdateObjectList(objList, vList, header.command_sub);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_Failed, Data = objList, Command = header.command, SubCommand = header.command_sub });
            }
        }

        /// <summary>
        /// Carries only the sequence number, the command pair and an OK or failed code. Any payload
        /// in the reply is ignored.
        /// </summary>
        private void OnResultToChangeVideoSettings(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            DeviceEventArgs args = new DeviceEventArgs()
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == VNP.VNET.RESPONSE_OK ? ResponseCode.ChangeVideoSettings_OK : ResponseCode.ChangeVideoSettings_Failed,
                Command = header.command,
                SubCommand = header.command_sub
            };
            FireResponse(args);
        }

        private void OnResultNtpService(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] data = new byte[PayloadLength(packet)];
            Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
            // The reply is reduced to its sequence number and an OK or failed sync code. Command
            // and SubCommand are not set.
            DeviceEventArgs args = new DeviceEventArgs
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == VNP.VNET.RESPONSE_OK ? ResponseCode.SyncSystemTime_OK : ResponseCode.SyncSystemTime_Failed
            };
            FireResponse(args);
        }

        /// <summary>
        /// Any result code other than VNP.VNET.RESPONSE_OK counts as a failed logon. In either
        /// case, listeners receive the payload bytes as Data.
        /// </summary>
        private void OnResultToRequestWindowsLogon(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] data = new byte[PayloadLength(packet)];
            Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
            DeviceEventArgs args = new DeviceEventArgs 
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == VNP.VNET.RESPONSE_OK ? ResponseCode.RequestWindowsLogon_OK : ResponseCode.RequestWindowsLogon_Failed,
                Command = header.command,
                SubCommand = header.command_sub,
                Data = data
            };
            FireResponse(args);
        }

        /// <summary>
        /// The payload bytes are attached whatever the outcome, so a failure reply's body is still
        /// available to listeners.
        /// </summary>
        private void OnResultToTestEmail(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] data = new byte[PayloadLength(packet)];
            Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
            DeviceEventArgs args = new DeviceEventArgs 
            {
                Seq = header.sequence,
                Command = header.command,
                SubCommand = header.command_sub,
                Data = data
            };
            // Only the exact RESPONSE_OK value maps to TestEmail_OK. Every other result code maps
            // to TestEmail_Failed with no description.
            if (header.rescode == VNP.VNET.RESPONSE_OK)
            {
                args.ResponseCode = ResponseCode.TestEmail_OK;
            }
            else 
            {
                args.ResponseCode = ResponseCode.TestEmail_Failed;
            }
            FireResponse(args);
        }

        /// <summary>
        /// Each branch copies the full payload, as measured by PayloadLength, into its own array
        /// and attaches it. The branches differ only in response code and description.
        /// </summary>
        private void OnResultToTestDDNS(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            if (header.rescode == VNP.VNET.RESPONSE_OK)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_OK, Data = data, Command = header.command, SubCommand = header.command_sub});
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_DDNS_CON_FAIL)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Description = Description.DDNSConnectionRefused, Data = data, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_OBJ_FAIL_TO_SEND)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Description = Description.FailedToSend, Data = data, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_OBJ_FAIL_TO_RECV)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Description = Description.FailedToReceive, Data = data, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_UNAUTHORIZED_USER_ACCT)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Description = Description.UnauthorizedUserAccount, Data = data , Command = header.command, SubCommand = header.command_sub});
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_BANNED_USER_ACCT)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Description = Description.BannedUserAccount, Data = data, Command = header.command, SubCommand = header.command_sub });
            }
            else if (header.rescode == (ushort)VNPE_RESPONSE_CODE.RES_DDNS_ID_NOT_FOUND)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Description = Description.IPOLISDDNSIDNotFound, Data = data, Command = header.command, SubCommand = header.command_sub });
            }
            else
            {
                // Unlisted result codes report TestDDNS_Failed with the payload but no
                // description.
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestDDNS_Failed, Data = data, Command = header.command, SubCommand = header.command_sub });
            }
        }

        /// <summary>
        /// Success and failure both forward the payload bytes. Only the response code differs.
        /// </summary>
        private void OnResultToTestFTPBackup(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            if (header.rescode == VNP.VNET.RESPONSE_OK) 
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestFTPBackup_OK, Data = data, Command = header.command , SubCommand = header.command_sub});
            }
            else 
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.TestFTPBackup_Failed , Data = data, Command = header.command, SubCommand = header.command_sub });
            }
        }

        /// <summary>
        /// On success, the payload is read as XML and converted into the VNP_BACKUP_MANUAL struct,
        /// so listeners receive fixed-layout bytes rather than the raw XML.
        /// </summary>
        private void OnResultToCalculateManualBackupSize(Packet<VNP_CMD_HEADER> packet) 
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            if (header.rescode == VNP.VNET.RESPONSE_OK)
            {
                byte[] data = new byte[PayloadLength(packet)];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), data, 0, data.Length);
                // The XML document starts at offset 0 of the copied payload, not of the packet
                // stream.
                XMLHelper helper = new XMLHelper(data, 0);
                // XmlToObj fills the struct's fields from the XML. The camera uids are then filled
                // separately from the CAMERA elements.
                VNP_BACKUP_MANUAL manu = helper.XmlToObj<VNP_BACKUP_MANUAL>();
                List<XMLHelper> hs = helper.GetXmlsByNames("CAMERA");
                int idx = 0;
                foreach (var h in hs)
                {
                    // The struct's cam_uid array has a fixed size. For example, with room for 4
                    // and 6 CAMERA elements, the first 4 uids are stored and the last 2 are
                    // dropped. With fewer elements, the remaining slots keep whatever XmlToObj
                    // left in them.
                    if (idx >= manu.cam_uid.Length)
                    {
                        break;
                    }
                    // Each CAMERA element's uid attribute is converted to a uint in document
                    // order. A value that does not parse as an unsigned integer makes
                    // Convert.ToUInt32 throw, and the event is then not raised.
                    manu.cam_uid[idx] = Convert.ToUInt32(h.GetAttribute("uid"));
                    ++idx;
                }
                // The buffer is sized to the struct's marshalled size, so listeners can marshal
                // Data straight back into VNP_BACKUP_MANUAL.
                byte[] result = new byte[Marshal.SizeOf(typeof(VNP_BACKUP_MANUAL))];
                ObjectByteArrayConverter.ObjectToByteArray(manu, ref result);
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.CalculateManualBackupSize_OK, Data = result, Command = header.command, SubCommand = header.command_sub });

            }
            else
            {
                // A failed calculation carries no Data at all, only the sequence and the command
                // pair.
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.CalculateManualBackupSize_Failed, Command = header.command, SubCommand = header.command_sub });
            }
        }
        
        /// <summary>
        /// The progress payload is copied into tmpdata, and the event carries that array, so
        /// listeners get the bytes of the payload.
        /// </summary>
        private void OnResultToRequestManualBackup(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            int length = PayloadLength(packet);
            byte[] tmpdata = new byte[length];
            Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), tmpdata, 0, length);
            DeviceEventArgs args = new DeviceEventArgs();
            args.Seq = header.sequence;
            args.Data = tmpdata;
            // The event is raised for every packet of this kind, including the in-progress ones. A
            // single backup request can therefore produce several events with the same sequence
            // number.
            switch ((VNPE_RESPONSE_CODE)header.rescode)
            {
                case VNPE_RESPONSE_CODE.RES_NOERR:
                    args.ResponseCode = ResponseCode.ManualBackup_OK;
                    break;
                // A transferring status reports ManualBackup_InProgress rather than a final
                // result.
                case VNPE_RESPONSE_CODE.RES_FILE_TRANSFERRING:
                    args.ResponseCode = ResponseCode.ManualBackup_InProgress;
                    break;
                case VNPE_RESPONSE_CODE.RES_USER_CANCEL:
                    args.ResponseCode = ResponseCode.ManualBackup_Canceled;
                    break;
                // Of the failure codes, only a lack of space sets a Description. The other listed
                // codes, and any unlisted code, give ManualBackup_Failed with no description.
                case VNPE_RESPONSE_CODE.RES_BACKUP_NOT_ENOUGH_SPACE:
                    args.ResponseCode = ResponseCode.ManualBackup_Failed;
                    args.Description = Description.NotEnoughDiskSpace;
                    break;
                case VNPE_RESPONSE_CODE.RES_BACKUP_FAIL:
                    args.ResponseCode = ResponseCode.ManualBackup_Failed;
                    break;
                case VNPE_RESPONSE_CODE.RES_BACKUP_USER_FULL:
                    args.ResponseCode = ResponseCode.ManualBackup_Failed;
                    break;
                case VNPE_RESPONSE_CODE.RES_BANDWIDTH_LIMIT_FULL:
                    args.ResponseCode = ResponseCode.ManualBackup_Failed;
                    break;
                default:
                    args.ResponseCode = ResponseCode.ManualBackup_Failed;
                    break;
            }
            FireResponse(args);
        }

        /// <summary>
        /// Returns how many payload bytes can be copied from just after the header. Every handler
        /// above uses this value as the length for Array.Copy.
        /// </summary>
        private static int PayloadLength(Packet<VNP_CMD_HEADER> packet)
        {
            int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
            // Takes the smaller of the reported stream length and the real array length, then
            // subtracts the header size. The result is negative when fewer bytes than a header
            // were received.
            long available = Math.Min(packet.PacketStreamLength, (long)packet.PacketStream.Length) - offset;
            // The header's length field is capped at the available bytes and floored at zero. For
            // example, if the header marshals to 20 bytes, the stream holds 100 bytes and the
            // header declares 90, then available is 80 and the result is 80. If the stream holds
            // only 15 bytes, the result is 0. Because available never exceeds the array length,
            // the cast to int cannot overflow.
            return (int)Math.Max(0L, Math.Min(packet.PacketHeader.length, available));
        }
    }
}
