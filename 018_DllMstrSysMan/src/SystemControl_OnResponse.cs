/*
 * Handles the response to a request sent earlier. It traces the response, then branches on the
 * request command and result code to apply the outcome to the object list and connection state.
 * Finally it passes the request to ResponseToRequestor, whose result becomes the return value.
 * Some branches rewrite m_nCommand to UPDATE_OBJECT before that hand-off, and a few return SUCCESS
 * early without it. Delete responses, and some failed deactivate responses, also set the
 * m_hDeviceDeleteDoneEvent and m_hDeviceDisconnectDoneEvent handles.
 */
using System;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;

namespace DllMstrSysMan
{
	internal partial class SystemControl
	{
		public RET_TYPE OnResponse(RequestObj reqObj)
		{
			RET_TYPE nRet = RET_TYPE.SUCCESS;
			
			// The start is written both to the trace file and to debug output.
			NVRUtil.WriteTraceToFile(String.Format("OnResponse Start Cmd[{0}:{1}] Res[{2}]", reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_nResCode), m_nRegTraceLevel, 1);
			NVRUtil.OutputDebugString(String.Format("OnResponse Start Cmd[{0}:{1}] Res[{2}]", reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_nResCode));

			// Processing Depends on Command Type
			switch (reqObj.m_nCommand)
			{
				// A CREATE_OBJECT for a UNIT tagged as a device-creation event goes to
				// OnCreateNewMacDevice whatever its result code. Otherwise the unit is created on
				// success, or under EXCEPT_RECORD_INFO in three cases: a duplicate or
				// max-connection result for general or MD cameras, or any result for DRCTL or
				// adaptive cameras.
				case REQ_TYPE.CREATE_OBJECT :
					if (reqObj.m_nSubCommand == SUB_REQ_TYPE.UNIT && 
						reqObj.m_nParam == (int)EVENT_CREATE_TYPE.CREATE_DEVICE_EVENT)
					{
						OnCreateNewMacDevice(reqObj);
					}
					else if (reqObj.m_nResCode == RES_CODE.SUCCESS ||
						(reqObj.m_nSubCommand == SUB_REQ_TYPE.EXCEPT_RECORD_INFO && 
						 (((reqObj.m_nResCode == RES_CODE.RES_DEVICE_CONNECT_DUPLICATE ||
						 reqObj.m_nResCode == RES_CODE.RES_DEVICE_CONNECT_MAX) && 
						 ((((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.GENERAL_CAMERA) ||
						  (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.MD_CAMERA))) ||
						  (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.DRCTL) ||
						  (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.ADAPTIVE_CAMERA))))
					{
						// If the create response itself reports RES_INTERNAL_ERROR, the method
						// returns SUCCESS before ResponseToRequestor is called.
						OnCreateUnit(reqObj);

						if (reqObj.m_nSubCommand == SUB_REQ_TYPE.STORAGE)
						{
							bIsRemoteConnected = true;
						}

						if (reqObj.m_nResCode == RES_CODE.RES_INTERNAL_ERROR)
							return RET_TYPE.SUCCESS;
					}
					else
					{
						if (reqObj.m_nSubCommand == SUB_REQ_TYPE.EXCEPT_RECORD_INFO)
						{
							// Failed EXCEPT_RECORD_INFO creates are passed on to the requester as
							// UPDATE_OBJECT.
							reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
						}

						// 상황에 따라 Activate_Camera 가 리모팅 끊겼을 때 생기는데, 이때는 DeleteGarbageUnit 호출은 되야 함
						// 여기서 정리...
						if (reqObj.m_lstData.Count > 0)
						{
							// If the first unit is the local storage, the switch is left without
							// calling DeleteGarbageUnit. An empty data list goes straight to
							// DeleteGarbageUnit.
							Unit u = (Unit)reqObj.m_lstData[0];
							if (u.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID)
								break;
						}

						DeleteGarbageUnit(reqObj);
					}
				break;

				case REQ_TYPE.UPDATE_OBJECT:
					// Success, or any EXCEPT_RECORD_INFO response, updates the unit. NVR_UPDATE
					// and NVR_INFO then return without calling ResponseToRequestor.
					if (reqObj.m_nResCode == RES_CODE.SUCCESS ||
						 (reqObj.m_nSubCommand == SUB_REQ_TYPE.EXCEPT_RECORD_INFO))
					{
						OnUpdateUnitWithResponse(reqObj);

						if (reqObj.m_nSubCommand == SUB_REQ_TYPE.NVR_UPDATE ||
							reqObj.m_nSubCommand == SUB_REQ_TYPE.NVR_INFO)
						{
							return RET_TYPE.SUCCESS;
						}
					}

					// CAMERA_INFO responses are also applied when the result says the info was
					// unchanged or the DB update failed.
					if (reqObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_INFO)
					{
						if ((reqObj.m_nResCode == RES_CODE.RES_CAM_INFO_CHG_SAME) 
							|| (reqObj.m_nResCode == RES_CODE.DB_UPDATE_FAILED))
						{
							OnUpdateUnitWithResponse(reqObj);
						}						
					}

					// A drive-disconnected result calls UpdateUnitFamilyWithEvent with
					// UNIT_STATUS_UNKNOWN for the storage, but only if its UID is in the object
					// list.
					if (reqObj.m_nResCode == RES_CODE.RES_DRIVE_DISCONNECTED)
					{
						Unit uStorage = GetUnitFromObjlist(reqObj.m_nStorageUID);

						if (uStorage != null)
						{
							UpdateUnitFamilyWithEvent(ref uStorage, 0, false, UNIT_STATUS.UNIT_STATUS_UNKNOWN);
						}
					}


					// NVR_UPDATE returns here even on failure, so no NVR_UPDATE response reaches
					// ResponseToRequestor.
					if (reqObj.m_nSubCommand == SUB_REQ_TYPE.NVR_UPDATE)
					{
						return RET_TYPE.SUCCESS;
					}
					break;

				case REQ_TYPE.DELETE_OBJECT:
					// MAC-device deletes return right after OnDeleteDeviceMACAddress, without
					// setting the delete-done event or calling ResponseToRequestor.
					if (reqObj.m_nParam == (int)EVENT_CREATE_TYPE.CREATE_DEVICE_EVENT)
					{
						OnDeleteDeviceMACAddress(reqObj);
						return nRet;
					}
					else if (reqObj.m_nResCode == RES_CODE.SUCCESS ||
						((reqObj.m_nResCode == RES_CODE.RES_NO_LICENSE) &&
						  (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.MICROPHONE)) ||
						(((reqObj.m_nResCode == RES_CODE.RES_DEVICE_CONNECT_DUPLICATE ||
						  reqObj.m_nResCode == RES_CODE.RES_DEVICE_CONNECT_MAX ||
						  reqObj.m_nResCode == RES_CODE.RES_INTERNAL_ERROR) &&
						  (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.GENERAL_CAMERA ||
						   ((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.MD_CAMERA)) ||
					   (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.DRCTL) ||
					   (((Unit)reqObj.m_lstData[0]).m_nType == UNIT_TYPE.ADAPTIVE_CAMERA)))
					{
						// EXCEPT_RECORD_INFO deletes return after OnDeleteUnit, skipping both the
						// done event and ResponseToRequestor.
						OnDeleteUnit(reqObj);

						if (reqObj.m_nSubCommand == SUB_REQ_TYPE.EXCEPT_RECORD_INFO)
							return nRet;
					}
					else
					{
						// Failed EXCEPT_RECORD_INFO deletes are passed on as UPDATE_OBJECT. Every
						// delete response that gets this far, handled or not, then sets
						// m_hDeviceDeleteDoneEvent.
						if (reqObj.m_nSubCommand == SUB_REQ_TYPE.EXCEPT_RECORD_INFO)
						{
							reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
						}
					}

					// unit 삭제 요청 응답 여부에 따라 설정값 초기화
					m_hDeviceDeleteDoneEvent.Set();
					break;

				case REQ_TYPE.UPDATE_UNIT:
					// NVR 내부 장치 추가 관련
					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						// The drive-added and drive-removed handlers send UPDATE_UNIT, so their
						// responses arrive here. Result codes other than success and
						// disk-allocation failure get no local handling.
						OnGetUnit(reqObj);
					}
					else if (reqObj.m_nResCode == RES_CODE.RES_DISK_ALLOC_FAILED)
					{
						OnGetStorageDiskAllocError(reqObj);
					}
					break;

				case REQ_TYPE.UNIT :
					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						// bIsRemoteConnected follows the result of OnConnectStorage.
						if (OnConnectStorage(reqObj) == RET_TYPE.SUCCESS)
						{
							bIsRemoteConnected = true;
						}
						else
						{
							bIsRemoteConnected = false;
						}
					}
					else if (reqObj.m_nResCode == RES_CODE.RES_NO_LICENSE &&
						reqObj.m_nSubCommand == SUB_REQ_TYPE.REMOTE_DISCONNECT)
					{
						// A no-license REMOTE_DISCONNECT drops the connection flag, applies the
						// response as an update, then disconnects the unit. Other failures get no
						// local handling.
						bIsRemoteConnected = false;

						reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
						OnUpdateUnitWithResponse(reqObj);

						OnDisconnectUnit(reqObj);
					}
					break;

				case REQ_TYPE.DEVICE :
					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						OnConnectDevice(reqObj);
						// Only a first device connect logs CONNECT_DEVICE for the first data
						// object. Reconnects below use the same handlers but write no log.
						InsertLog(LOG_TYPE.CONNECT_DEVICE, reqObj.m_lstData[0], 0);
					}
					else
					{
						OnDisconnectDevice(reqObj);
					}
					break;

				case REQ_TYPE.RECONNECT_DEVICE :
					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						OnConnectDevice(reqObj);
					}
					else
					{
						OnDisconnectDevice(reqObj);
					}
					break;

				case REQ_TYPE.EXCEPT_RECORD_INFO :
					// Activate 응답 오면 Rec Clear할 필요 없다

					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						// Only a successful EXCEPT_RECORD_INFO response clears the connection flag
						// and disconnects the unit.
						bIsRemoteConnected = false;
						OnDisconnectUnit(reqObj);
					}
					break;

				case REQ_TYPE.DEACTIVATE_CAMERA :
					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						OnDisconnectDevice(reqObj);
					}
					else
					{
						// A failed deactivate sets m_hDeviceDisconnectDoneEvent only for
						// EXCEPT_RECORD_INFO; a successful one goes through OnDisconnectDevice
						// instead.
						if (reqObj.m_nSubCommand == SUB_REQ_TYPE.EXCEPT_RECORD_INFO)
						{
							m_hDeviceDisconnectDoneEvent.Set();
						}
					}
					break;

