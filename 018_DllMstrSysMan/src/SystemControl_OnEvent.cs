/*
 * Routes an incoming EventObj to its handler by command, taking the lock that handler's area uses,
 * then logs the event, plays its sound and forwards it to clients. Events are dropped with SUCCESS
 * unless the service has started or a configuration init or import is in progress. Several
 * commands return early and so skip logging, sound and forwarding. In the shared tail, record
 * events are rewritten into an UPDATE_OBJECT that carries the camera unit. Every path returns
 * SUCCESS; the handler's result only decides whether clients are notified.
 */
using System;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;

namespace DllMstrSysMan
{
	internal partial class SystemControl
	{
		public RET_TYPE OnEvent(EventObj eventObj)
		{
			if(bStartService == false && m_bCfgInit == false && m_bCfgImport == false)
			{
				return RET_TYPE.SUCCESS;
			}
			
			// Commands with no case keep this error value, so they are logged and sound-played but
			// not sent to clients.
			RET_TYPE nRet = RET_TYPE.MSTR_INTERNAL_ERROR;

			// The time stamp is converted to UTC and then labelled with the UTC kind.
			eventObj.m_tEvent = eventObj.m_tEvent.ToUniversalTime();
			eventObj.m_tEvent = DateTime.SpecifyKind(eventObj.m_tEvent, DateTimeKind.Utc);

			NVRUtil.WriteTraceToFile(String.Format("OnEvent Start [{0}:{1}:{2}]", eventObj.m_nCommand, eventObj.m_nSubCommand, eventObj.m_nParam), m_nRegTraceLevel, 5);

			// Processing Depends on Command Type
			switch (eventObj.m_nCommand)
			{
				// Camera Event
				case EVENT_TYPE.CONNECT_STORAGE:
					{
						WriteLogToFile("OnEventConnectStorage");

						// bIsRemoteConnected follows the handler's result: true on SUCCESS, false
						// on anything else.
						nRet = OnEventConnectStorage(eventObj);

						if (nRet == RET_TYPE.SUCCESS)
						{
							bIsRemoteConnected = true;
						}
						else
						{
							bIsRemoteConnected = false;
						}
					}
					break;

				case EVENT_TYPE.CONNECT_DEVICE:
				case EVENT_TYPE.EVT_DEVICE_CONNECTED:      // the storage's report (015, through 022)
					{
						lock (lockActivateCamObj)
						{
							// Both connect commands store CONNECT_DEVICE in m_nParam before the
							// handler runs. m_nCommand is left as it is, so SaveLog and clients
							// still see the original command.
							eventObj.m_nParam = (int)EVENT_TYPE.CONNECT_DEVICE;

							nRet = OnEventConnectDevice(eventObj);
						}						
					}
					break;

				case EVENT_TYPE.DISCONNECT_STORAGE:
					{
						WriteLogToFile("OnEventDisconnectStorage");

						// During a config init or import, a storage disconnect is passed to that
						// routine with true instead of the normal unit disconnect. In every branch
						// the connection flag is cleared and the method returns before logging or
						// forwarding.
						if (m_bCfgInit)
						{
							OnInitCfgFromStorage(true);
						}
						else if(m_bCfgImport)
						{
							OnImportCfgFromStorage(true);
						}
						else
						{
							nRet = OnEventDisconnectUnit(eventObj);
						}

						bIsRemoteConnected = false;

						return RET_TYPE.SUCCESS;
					}
				case EVENT_TYPE.DISCONNECT_DEVICE:
				case EVENT_TYPE.EVT_DEVICE_DISCONNECTED:
					{
						eventObj.m_nParam = (int)EVENT_TYPE.DISCONNECT_DEVICE;
						nRet = OnEventDisconnectDevice(eventObj);
					}
					break;

				case EVENT_TYPE.ADD_OBJECT:
					// Add, update and delete events return right after their handler whatever its
					// result, so they are not logged, sounded or forwarded here.
					nRet = OnAddUnitWithEvent(eventObj);
					return RET_TYPE.SUCCESS;

				case EVENT_TYPE.UPDATE_OBJECT:
					nRet = OnUpdateUnitWithEvent(eventObj);
					return RET_TYPE.SUCCESS;

				case EVENT_TYPE.DELETE_OBJECT:
					nRet = OnDeleteUnitWithEvent(eventObj);
					return RET_TYPE.SUCCESS;

				case EVENT_TYPE.BACKUP_PROGRESS_START:
				case EVENT_TYPE.BACKUP_PROGRESS_END:
					// Only backup-schedule progress events with a non-zero UID update the
					// schedule. DB or object-list failures are traced, and the event still counts
					// as a success.
					if (eventObj.m_nSubCommand == SUB_EVENT_TYPE.BACKUP_SCHEDULE && eventObj.m_nUID != 0)
					{
						// If the UID does not name a BackupSchedule, target is null and nothing is updated.
						BackupSchedule target = GetUnitFromObjlist(eventObj.m_nUID) as BackupSchedule;
						if (target != null)
						{
							target.m_nProgressType = (eventObj.m_nCommand == EVENT_TYPE.BACKUP_PROGRESS_START ? BACKUP_SCHEDULE_PROGRESS_TYPE.START : BACKUP_SCHEDULE_PROGRESS_TYPE.END );

							if (UpdateUnitToDB(target) != RET_TYPE.SUCCESS)
								NVRUtil.OutputDebugString(1, this, "##### fail to update BackupSchedule unit - UpdateUnitToDB()");

							if (UpdateUnitToObjlist(target) != RET_TYPE.SUCCESS)
								NVRUtil.OutputDebugString(1, this, "##### fail to update BackupSchedule unit - UpdateUnitToObjlist()");
						}
					}

					nRet = RET_TYPE.SUCCESS;
					break;

				case EVENT_TYPE.BACKUP_MANUAL_RESPONSE:
					
					nRet = RET_TYPE.SUCCESS;
					break;

				case EVENT_TYPE.STORAGE_DISK_ALLOC:
					return RET_TYPE.SUCCESS;

				case EVENT_TYPE.RECORD_ERROR_INFO:
					{
						nRet = RET_TYPE.SUCCESS;
						StorageServer storageUnit = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;

						// With overwrite enabled on the local storage, the record error is
						// dropped. Otherwise it falls through to logging and forwarding with
						// SUCCESS.
						if (storageUnit.m_RecordInfo.m_nUseOverwrite == 1)
						{
							return RET_TYPE.SUCCESS;
						}
					}
					break;

				case EVENT_TYPE.DEBUG_INFO:
					nRet = RET_TYPE.SUCCESS;
					return RET_TYPE.SUCCESS;


				case EVENT_TYPE.CAMERA_RECORD_SCHEDULE_START:
				case EVENT_TYPE.CAMERA_RECORD_SCHEDULE_END:
				case EVENT_TYPE.CAMERA_RECORD_EVENT:
					{
						// Record schedule, record event and record-disk handlers all run under
						// lockRecord, so they never overlap.
						lock (lockRecord)
						{
							nRet = OnEventRecord(eventObj);
						}
					}
					break;

				case EVENT_TYPE.CAMERA_RECORD_DISK:
					{
						lock (lockRecord)
						{
							nRet = OnEventCameraRecordDisk(eventObj);
						}
					}
					break;

				case EVENT_TYPE.DEVICE_DISCOVERY:
				case EVENT_TYPE.DEVICE_UNDISCOVERY:
				case EVENT_TYPE.DEVICE_OVERLOADED:
				case EVENT_TYPE.DEVICE_UNDER_NORMAL:
				case EVENT_TYPE.DEVICE_RECONNECTING:
				case EVENT_TYPE.DEVICE_MD_CHANGED:
				case EVENT_TYPE.DEVICE_MONITORING:					
					nRet = OnEventDevice(eventObj);
					break;

				case EVENT_TYPE.DEVICE_LICENSE_CHANGED:
				case EVENT_TYPE.DEVICE_LICENSE_EXPIRED:
					nRet = OnEventLicense(eventObj);
					break;

				case EVENT_TYPE.CASE_CODEC_RECONNECT:
					{
						nRet = OnEventCodecReconnect(eventObj);
					}
					break;

				case EVENT_TYPE.STORAGE_DRIVE_REMOVED:
					{
						// The drive-removed and drive-added handlers take lockStorageServer
						// themselves.
						nRet = OnEventISCSIDiskRemoved(eventObj);
					}
					break;

				case EVENT_TYPE.STORAGE_DRIVE_ADDED:
					{
						nRet = OnEventISCSIDiskAdded(eventObj);
					}
					break;
			}

			// log insert
			SaveLog(eventObj);
			
			PlayEventSound(eventObj);


			// for Client event
			if (eventObj.m_nCommand == EVENT_TYPE.CAMERA_RECORD_SCHEDULE_START ||
				eventObj.m_nCommand == EVENT_TYPE.CAMERA_RECORD_SCHEDULE_END ||
				eventObj.m_nCommand == EVENT_TYPE.CAMERA_RECORD_EVENT)
			{
				// This rewrite runs after SaveLog and PlayEventSound, so those see the original
				// record command. Clients get the current unit as UPDATE_OBJECT /
				// EXCEPT_RECORD_INFO with the original command kept in m_nParam. If the UID is not
				// in the object list, the event goes out unchanged.
				Unit uUnit = GetUnitFromObjlist(eventObj.m_nUID);
				if (uUnit != null)
				{
					eventObj.m_nParam = (int)eventObj.m_nCommand;
					eventObj.m_nCommand = EVENT_TYPE.UPDATE_OBJECT;
					eventObj.m_nSubCommand = SUB_EVENT_TYPE.EXCEPT_RECORD_INFO;
					eventObj.m_lstData.Clear();
					eventObj.m_lstData.Add(uUnit);
				}
			}

			if (nRet == RET_TYPE.SUCCESS)
			{
				EventToClient(eventObj);
			}

			return RET_TYPE.SUCCESS;
		}
	}
}
