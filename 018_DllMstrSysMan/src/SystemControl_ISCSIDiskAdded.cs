/*
 * Handles a drive-added event for the local storage server. Under lockStorageServer it copies the
 * local StorageServer unit and sends it to the remoting side as an UPDATE_UNIT / DISK_ALLOC_INFO
 * request tagged as a disk insert, then writes a recovery log. A second routine undoes a recorded
 * removal: it clears the drive's bit from the storage's removed-disk mask and adds it back to
 * m_AllocateISCSIDisks. When recovery recording is on, it also saves the storage unit, marks the
 * matching DiskInfo ready and sends that disk entry as an UPDATE_OBJECT request. Drives are
 * handled as DRIVE_INDEX bit flags throughout.
 */
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;

namespace DllMstrSysMan
{
	internal partial class SystemControl
	{
		private RET_TYPE OnEventISCSIDiskAdded(EventObj evtObj)
		{
			// The DRIVE_INDEX form is used only for the trace; the request and the log take the
			// raw int parameter.
			DRIVE_INDEX diskChar = (DRIVE_INDEX)evtObj.m_nParam;

			OutputDebugString(1, "OnEventISCSIDiskAdded", $"evt cmd[{evtObj.m_nCommand}] disk[{diskChar}]");

			/*** Storage, Camera ***/
			// <-- lock
			lock (lockStorageServer)
			{
				// Holding lockStorageServer serialises this with the drive-removed handler, which
				// takes the same lock around the same storage lookup and remoting send.
				RequestObj reqObj = new RequestObj();
				reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
				reqObj.m_nCommand = REQ_TYPE.UPDATE_UNIT;
				reqObj.m_nSubCommand = SUB_REQ_TYPE.DISK_ALLOC_INFO;
				reqObj.m_nParam = (int)EVENT_CREATE_TYPE.DISK_INSERT_EVENT;
				// m_nParam marks the request as a disk insert, while m_nParam2 carries the drive
				// flag.
				reqObj.m_nParam2 = evtObj.m_nParam;
				reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;

				StorageServer storageRes = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;

				// Without a local storage unit nothing is sent and no log is written.
				if (storageRes == null)
				{
					reqObj.m_nResCode = RES_CODE.RES_INTERNAL_ERROR;
					return RET_TYPE.MSTR_SYS_INVALID_UNIT;
				}

				// A copy of the object-list instance is sent, and the request's storage UID is
				// taken from that copy.
				StorageServer storageCopy = storageRes.Copy();
				reqObj.m_nStorageUID = storageCopy.m_nUID;
				reqObj.m_lstData.Clear();
				reqObj.m_lstData.Add(storageCopy);

				// A failed send returns before InsertLog, so the recovery log is written only
				// after the storage update has gone out.
				if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
				{
					return RET_TYPE.MSTR_SYS_INVALID_UNIT;
				}
			}
			// -->

			/* Insert Log */
			InsertLog(LOG_TYPE.RECOVER_VIDEO_LOSS_ALLOCATED_DRIVE, null, evtObj.m_nParam);


			return RET_TYPE.SUCCESS;
		}

		/// <summary>
		/// If the drive's bit is not in m_RemovedAllocateDisk, nothing changes and the result is
		/// SUCCESS. For example, a removed mask with bits 2 and 4 and a diskParam with bit 2 leaves
		/// only bit 4 in the mask and adds bit 2 to m_AllocateISCSIDisks.
		/// </summary>
		private RET_TYPE RecoverDiskStatusWhenISCSIDiskAdded(int diskParam,StorageServer storageRes)
		{
			if ((storageRes.m_RemovedAllocateDisk & (DRIVE_INDEX)diskParam) == DRIVE_INDEX.NONE)
			{
				return RET_TYPE.SUCCESS;
			}

			storageRes.m_RemovedAllocateDisk &= ~((DRIVE_INDEX)diskParam);

			m_AllocateISCSIDisks |= (DRIVE_INDEX)diskParam;
			NVRUtil.OutputDebugString($"OnISCSIDiskEventAdded End - m_AllocateISCSIDisks[{m_AllocateISCSIDisks}] drive[{diskParam}]");

			// With recovery recording disabled, only the two in-memory masks change: nothing is
			// written to the DB or object list, and no request is sent.
			if (storageRes.m_RecordInfo.m_nUseRecoverRec == 0)  // disable
			{
				return RET_TYPE.SUCCESS;
			}

			// The DB is updated before the object list. Either failure returns before any disk
			// status changes.
			if (UpdateUnitToDB(storageRes) != RET_TYPE.SUCCESS)
				return RET_TYPE.MSTR_SYS_INVALID_UNIT;

			if (UpdateUnitToObjlist(storageRes) != RET_TYPE.SUCCESS)
				return RET_TYPE.MSTR_SYS_INVALID_UNIT;

			{
				// Only the first character of each DiskInfo name is compared with the converted
				// drive name. The loop stops at the first match, so at most one disk entry is set
				// to E_READY and sent.
				string strDiskName = ConvertDriveIndexToDiskNameEx(diskParam);

				for (int nIndex = 0; nIndex < storageRes.m_lstDiskInfo.Count; ++nIndex)
				{
					DiskInfo info = storageRes.m_lstDiskInfo[nIndex];

					if (info.m_strName[0].ToString() == strDiskName)
					{
						info.m_nDiskStatus = DISK_STATUS.E_READY;

						RequestObj reqObj = new RequestObj();

						reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
						reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
						reqObj.m_nSubCommand = SUB_REQ_TYPE.DISK_ALLOC_INFO;
						reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
						reqObj.m_nParam = (int)EVENT_CREATE_TYPE.DISK_INSERT_EVENT;
						reqObj.m_nParam2 = diskParam;
						// The DiskInfo from the storage's own list is sent after its status has
						// been changed in place.
						reqObj.m_lstData.Add(info);

						if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
						{
							return RET_TYPE.MSTR_SYS_INVALID_UNIT;
						}

						OutputDebugString(1, "RecoverDiskStatusWhenISCSIDiskAdded", $"req cmd[UPDATE_OBJECT] sub_cmd[STORAGE_DISK_ALLOC] disk_name[{info.m_strName}] disk_status[{info.m_nDiskStatus}]");
						break;
					}
				}
			}

			return RET_TYPE.SUCCESS;
		}
	}
}