				case REQ_TYPE.BACKUP_MANUAL:
					if (reqObj.m_lstData.Count > 0)
					{
						BackupManualResponse response = reqObj.m_lstData[0] as BackupManualResponse;
						// Backup manual responses are only traced, using the job and result from
						// the first data object.
						OutputDebugString(2, null, $"$$$$$$ Backup Manual RES[{reqObj.m_nResCode}] JOB[{response.m_nJob}] RESULT[{response.m_nResult}] $$$$$", null);
					}
					break;

				case REQ_TYPE.UPDATE_STORAGE:
					if (reqObj.m_nResCode == RES_CODE.RES_DRIVE_DISCONNECTED)
					{
						Unit uStorage = GetUnitFromObjlist(reqObj.m_nStorageUID);

						if (uStorage != null)
						{
							UpdateUnitFamilyWithEvent(ref uStorage, 0, false, UNIT_STATUS.UNIT_STATUS_UNKNOWN);
						}
					}
					break;


				case REQ_TYPE.RITS_INIT_CFG_WITH_RESPONSE:
					{
						// DB_UPDATE_FAILED calls the init routine with true, and any other result
						// calls it with false. The import case below follows the same rule, and
						// OnEvent also passes true when the storage disconnects.
						if (reqObj.m_nResCode == RES_CODE.DB_UPDATE_FAILED)
						{
							OnInitCfgFromStorage(true);
						}
						else
						{
							OnInitCfgFromStorage(false);
						}
					}
					break;

