/*
 * Handles a drive-removed event under lockStorageServer. It sends a copy of the local
 * StorageServer as an UPDATE_UNIT / DISK_ALLOC_INFO request tagged as a disk error. If the drive
 * is in m_AllocateISCSIDisks, it adds the drive to the storage's removed-disk mask, saves that to
 * the DB and object list, and drops it from m_AllocateISCSIDisks. Each activated camera recording
 * to that drive loses the drive bit and keeps the drive and its schedule as removed. Its schedule
 * is cleared once no drive is left, and the camera goes through a simple-unit update and a
 * CAMERA_DISK request. After the lock, a DELETE_OBJECT event goes to clients and a video-loss log
 * is written; the removed-disk mask set here is the one RecoverDiskStatusWhenISCSIDiskAdded checks
 * and clears.
 */
using System.Collections.Generic;
using System.Linq;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using System.Management;

namespace DllMstrSysMan
{
	internal partial class SystemControl
	{
		private RET_TYPE OnEventISCSIDiskRemoved(EventObj evtObj)
		{
			// diskChar is used as a bit mask against m_AllocateISCSIDisks, the storage's
			// removed-disk mask and each camera's record-disk mask.
			DRIVE_INDEX diskChar = (DRIVE_INDEX)evtObj.m_nParam;

			// <-- lock
			lock (lockStorageServer)
			{
				RequestObj reqObj = new RequestObj();
				reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
				reqObj.m_nCommand = REQ_TYPE.UPDATE_UNIT;
				reqObj.m_nSubCommand = SUB_REQ_TYPE.DISK_ALLOC_INFO;
				reqObj.m_nParam = (int)EVENT_CREATE_TYPE.DISK_ERROR_EVENT;
				reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;

				/* Init Log ~ CheckAllocationDisk() */
				StorageServer storageRes = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
				if (storageRes != null)
				{
					foreach (DiskInfo info in storageRes.m_lstDiskInfo)
					{
						DRIVE_INDEX d = ConvertDiskNameToDriveIndex(info.m_strName.Substring(0, 1));
					}
				}
				/* Exit Log ~ CheckAllocationDisk() */

				if (storageRes == null)
				{
					reqObj.m_nResCode = RES_CODE.RES_INTERNAL_ERROR;
					// Without a local storage unit nothing is sent, no camera is touched, and no
					// client event or log follows.
					return RET_TYPE.MSTR_SYS_INVALID_UNIT;
				}
				StorageServer storageCopy = storageRes.Copy();
				reqObj.m_nStorageUID = storageCopy.m_nUID;
				reqObj.m_lstData.Clear();
				reqObj.m_lstData.Add(storageCopy);

				// The copy is taken and sent before the removed-disk mask is set, so it carries
				// the storage as it was when the event arrived.
				if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
				{
					return RET_TYPE.MSTR_SYS_INVALID_UNIT;
				}

				// Storage update
				bool bIsAllocateDisk = false;
				// Every bit of diskChar must be allocated. If diskChar has two bits and only one
				// is in m_AllocateISCSIDisks, the event is rejected and the cameras are left
				// unchanged, although the storage request above has already been sent.
				if ((m_AllocateISCSIDisks & diskChar) == diskChar)
				{
					bIsAllocateDisk = true;
				}
				else
				{
					OutputDebugString(2, null, $"OnEventISCSIDiskRemoved() - No disk exist with name [{diskChar.ToString()}] Or invalid event from healthchkMan", null);
					return RET_TYPE.MSTR_SYS_INVALID_UNIT;
				}

				// DB update : remove disk allocated
				if (bIsAllocateDisk)
				{
					// The storage is fetched and copied again. The removed bit is set on this
					// fresh copy, which then replaces the stored unit through the DB and
					// object-list updates.
					storageRes = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
					foreach (DiskInfo info in storageRes.m_lstDiskInfo)
					{
						DRIVE_INDEX d = ConvertDiskNameToDriveIndex(info.m_strName.Substring(0, 1));
					}

					storageCopy = storageRes.Copy();

					storageCopy.m_RemovedAllocateDisk = (storageCopy.m_RemovedAllocateDisk | diskChar);

					// Objlist update & DB update
					if (UpdateUnitToDB(storageCopy) != RET_TYPE.SUCCESS)
						return RET_TYPE.MSTR_SYS_INVALID_UNIT;

					if (UpdateUnitToObjlist(storageCopy) != RET_TYPE.SUCCESS)
						return RET_TYPE.MSTR_SYS_INVALID_UNIT;

					// The allocated bit is cleared only after both updates succeed. If either
					// fails, the bit stays set and a repeated event would pass the check above
					// again.
					m_AllocateISCSIDisks = m_AllocateISCSIDisks & ~diskChar;

					NVRUtil.OutputDebugString($" OnISCSIDiskEventRemoved end - m_AllocateISCSIDisks[{m_AllocateISCSIDisks}] drive[{diskChar}]");
				}

				// camera update
				List<Camera> lstCameras = new List<Camera>();
				// Only activated cameras from the object list are checked. A camera is handled
				// when its record-disk mask shares any bit with diskChar.
				GetActivatedCameraListFromObjlist(ref lstCameras);
				for (int nIndex = 0; nIndex < lstCameras.Count; ++nIndex)
				{
					if ((lstCameras[nIndex].m_Record.m_RecDisk & diskChar) != DRIVE_INDEX.NONE)
					{
						// Store removed disk and schedule info
						lstCameras[nIndex].m_Record.m_RemovedRecDisk = lstCameras[nIndex].m_Record.m_RemovedRecDisk | (lstCameras[nIndex].m_Record.m_RecDisk & diskChar);
						// The current schedule UID is saved as removed even when the camera still
						// has other record disks, replacing any value saved earlier.
						lstCameras[nIndex].m_Record.m_nRemovedScheduleUID = lstCameras[nIndex].m_Record.m_nScheduleUID;

						// Cleanup removed disk info
						lstCameras[nIndex].m_Record.m_RecDisk = lstCameras[nIndex].m_Record.m_RecDisk & ~diskChar;
						// The schedule is cleared only when no record disk remains, and only a
						// non-zero schedule leads to the storage schedule update; cameras with
						// disks left keep their schedule.
						if (lstCameras[nIndex].m_Record.m_RecDisk == DRIVE_INDEX.NONE)
						{
							if (lstCameras[nIndex].m_Record.m_nScheduleUID != 0)
							{
								lstCameras[nIndex].m_Record.m_nScheduleUID = 0;

								// DB Update
								if (UpdateCameraScheduleToStorage(lstCameras[nIndex], (int)EVENT_CREATE_TYPE.DISK_ERROR_EVENT) != RET_TYPE.SUCCESS)
									return RET_TYPE.MSTR_SYS_INVALID_UNIT;

								OutputDebugString(1, "OnEventISCSIDiskRemoved", $"req cmd[UPDATE_OBJECT] sub_cmd[CAMERA_SCHEDULE] camera_name[{lstCameras[nIndex].m_strName}] schedule[{lstCameras[nIndex].m_Record.m_nScheduleUID}]");
							}
						}

						// Simple Unit Update
						if (UpdateSimpleUnitWithEvent(lstCameras[nIndex]) != RET_TYPE.SUCCESS)
							return RET_TYPE.MSTR_SYS_INVALID_UNIT;

						OutputDebugString(1, "OnEventISCSIDiskRemoved", $"evt cmd[{evtObj.m_nCommand}] camera[{lstCameras[nIndex].m_strName}] removed_disk[{lstCameras[nIndex].m_Record.m_RemovedRecDisk}] removed_schedule[{lstCameras[nIndex].m_Record.m_nRemovedScheduleUID}] rec_disk[{lstCameras[nIndex].m_Record.m_RecDisk}] schedule[{lstCameras[nIndex].m_Record.m_nScheduleUID}]");

						// Recorder Update
						RequestObj req = new RequestObj();
						// If any camera update or send fails, the method returns at once. Cameras
						// later in the list are not processed, and the client event and log are
						// skipped.
						req.m_nSeqID = m_MstrSysManager.GetNextSeqID();
						req.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
						req.m_nSubCommand = SUB_REQ_TYPE.CAMERA_DISK;
						req.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
						req.m_lstData.Add(lstCameras[nIndex]);
						if (RequestToRemoting(req) != RET_TYPE.SUCCESS)
							return RET_TYPE.MSTR_SYS_INVALID_UNIT;

						OutputDebugString(1, "OnEventISCSIDiskRemoved", $"req cmd[UPDATE_OBJECT] sub_cmd[CAMERA_DISK] camera_name[{lstCameras[nIndex].m_strName}] rec_disk[{lstCameras[nIndex].m_Record.m_RecDisk}]");
					}
				}
			}
			// -->

			// Send event to Client
			DiskInfo diskInfo = new DiskInfo();
			// The client event carries only the storage UID and the disk name rebuilt from the
			// event parameter, and it is sent after the lock is released.
			diskInfo.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
			diskInfo.m_strName = ConvertDriveIndexToDiskNameEx(evtObj.m_nParam);

			// A failed send returns before the video-loss log is written.
			if (SendObjectEvent(diskInfo, EVENT_TYPE.DELETE_OBJECT, 0, SUB_EVENT_TYPE.REMOVED_ALLOCATE_DISK) != RET_TYPE.SUCCESS)
			{
				return RET_TYPE.MSTR_SYS_INVALID_UNIT;
			}

			OutputDebugString(1, "OnEventISCSIDiskRemoved", $"evt cmd[DELETE_OBJECT] sub_cmd[STORAGE_DISK_ALLOC] disk_index[{diskChar}] disk_name[{diskInfo.m_strName}]");

			/* Insert Log */
			InsertLog(LOG_TYPE.VIDEO_LOSS_ALLOCATED_DRIVE, null, evtObj.m_nParam);

			return RET_TYPE.SUCCESS;
		}
	}
}
