/*
 * Handles the device's replies to cancel-manual-backup, delete-recording-files,
 * auto-disk-distribution and device-connection requests. Each handler reads the VNP_CMD_HEADER at
 * the front of the packet and maps its rescode to a ResponseCode, plus a Description for some
 * failures. It then raises the result through FireResponse, tagged with the request's sequence
 * number. Replies with payloads carry either the raw bytes after the header, cut by CopyPayload,
 * or a list parsed by ParseList. Parsed lists update the shared _objList and _videoInfoList caches
 * under _thisLock before FireResponse runs, so listeners see the cache already updated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DataMan.Utils;
using DataMan.Network;
using DataMan.Structs;
using DataMan.EventArgs;
using DataMan.Enumerations;

using Enums = global::DataMan.Enumerations;

namespace DataMan
{
	/// <summary>
	/// MasterControl Session.
	/// </summary>
	internal sealed partial class MasterControlSession : ControlSession
	{
		/// <summary>
		/// Each branch copies the payload and raises an event, but only success yields
		/// CancelManualBackup_OK. Every other rescode yields CancelManualBackup_Failed, and only
		/// some of those add a Description.
		/// </summary>
		private void OnResultToCancelManualBackup (Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER cmdData = packet.PacketHeader;
			byte[] source;
			
			if (cmdData.rescode == (int)HRESULT.SUCCEEDED)
			{
				source = CopyPayload (packet, cmdData.length);

				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.CancelManualBackup_OK,
					Data = source,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			
			else if (cmdData.rescode == (int)HRESULT.MC_E_CHANNEL_MANUALBACKUPTARGET)
			{
				// Only this failure carries Description.RequestDenied. Listeners can tell it apart
				// from the other two failure branches just by that field.
				source = CopyPayload (packet, cmdData.length);

				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.CancelManualBackup_Failed,
					Description = Enums.Description.RequestDenied,
					Data = source,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			
			else if (cmdData.rescode == (int)HRESULT.MC_E_STATUS_NOTBACKINGUP)
			{
				// The not-backing-up reply gets no Description, so to a listener it looks the same
				// as the unrecognised-rescode branch below.
				source = CopyPayload (packet, cmdData.length);

				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.CancelManualBackup_Failed,
					Data = source,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			
			else
			{
				// Unlisted rescodes still forward whatever payload the device sent, clipped by
				// CopyPayload to what the packet really holds.
				source = CopyPayload (packet, cmdData.length);

				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.CancelManualBackup_Failed,
					Data = source,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
		}
		
		/// <summary>
		/// Success forwards the reply payload as raw bytes. Failure raises
		/// DeleteRecordingFiles_Failed with no Data.
		/// </summary>
		private void OnResultToDeleteRecordingFiles (Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER cmdData = packet.PacketHeader;

			if (cmdData.rescode == (int)HRESULT.SUCCEEDED)
			{
				byte[] source = CopyPayload (packet, cmdData.length);

				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeleteRecordingFiles_OK,
					Data = source,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}

			else
			{
				// Unlike the success branch, the failure event leaves Data unset.
				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeleteRecordingFiles_Failed,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
		}
		
		/// <summary>
		/// The reply body is parsed into objects only on success. Those objects are merged into the
		/// session cache and then returned as the event's Data; a failure raises an event with no
		/// list.
		/// </summary>
		private void OnResultToRequestAutoDiskDistribution (Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER cmdData = packet.PacketHeader;

			if (cmdData.rescode == (int)HRESULT.SUCCEEDED)
			{
				List<VNP_BASE_UNIT> objList = new List<VNP_BASE_UNIT>();
				List<VideoInfo> videoInfoList = new List<VideoInfo>();
				
				// Parsing starts right after the fixed header. Its length is the packet's stream
				// length minus the header size, so the header bytes are never read as list
				// entries.
				this.ParseList (ref objList, ref videoInfoList, packet.PacketStream,
				                Marshal.SizeOf (typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf (typeof(VNP_CMD_HEADER)));

				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.AutoDiskDistribution_OK,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			
			else
			{
				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.AutoDiskDistribution_Failed,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
		}
		
		/// <summary>
		/// Parsing and the cache update run in every branch, failures included. The rescode only
		/// chooses the Description sent with DeviceConnection_Failed, or DeviceConnection_OK on
		/// success.
		/// </summary>
		private void OnResultToRequestDeviceConnection (Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER cmdData = packet.PacketHeader;

			List<VNP_BASE_UNIT> objList = new List<VNP_BASE_UNIT>();
			List<VideoInfo> videoInfoList = new List<VideoInfo>();
			
			// This runs before the rescode is checked, so even a rejected connection reports
			// whatever objects the device put in the reply.
			this.ParseList (ref objList, ref videoInfoList, packet.PacketStream,
			                Marshal.SizeOf (typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf (typeof(VNP_CMD_HEADER)));

			// Okay, DeviceConnection is succeeded.
			if (cmdData.rescode == (int)HRESULT.SUCCEEDED)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Connected!
				FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_OK,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub

				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_USER_NOTFOUND)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// User not found
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.UserNotFound,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_USER_INVALIDPASSWORD)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// User password mismatch
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.PasswordInvalid,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_NOFREESESSIONS)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// User count exceeded.
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.UserCountExceeded,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_ALREADYCONNECTED)
			{
				// This branch and the invalid-object, peer-disconnected, invalid-parameter,
				// manage-server and unsupported-model branches set no Command or SubCommand. Those
				// fields keep their DeviceEventArgs defaults.
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// User already connected
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.UserAlreadyConnected,
					Data = objList
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_INVALID_OBJECT)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Object is not exist.
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.ObjectNotExist,
					Data = objList
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_NOTCONNECTED)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// User Session is not connected.
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.NotConnected,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_PEERDISCONNECTED)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Network error
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.NetworkError,
					Data = objList
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_INVALIDPARAMETER)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Parameter invalied
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.ParameterInvalid,
					Data = objList
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_INVALIDMACADDR)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Mac address mismatch
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.MacMismatch,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			else if (cmdData.rescode == (int)HRESULT.DB_E_EXECUTION)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// DB execution error
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.DBError,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_USER_MANAGESVR)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Unauthorized user account
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.UnauthorizedUserAccount,
					Data = objList
				});
			}
			else if (cmdData.rescode == (int)HRESULT.MC_E_NOT_SUPPORT_MODEL)
			{
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				// Not support model
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Description = Enums.Description.NotSupportModel,
					Data = objList
				});
			}
			else
			{
				// Any rescode not matched above still updates the cache and reports a failure, but
				// with no Description.
				UpdateObjectList (objList, videoInfoList, cmdData.command_sub);
				
				this.FireResponse (new DeviceEventArgs {
					Seq = cmdData.sequence,
					ResponseCode = Enums.ResponseCode.DeviceConnection_Failed,
					Data = objList,
					Command = (int)cmdData.command,
					SubCommand = (int)cmdData.command_sub
				});
			}
		}

		/// <summary>
		/// A heartbeat reply only has its header read. It raises no event and leaves both caches
		/// alone.
		/// </summary>
		private void OnResultToHeartbeat (Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER cmdData = packet.PacketHeader;
		}
		
		/// <summary>
		/// Returns the bytes after the header, clipped to the declared length and to the data
		/// actually present. It never returns a negative-sized array.
		/// </summary>
		private static byte[] CopyPayload (Packet<VNP_CMD_HEADER> packet, long length)
		{
			int offset = Marshal.SizeOf (typeof(VNP_CMD_HEADER));
			// The smaller of the reported length and the buffer's real size is used, so a stream
			// length larger than the array cannot push the copy past its end.
			long streamLength = Math.Min ((long)packet.PacketStreamLength, (long)packet.PacketStream.Length);
			long available = Math.Max (0L, streamLength - offset);
			// For example, with a 100-byte stream, a 24-byte header and a declared length of 200,
			// available is 76 and 76 bytes are copied. A declared length of 10 copies 10 bytes,
			// and a negative length gives an empty array.
			byte[] source = new byte[Math.Max (0L, Math.Min (length, available))];
			
			Array.Copy (packet.PacketStream, offset, source, 0, source.Length);
			
			return source;
		}
		
		/// <summary>
		/// Copies status from each incoming object onto its cached match, and current_disk as well
		/// for cameras. Returns the cached instances rather than the incoming ones. Incoming
		/// objects with no match in _objList are skipped.
		/// </summary>
		private List<VNP_BASE_UNIT> UpdateRecordObjectList (List<VNP_BASE_UNIT> objList)
		{
			List<VNP_BASE_UNIT> updated = new List<VNP_BASE_UNIT>();
			
			int index;

			lock (_thisLock)
			{
				foreach (VNP_BASE_UNIT obj in objList)
				{
					// Matching uses uid, type and sub_type together, so two objects sharing a uid
					// but differing in type are kept apart.
					index = this.GetObjectIndex (obj.uid, obj.type, obj.sub_type);
					if (index >= 0)
					{
						_objList[index].status = obj.status;
						if (obj.type == (int)DeviceType.DEVCAM)
							(_objList[index] as VNP_CAMERA).current_disk = (obj as VNP_CAMERA).current_disk;
						// The cached object is added, so callers get the live entries that other
						// lookups will also see.
						updated.Add (_objList[index]);
					}
				}
			}
			
			return updated;
		}
		
		/// <summary>
		/// Applies each incoming object's event_type to the cached _objList and _videoInfoList, all
		/// under _thisLock. Objects whose event_type is not Added, Deleted or Modified are ignored.
		/// </summary>
		private void UpdateObjectList (List<VNP_BASE_UNIT> objList, List<VideoInfo> videoInfoList)
		{
			List<VideoInfo> addedVideo;
			int index;

			lock (_thisLock)
			{
				foreach (VNP_BASE_UNIT currentObj in objList)
				{
					#region Parsing to Event
					// Added objects are appended without checking for an existing match. A
					// repeated Added event for the same object leaves two entries.
					if (currentObj.event_type == (int)Enums.ModificationType.Added)
					{
						// New object
						_objList.Add (currentObj);

						// Video List Add
						if (currentObj.type == (int)Enums.DeviceType.DEVVIDEO)
						{
							// Stream details for a new video channel come from the VideoInfo
							// entries parsed in the same reply that match its uid, type and
							// subtype. If none match, no VideoInfo is added.
							addedVideo = videoInfoList.FindAll (v => v.uid == currentObj.uid && v.type == currentObj.type && v.subtype == currentObj.sub_type);
							if (addedVideo.Count > 0)
								_videoInfoList.AddRange (addedVideo);
						}
					}
					else if (currentObj.event_type == (int)Enums.ModificationType.Deleted)
					{
						// Deleting object
						index = this.GetObjectIndex (currentObj);
						if (index >= 0)
						{
							// The matched entry is removed before RemoveAll runs because RemoveAll
							// shifts the list, which would leave index pointing at a different
							// object.
							_objList.RemoveAt (index);
							
							if (currentObj.type == (int)Enums.DeviceType.DEVCAM)
							{
								// Deleting a camera also drops every video and cue object with the
								// same uid, so no child entries stay behind without their camera.
								_objList.RemoveAll (o => (o.type == (int)Enums.DeviceType.DEVVIDEO 
								                          || o.type == (int)Enums.DeviceType.DEVCUE) && o.uid == currentObj.uid);
							}
							else if (currentObj.type == (int)Enums.DeviceType.DEVVIDEO)
							{
								// Stream details for a removed video channel are matched by uid,
								// type and subtype, so only that channel's VideoInfo is dropped.
								_videoInfoList.RemoveAll (v => v.uid == currentObj.uid && v.type == currentObj.type && v.subtype == currentObj.sub_type);
							}
						}
					}
					else if (currentObj.event_type == (int)Enums.ModificationType.Modified)
					{
						// Modifying object
						index = this.GetObjectIndex (currentObj);
						
						// A modified camera with bit 0x0400 set in status is removed along with
						// its video and cue objects, the same way as a deletion. Nothing is stored
						// for it if it was not cached.
						if ((currentObj.status & 0x0400) != 0 && currentObj.type == (int)Enums.DeviceType.DEVCAM)
						{
							if (index >= 0)
							{
								_objList.RemoveAt (index);
								_objList.RemoveAll (o => (o.type == (int)Enums.DeviceType.DEVVIDEO 
								                          || o.type == (int)Enums.DeviceType.DEVCUE) && o.uid == currentObj.uid);
							}
						}
						else
						{
							// Any other modification replaces the cached entry in place, keeping
							// its position in the list, or appends it when no match exists.
							if (index >= 0)
								_objList [index] = currentObj;
							else
								_objList.Add (currentObj);
						}
					}
					#endregion
				}
			}
		}
	}
}