				case REQ_TYPE.STORAGE_SERVICE_START:
					if (reqObj.m_nResCode == RES_CODE.SUCCESS)
					{
						// Storage service start is handled only on success.
						OnStorageServiceStart(reqObj);
					}
					break;


				case REQ_TYPE.RITS_IMPORT_CFG:
					if (reqObj.m_nResCode == RES_CODE.DB_UPDATE_FAILED)
					{
						OnImportCfgFromStorage(true);
					}
					else
					{
						OnImportCfgFromStorage(false);
					}
					break;

				case REQ_TYPE.BACKUP_SCHEDULE:
				case REQ_TYPE.BACKUP_CANCEL:
				case REQ_TYPE.BACKUP_STATUS:
				case REQ_TYPE.BACKUP_DELETE:
					// These backup responses get no local handling and go straight to the
					// requester.
					break;

				default	:
					// Unknown commands still reach ResponseToRequestor below.
					nRet = RET_TYPE.MSTR_INTERNAL_ERROR;
					break;
			}

			NVRUtil.WriteTraceToFile(String.Format("OnResponse End Cmd[{0}:{1}] Res[{2}]", reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_nResCode), m_nRegTraceLevel, 1);

			// Every response that leaves the switch is passed back to its requester here, and this
			// call's result is what the method returns.
			nRet = ResponseToRequestor(reqObj);

			return nRet;
		}
	}
}
