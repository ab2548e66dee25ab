/*
 * Turns the peer's replies to configuration and test commands into DeviceEventArgs notifications
 * raised through FireResponse. Each handler reads the VNP_CMD_HEADER of a Packet for the sequence
 * number, command, subcommand and result code. It maps the result code to a ResponseCode and often
 * a Description, then attaches the reply body as raw bytes, parsed objects or a re-marshalled
 * struct. Bodies begin right after the marshalled header, and ReadPayload copies them bounded by
 * both the header's length field and the bytes actually present. The object-change handler also
 * writes session state: it rebuilds the per-user camera list in authCamera and, in most branches,
 * calls UpdateObjectList before FireResponse. Every event carries the header's sequence number, so
 * a listener can pair it with the request that caused it.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using DataMan.Network;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Enumerations;

namespace DataMan
{
    sealed partial class MasterControlSession : ControlSession
    {
        #region Reponse Handlers

        /// <summary>
        /// Handles the reply to an object-change command. The body is parsed once into objList and
        /// videoList. The camera-authority table may then be rewritten, and exactly one branch of
        /// the rescode chain decides whether UpdateObjectList runs and which event fires. Most
        /// branches fire a single event carrying the whole objList. The connect-error branch can
        /// fire several events or none, and the duplicate-rule branch for Rule or Schedule
        /// subcommands fires nothing.
        /// </summary>
        void OnResultToChangeObject(Packet<VNP_CMD_HEADER> packet)
        {
            // Read once here; every header field used below (sequence, command, command_sub,
            // rescode, reserved1) comes from this value.
            VNP_CMD_HEADER header = packet.PacketHeader;
            // Both lists start empty and are filled only by ParseList. If the body holds no
            // objects they stay empty, and the branches below still fire with an empty list as
            // Data.
            List<VNP_BASE_UNIT> objList = new List<VNP_BASE_UNIT>();
            List<VideoInfo> videoList = new List<VideoInfo>();
            // ParseList gets the offset just past the marshalled header and a length taken from
            // PacketStreamLength alone; ReadPayload, by contrast, also bounds by header.length.
            // With a 100-byte stream and a header of H bytes, parsing starts at H and covers 100 -
            // H bytes.
            ParseList(ref objList, ref videoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

            #region Camera Authority

            // The authority table is rewritten from the parsed objects before rescode is examined,
            // so for this subcommand it changes whatever result code the reply carries, including
            // the failure codes below.
            if (header.command_sub == ((byte)VNPE_SUBCOMMAND.CamAuthority))
            {
                // The first USER object in the reply chooses whose entry is rewritten; any further
                // USER objects are ignored.
                VNP_BASE_UNIT usrObj = objList.Find(obj => obj.type == (byte)VNPE_OBJ_TYPE.USER);
                // CAM objects are collected in the order ParseList produced them, and that order
                // is kept in the stored list.
                List<VNP_BASE_UNIT> camObjList = objList.FindAll(obj => obj.type == (byte)VNPE_OBJ_TYPE.CAM);
                // Both branches end with authCamera[uid] holding exactly the uids of this reply's
                // CAM objects, in order, with repeats kept. An existing entry is cleared and
                // refilled in place rather than replaced, so any code holding that same List
                // object sees the new contents.
                if (authCamera.ContainsKey(usrObj.uid))
                {
                    // Clearing first makes the reply a full replacement rather than a merge; a
                    // camera missing from the reply loses its authority entry.
                    authCamera[usrObj.uid].Clear();

                    foreach (VNP_BASE_UNIT camObj in camObjList)
                    {
                        authCamera[usrObj.uid].Add(camObj.uid);
                    }
                }
                else
                {
                    // A user without an entry gets a fresh list. If the reply has no CAM objects
                    // the list stays empty, but the user still has an entry, so a later
                    // ContainsKey check for that uid is true.
                    authCamera[usrObj.uid] = new List<uint>();

                    foreach (VNP_BASE_UNIT camObj in camObjList)
                    {
                        authCamera[usrObj.uid].Add(camObj.uid);
                    }

                }

            }
            #endregion Camera Authority

            


            // Success: objects are applied to local state first, then ChangeObject_OK fires with
            // the same objList as Data.
            if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR))
            {
                UpdateObjectList(objList, videoList, header.command_sub);
                // Command and SubCommand are copied so a listener can tell which change this reply
                // answers, alongside the sequence number.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_OK,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
				
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_DB_SAVE_FAIL))
            {
                // A database-save failure is still reported as ChangeObject_OK. This event sets
                // only Seq, ResponseCode and Data, so Command and SubCommand are not filled in
                // here, unlike the success branch.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_OK,
                    Data = objList
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_USER_NOT_FOUND))
            {
                // This branch and those that follow through RES_PARAM_ERR, apart from the
                // connect-error branch, share one pattern: apply objList through UpdateObjectList,
                // then fire ChangeObject_Failed with a Description matching the rescode. They
                // differ only in that Description.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.UserNotFound,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_PASSWD_ERR))
            {
                // A wrong password still applies objList before reporting, so local state tracks
                // whatever objects the reply returned.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.PasswordInvalid,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_USER_COUNT_EXCEEDED))
            {
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.UserCountExceeded,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_CLASSNAME_PRODUCT_MISMATCH_ERR))
            {
                // The objects are applied even though the change was refused, the same as the
                // neighbouring failure branches.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.DeviceModelMismatch,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_MAC_MISMATCH_ERR)) // 1027
            {
                // Listeners tell this case from other failures only by the MacMismatch
                // Description, since ResponseCode is the shared ChangeObject_Failed.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.MacMismatch,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_FAIL_TO_SEND_CMD)) // 768
            {
                // Send and receive failures get separate Descriptions so a listener can tell which
                // direction of the exchange failed.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.FailedToSend,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_FAIL_TO_RECV_CMD)) // 769
            {
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.FailedToReceive,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_OBJECT_NOT_EXIST)) // 2
            {
                // Even when the target object does not exist, whatever objects the reply carried
                // are applied and returned.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.ObjectNotExist,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_CONNECT_ERR)) // 513
            {
                // The objects are applied once, before the loop, however many events the loop then
                // fires.
                UpdateObjectList(objList, videoList, header.command_sub);
                // Fires one event per object of type CAM, EVENTSVR, LIVESVR or RECSVR and one per
                // DDNS object; objects of other types fire nothing. Each event carries the full
                // objList rather than the single object, so a reply with two cameras gives the
                // listener two identical NotConnected events, and a reply with neither kind gives
                // none.
                foreach (VNP_BASE_UNIT obj in objList)
                {
                    if (obj.type == ((byte)VNPE_OBJ_TYPE.CAM) ||
                            obj.type == ((byte)VNPE_OBJ_TYPE.EVENTSVR) ||
                            obj.type == ((byte)VNPE_OBJ_TYPE.LIVESVR) ||
                            obj.type == ((byte)VNPE_OBJ_TYPE.RECSVR))
                    {
                        FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                        {
                            Seq = header.sequence,
                            ResponseCode = ResponseCode.ChangeObject_Failed,
                            Description = Description.NotConnected,
                            Data = objList,
                            Command = header.command,
                            SubCommand = header.command_sub
                        });
                    }

                    else if (obj.type == ((byte)VNPE_OBJ_TYPE.DDNS))
                    {
                        // DDNS objects report DDNSConnectionRefused instead of NotConnected; the
                        // rest of the event is the same.
                        FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                        {
                            Seq = header.sequence,
                            ResponseCode = ResponseCode.ChangeObject_Failed,
                            Description = Description.DDNSConnectionRefused,
                            Data = objList,
                            Command = header.command,
                            SubCommand = header.command_sub
                        });
                    }
                }
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NETWORK_ERR)) // 515
            {
                // Network and parameter errors return to the single-event pattern used above.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.NetworkError,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_PARAM_ERR)) // 772
            {
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.ParameterInvalid,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_DUP_ADDR_ERR)) // 1030
            {
                // When reserved1 equals 17 the object list is not applied, but the failure event
                // fires either way with the parsed objList as Data.
                if (header.reserved1 != 17) UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.DuplicateAddressesNotAllowed,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_DBACCESS_FAIL)) // 1284
            {
                // A database access failure is reported as a failure, unlike RES_DB_SAVE_FAIL
                // above, which reports ChangeObject_OK.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.DBError,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_AUTH_ERR)) // 1029
            {
                // Unauthorized and banned accounts are told apart only by Description; both apply
                // objList first.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.UnauthorizedUserAccount,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_BAN_AUTH_ERR)) // 4613
            {
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.BannedUserAccount,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_DUP_NAME)) // 4622
            {
                // Duplicate names get their own Description, separate from the duplicate-address
                // and duplicate-item cases.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.DuplicateNamesNotAllowed,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_DUP_RULE)) // 4624
            {
                // For Rule and Schedule subcommands a duplicate reply is dropped: nothing is
                // applied and no event fires, so FireResponse is never called for this sequence
                // number from here. Other subcommands apply objList and report
                // DuplicateItemEncountered.
                if (header.command_sub == ((byte)(VNPE_SUBCOMMAND.Rule))
                    || header.command_sub == ((byte)(VNPE_SUBCOMMAND.Schedule)))
                {
                }
                else
                {
                    UpdateObjectList(objList, videoList, header.command_sub);
                    FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                    {
                        Seq = header.sequence,
                        ResponseCode = ResponseCode.ChangeObject_Failed,
                        Description = Description.DuplicateItemEncountered,
                        Data = objList,
                        Command = header.command,
                        SubCommand = header.command_sub
                    });
                }
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_WINLOGIN_FAIL)) // 4628
            {
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.WindowsLogonFailed,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NEED_RESTART)) // 4630
            {
                // A restart-needed reply counts as success: objects are applied and
                // ChangeObject_OK fires, with UseSystemRestart as Description so listeners can
                // tell it from a plain success.
                UpdateObjectList(objList, videoList, header.command_sub);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_OK,
                    Description = Description.UseSystemRestart,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_MIN_FREE_SPACE_ERR))
            {
                // The disk-space, drive-path, camera-authority, DDNS-id, unsupported-model and
                // duplicate-MAC branches, and the ONVIF branch at the end, fire their failure
                // without calling UpdateObjectList. The parsed objects reach listeners only as
                // event Data, and whatever UpdateObjectList maintains is not changed by these
                // replies.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.MinDiskSpaceInsufficient,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NO_MORE_FREE_SPACE))
            {
                // Running out of free space and falling below the configured minimum are reported
                // with separate Descriptions.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.DiskNoMoreFreeSpace,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_INVALID_DRIVE_PATH_ERR))
            {
                // The three drive-path branches differ only in Description: general path, USB disk
                // path, or network drive path.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.InvalidDrivePath,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_INVALID_USB_DRIVE_HDD_PATH_ERR))
            {
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.InvalidUSBHDDPath,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_INVALID_DRIVE_NETWORK_HDD_PATH_ERR))
            {
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.InvalidNetworkDrivePath,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_CAMERA_AUTHORITY))
            {
                // For a CamAuthority subcommand, authCamera has already been rewritten above even
                // though this result code reports failure.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.CameraAuthority,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_IPOLIS_DDNS_ID_NOT_FOUND))
            {
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.IPOLISDDNSIDNotFound,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOT_SUPPORT_MODEL)) 
            {
                // Like the database-save branch, this event leaves Command and SubCommand unset.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.NotSupportModel,
                    Data = objList
                });
            }
            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_DUP_MAC_ERR)) // 1031
            {
                // Duplicate MAC reports MacConflicted and applies nothing, unlike the MAC-mismatch
                // branch above, which applies objList.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.MacConflicted,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_AUTH_TIME_MISMATCH_ERR)) // 4647
            {
                // Unlike the branches around it, the login-time mismatch applies objList before
                // firing.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.LoginTimeMismatch,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_ONVIF_NOT_SUPPORT_MODEL)) // 4648
            {
                // An ONVIF model refusal, like the general unsupported-model case, applies
                // nothing, but this event does carry Command and SubCommand.
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Description = Description.NotSupportOnvifModel,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else
            {
                // Any result code the chain does not name applies objList and fires
                // ChangeObject_Failed with no Description, so an absent Description marks a code
                // without its own branch.
                UpdateObjectList(objList, videoList, header.command_sub);
                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Reports only whether a video-settings change succeeded. The body is not read and the
        /// event has no Data; any code other than RES_NOERR gives ChangeVideo_Failed.
        /// </summary>
        void OnResultToChangeVideoSettings(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            DataMan.EventArgs.DeviceEventArgs res = new DataMan.EventArgs.DeviceEventArgs()
            {
                Seq = header.sequence,
                ResponseCode = (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR)) ? ResponseCode.ChangeVideo_OK : ResponseCode.ChangeVideo_Failed,
                Command = header.command,
                SubCommand = header.command_sub,

            };

            FireResponse(res);
        }

        /// <summary>
        /// NTP reply: the event carries only Seq and a pass or fail code taken from rescode;
        /// Command, SubCommand and Data are not set.
        /// </summary>
        void OnResultNtpService(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] buf = ReadPayload(packet);

            DataMan.EventArgs.DeviceEventArgs res = new DataMan.EventArgs.DeviceEventArgs()
            {
                Seq = header.sequence,
                ResponseCode = (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR)) ? ResponseCode.SetNtp_OK : ResponseCode.SetNtp_Failed,
            };

            FireResponse(res);
        }

        /// <summary>
        /// Result of a Windows logon test. The body becomes Data for both outcomes. It is an empty
        /// array when the header declares no body or the stream ends at the header.
        /// </summary>
        void OnResultToRequestWindowsLogon(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] buf = ReadPayload(packet);

            DataMan.EventArgs.DeviceEventArgs res = new DataMan.EventArgs.DeviceEventArgs()
            {
                Seq = header.sequence,
                ResponseCode = (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR)) ? ResponseCode.TestWindowsLogon_OK : ResponseCode.TestWindowsLogon_Failed,
                Command = header.command,
                SubCommand = header.command_sub,
                Data = buf
            };

            FireResponse(res);
        }

        /// <summary>
        /// Email test reply: the body becomes Data whatever the outcome, and ResponseCode is filled
        /// in after construction.
        /// </summary>
        void OnResultToTestEmail(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] buf = ReadPayload(packet);

            DataMan.EventArgs.DeviceEventArgs res = new DataMan.EventArgs.DeviceEventArgs()
            {
                Seq = header.sequence,
                Command = header.command,
                SubCommand = header.command_sub,
                Data = buf
            };

            // RES_NOERR is the only success code; every other value, known or not, gives
            // TestEmail_Failed.
            if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR))  res.ResponseCode = ResponseCode.TestEmail_OK;
            else                                                        res.ResponseCode = ResponseCode.TestEmail_Failed;

            FireResponse(res);
        }

        /// <summary>
        /// DDNS test reply. Every branch reads the body and attaches it as Data, so the branches
        /// differ only in ResponseCode and Description. Connect, send, receive, authorization, ban
        /// and DDNS-id codes get specific Descriptions, and any other failure has none.
        /// </summary>
        void OnResultToTestDDNS(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR))
            {
                // The body is read inside each branch, but the read is the same everywhere, so
                // every outcome carries the same bytes.
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = (ResponseCode.TestDDNS_OK),
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_CONNECT_ERR))
            {
                // A connect error is reported as a refused DDNS connection, the same Description
                // the object-change handler uses for DDNS objects.
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Description = Description.DDNSConnectionRefused,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_FAIL_TO_SEND_CMD))
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Description = Description.FailedToSend,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_FAIL_TO_RECV_CMD))
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Description = Description.FailedToReceive,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_AUTH_ERR))
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Description = Description.UnauthorizedUserAccount,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_BAN_AUTH_ERR))
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Description = Description.BannedUserAccount,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_IPOLIS_DDNS_ID_NOT_FOUND))
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Description = Description.IPOLISDDNSIDNotFound,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else
            {
                // Any code not listed above fails with the body attached and no Description.
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestDDNS_Failed,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });

            }
        }

        /// <summary>
        /// FTP backup test: RES_NOERR gives TestFTPBackup_OK and every other code
        /// TestFTPBackup_Failed without a Description; the body is attached in both cases.
        /// </summary>
        void OnResultToTestFTPBackup(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR))
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestFTPBackup_OK,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }

            else
            {
                byte[] buf = ReadPayload(packet);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.TestFTPBackup_Failed,
                    Data = buf,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Reply to a manual-backup size request. On success the body is XML. It is deserialized
        /// into VNP_BACKUP_MANUAL, camera uids are filled in from CAMERA elements, and the struct
        /// is marshalled back into bytes for Data, so listeners receive the struct's binary layout
        /// rather than XML. On failure the event has no Data.
        /// </summary>
        void OnResultToCalculateManualBackupSize(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            if (header.rescode == ((UInt16)VNPE_RESPONSE_CODE.RES_NOERR))
            {
                byte[] buf = ReadPayload(packet);
                XMLHelper xmlHelper = new XMLHelper(buf);
                // XmlToObj fills the struct's fields from the document; cam_uid is then written
                // from the CAMERA elements below.
                VNP_BACKUP_MANUAL backupManual = xmlHelper.XmlToObj<VNP_BACKUP_MANUAL>();
                List<XMLHelper> camXmlHelper = xmlHelper.GetXmlsByNames("CAMERA");
                // cnt indexes cam_uid in document order. With three CAMERA elements, slots 0, 1
                // and 2 get their uid attributes, and later slots keep what XmlToObj left. The
                // element count must stay within cam_uid's length, or the indexer throws.
                int cnt = 0;
                foreach (XMLHelper xml in camXmlHelper)
                {
                    backupManual.cam_uid[cnt] = Convert.ToUInt32(xml.GetAttribute("uid"));
                    cnt++;
                }
                // The buffer is sized to the struct's marshalled size before ObjectToByteArray
                // fills it by reference, so Data always has that fixed length whatever the number
                // of cameras.
                byte[] array = new byte[Marshal.SizeOf(typeof(VNP_BACKUP_MANUAL))];
                ObjectByteArrayConverter.ObjectToByteArray(backupManual, ref array);

                FireResponse(new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CalculateManualBackupSize_OK,
                    Data = array,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                // The failure event omits Data, so listeners must not expect a struct when the
                // code is CalculateManualBackupSize_Failed.
                DataMan.EventArgs.DeviceEventArgs res = new DataMan.EventArgs.DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CalculateManualBackupSize_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                };

                FireResponse(res);
            }
        }

        /// <summary>
        /// Manual-backup status reply. A copy of the body is attached for every result code,
        /// including failures, and the code is then mapped to OK, in progress, canceled or failed.
        /// </summary>
        void OnResultToRequestManualBackup(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            byte[] buf = ReadPayload(packet);
            // The payload length sets the size of the Data array attached to the event. That array
            // holds a copy of the payload bytes.
            Int32 structLength = buf.Length;

            DataMan.EventArgs.DeviceEventArgs res = new DataMan.EventArgs.DeviceEventArgs();
            res.Seq = header.sequence;
            byte[] data = new byte[structLength];
            Array.Copy(buf, data, structLength);
            res.Data = data;

            // rescode is cast to the enum, and any value without a case, including one the enum
            // does not define, falls to default and fails. Only the not-enough-space case sets a
            // Description; the other listed failure codes produce the same event as default.
            switch ((VNPE_RESPONSE_CODE)header.rescode)
            {
                case VNPE_RESPONSE_CODE.RES_NOERR:                      res.ResponseCode = ResponseCode.ManualBackup_OK; break;
                // A transfer still in progress and a user cancel get their own codes, separate
                // from both success and failure.
                case VNPE_RESPONSE_CODE.RES_FILE_TRANSFERRING:          res.ResponseCode = ResponseCode.ManualBackup_InProgress; break;
                case VNPE_RESPONSE_CODE.RES_USER_CANCEL:                res.ResponseCode = ResponseCode.ManualBackup_Canceled; break;
                case VNPE_RESPONSE_CODE.RES_BACKUP_NOT_ENOUGH_SPACE:    res.ResponseCode = ResponseCode.ManualBackup_Failed; res.Description = Description.NotEnoughDiskSpace; break;
                case VNPE_RESPONSE_CODE.RES_BACKUP_FAIL:                res.ResponseCode = ResponseCode.ManualBackup_Failed; break;
                case VNPE_RESPONSE_CODE.RES_BACKUP_USER_FULL:           res.ResponseCode = ResponseCode.ManualBackup_Failed; break;
                case VNPE_RESPONSE_CODE.RES_BANDWIDTH_LIMIT_FULL:       res.ResponseCode = ResponseCode.ManualBackup_Failed; break;
                default:                                                res.ResponseCode = ResponseCode.ManualBackup_Failed; break;
            }

            FireResponse(res);
        }

        /// <summary>
        /// Returns a copy of the bytes after the header, never null. The length is the smallest of
        /// header.length and the bytes the stream holds past the header. For a stream of 100
        /// declared bytes in a 120-byte buffer with header.length 200, only 100 minus the header
        /// size are copied; with header.length 10, only 10 bytes are copied.
        /// </summary>
        private static byte[] ReadPayload(Packet<VNP_CMD_HEADER> packet)
        {
            int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
            // The smaller of the declared stream length and the real buffer length, so a declared
            // length larger than the buffer cannot push the copy past its end. The result is
            // negative when fewer bytes than a header are present.
            long available = Math.Min((long)packet.PacketStreamLength, (long)packet.PacketStream.Length) - offset;
            // The header's own length field caps the copy further, so trailing bytes beyond the
            // declared body are left out.
            long length = Math.Min((long)packet.PacketHeader.length, available);
            // Math.Max turns a negative length into zero, so a short or empty stream yields an
            // empty array rather than an exception from the array constructor.
            byte[] buf = new byte[Math.Max(0L, length)];
            // The copy is skipped for an empty result, so Array.Copy never sees an offset past the
            // end of a stream that holds only part of a header.
            if (buf.Length > 0) Array.Copy(packet.PacketStream, offset, buf, 0, buf.Length);
            return buf;
        }

        #endregion
    }
}
