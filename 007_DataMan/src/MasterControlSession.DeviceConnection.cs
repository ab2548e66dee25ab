/*
 * Turns device replies to backup cancellation, recording deletion, disk distribution, connection
 * and heartbeat commands into response events, and keeps the session's object and video-info lists
 * in step with them. Each handler reads the packet header, branches on its result code, and calls
 * FireResponse with a DeviceEventArgs that carries the sequence number, a ResponseCode and, in
 * most branches, the command pair and a payload. A payload is either the raw bytes after the
 * header, copied by CopyResponsePayload, or an object list that ParseList reads from those bytes
 * and that is then merged into _objList. The two-argument UpdateObjectList and
 * UpdateRecordObjectList change the shared lists only while holding _thisLock.
 */
namespace DataMan
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using global::DataMan.EventArgs;
    using global::DataMan.Enumerations;
    using global::DataMan.Structs;
    using global::DataMan.Utility;
    using global::DataMan.Network;

    /// <summary>
    /// Master control session.
    /// </summary>
    sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        ///	Received response of next video camera to cancel manual backup.
        /// </summary>
        private void OnResultToCancelManualBackup(Packet<VNP_CMD_HEADER> packet)
        {

            // The header supplies the result code that picks the branch, plus the sequence number
            // and command pair that are echoed into the event so the listener can match it to its
            // request.
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == 0 /* success */)
            {
                // The payload is copied out rather than handed over, so the event's Data does not
                // alias the packet buffer.
                var packetData1 = CopyResponsePayload(packet);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CancelManualBackup_OK,
                    Data = packetData1,
                    Command = header.command,
                    SubCommand = header.command_sub
                });

            }
            else if (header.rescode == 0x120A) // request denied (fail for procedure)
            {
                // Of the failure branches, only the denied one sets a Description; the others
                // leave it at its default.
                byte[] packetData2 = CopyResponsePayload(packet);
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CancelManualBackup_Failed,
                    Description = Description.RequestDenied,
                    Data = packetData2,
                    Command = header.command,
                    SubCommand = header.command_sub
                });

            }
            else if (header.rescode == 0x1208) // object not exist
            {
                // The object-not-exist case raises the same event as the generic failure below:
                // CancelManualBackup_Failed, the payload and no Description.
                var packetData2 = CopyResponsePayload(packet);
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CancelManualBackup_Failed,
                    Data = packetData2,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else  // fail and error (device error)
            {
                // Any result code not handled above, device errors included, lands here and still
                // passes the payload along.
                var packetData3 = CopyResponsePayload(packet);
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CancelManualBackup_Failed,
                    Data = packetData3,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        ///	Received response of delete recording files.
        /// </summary>
        private void OnResultToDeleteRecordingFiles(Packet<VNP_CMD_HEADER> packet)
        {

            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == 0 /* success */)
            {
                // On success the bytes after the header are passed through as Data.
                var packetData = CopyResponsePayload(packet);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteRecordingFiles_OK,
                    Data = packetData,
                    Command = header.command,
                    SubCommand = header.command_sub
                });

            }
            else // fail and error
            {
                // A failed deletion raises an event with no Data, so listeners get only the codes
                // and sequence number.
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteRecordingFiles_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        ///	Received response of destribute disks.
        /// </summary>
        private void OnResultToRequestAutoDiskDistribution(Packet<VNP_CMD_HEADER> packet)
        {

            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == 0 /* success */)
            {

                // These lists are built only on success; ParseList fills them from the bytes after
                // the header, which start at the header size and run for the stream length minus
                // that size. A failed distribution therefore leaves the session lists untouched.
                List<VNP_BASE_UNIT> objList = new List<VNP_BASE_UNIT>();
                List<VideoInfo> videoInfoList = new List<VideoInfo>();
                // Parse list
                this.ParseList(ref objList, ref videoInfoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                    packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));
                // Update object list.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                // Data is the freshly parsed list from this packet, not the session's merged
                // _objList.
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.AutoDiskDistribution_OK,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub

                });

            }
            else // fail and error
            {
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.AutoDiskDistribution_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        ///	Received response of request device connection.
        /// </summary>
        private void OnResultToRequestDeviceConnection(Packet<VNP_CMD_HEADER> packet)
        {

            VNP_CMD_HEADER header = packet.PacketHeader;
            // Unlike the disk-distribution handler, parsing runs before the result code is
            // checked, so every branch below, failures included, merges the parsed objects and
            // returns them as Data.
            List<VNP_BASE_UNIT> objList = new List<VNP_BASE_UNIT>();
            List<VideoInfo> videoInfoList = new List<VideoInfo>();
            // Parse list
            this.ParseList(ref objList, ref videoInfoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));
            // Each result code maps to DeviceConnection_Failed with its own Description; only code
            // 0 reports DeviceConnection_OK.
            if (header.rescode == 0) // success
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_OK,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1101)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.UserNotFound,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1102)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.PasswordInvalid,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1103)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.UserCountExceeded,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1104)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                // This branch leaves Command and SubCommand at their defaults, as do the branches
                // for 0x2, 0x203, 0x304, 0x405 and 0x1221.
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.UserAlreadyConnected,
                    Data = objList
                });
            }
            else if (header.rescode == 0x2)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.ObjectNotExist,
                    Data = objList
                });
            }
            else if (header.rescode == 0x201)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.NotConnected,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x203)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.NetworkError,
                    Data = objList
                });
            }
            else if (header.rescode == 0x304)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.ParameterInvalid,
                    Data = objList
                });
            }
            else if (header.rescode == 0x403)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.MacMismatch,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x504)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.DBError,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x405)
            {
                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.UnauthorizedUserAccount,
                    Data = objList
                });
            }
            else if (header.rescode == 0x1221)
            {

                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Description = Description.NotSupportModel,
                    Data = objList
                });
            }
            else
            {

                // Save login users.
                this.UpdateObjectList(objList, videoInfoList, header.command_sub);

                // Any code not listed above fails with no Description but still carries the parsed
                // objects and the command pair.
                this.FireResponse(new DeviceEventArgs()
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeviceConnection_Failed,
                    Data = objList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        ///	Received response of Heartbeat.
        /// </summary>
        private void OnResultToHeartbeat(Packet<VNP_CMD_HEADER> packet)
        {
            // A heartbeat reply only has its header read; it raises no event and changes no list.
            var header = packet.PacketHeader;
        }

        /// <summary>
        /// Copies the payload that follows the header, clamped so that neither the declared length
        /// nor a short stream can read past the valid bytes.
        /// </summary>
        private static byte[] CopyResponsePayload(Packet<VNP_CMD_HEADER> packet)
        {
            // The payload starts right after the marshalled header, so its size is the offset.
            int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
            // The smaller of the reported stream length and the real array length bounds the data.
            // For example, with a 32-byte header, a 100-byte array and PacketStreamLength 90,
            // available is 58.
            long available = Math.Min(packet.PacketStreamLength, (long)packet.PacketStream.Length) - offset;
            // The header's declared length is clamped to 0..available; in the example above a
            // declared 120 gives 58 and a declared 40 gives 40, and a stream shorter than the
            // header gives 0.
            long length = Math.Max(0L, Math.Min(packet.PacketHeader.length, available));
            // The cast cannot overflow, because length never exceeds the array length.
            var data = new byte[(int)length];
            if (data.Length > 0)
                Array.Copy(packet.PacketStream, offset, data, 0, data.Length);
            // An empty array rather than null is returned when there is no payload.
            return data;
        }

        /// <summary>
        /// Copies status, and for cameras current_disk, from each reported object onto the matching
        /// stored object, found by uid, type and sub_type, and returns the stored instances.
        /// </summary>
        private List<VNP_BASE_UNIT> UpdateRecordObjectList(List<VNP_BASE_UNIT> objList)
        {

            List<VNP_BASE_UNIT> retList = new List<VNP_BASE_UNIT>();
            int idx;
            // Lookup and update run under the same lock as the list merges, so an index found here
            // stays valid while it is used.
            lock (this._thisLock)
            {

                foreach (VNP_BASE_UNIT each in objList)
                {
                    idx = this.GetObjectIndex(each.uid, each.type, each.sub_type);

                    // Reported objects with no stored match are skipped and do not appear in the
                    // result.
                    if (idx >= 0)
                    {
                        // Only status changes; every other field of the stored object keeps its
                        // value.
                        _objList[idx].status = each.status;
                        if (each.type == (int)VNP_ObjectTypes.VNP_CAMERA)
                        {
                            ((VNP_CAMERA)_objList[idx]).current_disk = ((VNP_CAMERA)each).current_disk;
                        }
                        // The stored object is returned, not the incoming one, so callers see the
                        // merged state.
                        retList.Add(_objList[idx]);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Applies a batch of object events to _objList and _videoInfoList in list order: report
        /// adds, remove deletes with its dependents, modify replaces or adds. Event types other
        /// than these three are ignored.
        /// </summary>
        private void UpdateObjectList(List<VNP_BASE_UNIT> objList, List<VideoInfo> videoInfoList)
        {
            List<VideoInfo> videoInfoListTemp;
            int removedIndex;

            lock (this._thisLock)
            {

                // Events are applied one by one, so a later event in the same batch sees the
                // effects of earlier ones.
                foreach (VNP_BASE_UNIT currentObj in objList)
                {

                    if (currentObj.event_type == (int)VRTVEvent.EVENT_OBJECTREPORT)
                    {
                        // A report is appended without checking for an existing entry, so
                        // repeating a report stores the object twice.
                        this._objList.Add(currentObj);

                        if (currentObj.type == (int)VNP_ObjectTypes.VNP_RECORDPLAN)
                        {
                            // For a record plan, only the parsed video infos whose VideoID equals
                            // the plan's uid are kept.
                            videoInfoListTemp = ObjectByteArrayConverter.FindAll(videoInfoList, delegate(VideoInfo info)
                            {
                                return info.VideoID == currentObj.uid;
                            });
                            // Video infos are attached only for record plans; reports of other
                            // types add nothing to _videoInfoList.
                            if (videoInfoListTemp.Count > 0)
                                this._videoInfoList.AddRange(videoInfoListTemp);
                        }
                    }
                    else if (currentObj.event_type == (int)VRTVEvent.EVENT_OBJECTREMOVE)
                    {

                        // The index is looked up from the incoming object; if nothing matches, the
                        // remove event has no effect, dependents included.
                        removedIndex = this.GetObjectIndex(currentObj);

                        if (removedIndex >= 0)
                        {
                            // The object itself is removed first; its dependents are then swept by
                            // uid.
                            this._objList.RemoveAt(removedIndex);
                            if (currentObj.type == (int)VNP_ObjectTypes.VNP_CAMERA)
                            {
                                // Only cameras are matched: the list holds every kind of object.
                                ObjectByteArrayConverter.RemoveAll(this._objList, delegate(VNP_BASE_UNIT each)
                                {
                                    // This drops every camera whose current_disk holds the removed
                                    // object's uid, along with the object removed above.
                                    return (each is VNP_CAMERA && currentObj.uid == ((VNP_CAMERA)each).current_disk);
                                });
                            }
                            else if (currentObj.type == (int)VNP_ObjectTypes.VNP_RECORDPLAN)
                            {
                                // Removing a record plan also drops all its video infos, matched
                                // by VideoID.
                                ObjectByteArrayConverter.RemoveAll(this._videoInfoList, delegate(VideoInfo each)
                                {
                                    return (currentObj.uid == each.VideoID);
                                });
                            }
                        }
                    }
                    else if (currentObj.event_type == (int)VRTVEvent.EVENT_OBJECTMODIFY)
                    {

                        // The index is found before the HDD check because both paths below need
                        // it.
                        int idx = this.GetObjectIndex(currentObj);

                        // If current device is invovoled with managing HDD, remove all things related away from existed list.
                        if ((currentObj.status & (int)VNP_DeviceStatus.HDD_SERVICE) != 0 && currentObj.type == (int)VNP_ObjectTypes.VNP_CAMERA)
                        {
                            // If the HDD-serving camera is not stored, nothing is removed, and it
                            // is not added either.
                            if (idx >= 0)
                            {
                                this._objList.RemoveAt(idx);
                                ObjectByteArrayConverter.RemoveAll(this._objList, delegate(VNP_BASE_UNIT each)
                                {
                                    return (each is VNP_CAMERA && currentObj.uid == ((VNP_CAMERA)each).current_disk);
                                });
                            }
                        }
                        else
                        {

                            if (idx >= 0) // update
                            {
                                // An existing entry is replaced whole by the incoming object
                                // rather than updated field by field.
                                this._objList[idx] = currentObj;
                            }
                            else // new
                            {
                                // A modify for an unknown object adds it, so a modify that arrives
                                // before its report still ends up in the list.
                                this._objList.Add(currentObj);
                            }
                        }
                    }
                }
            }
        }
    }
}
