/*
 * Applies a batch of changed configuration objects to the cached object list _objList, with the
 * handling chosen by the command sub-type. Before any branch runs, incoming camera objects take
 * current_disk from their cached counterparts. Each handled sub-type then takes _thisLock and acts
 * on every parent object by its event_type: it appends, removes or overwrites that object, and it
 * drops and re-adds the object's child entries. Children that are re-added always come from the
 * incoming batch. GetObjectIndex finds cached parents by uid, type and sub_type, and unhandled
 * sub-types go to the two-argument UpdateObjectList overload.
 */
using System.Collections.Generic;

using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        #region Private Members

        /// <summary>
        /// objList is the incoming batch, holding both parent and child objects. videoInfoList is
        /// only passed on, in the default branch.
        /// </summary>
        private void UpdateObjectList(List<VNP_BASE_UNIT> objList, List<VideoInfo> videoInfoList, byte subType)
        {
            // Holds the cache position returned by GetObjectIndex; the code treats a negative
            // value as not cached. The position is only valid until the next removal from
            // _objList.
            int objIndex;

            // Set current disk for camera objects
            foreach (VNP_BASE_UNIT baseObj in objList)
            {
                // Runs for every sub-type, outside the lock, and only for objects typed as
                // cameras.
                if (baseObj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_CAMERA)
                {
                    objIndex = GetObjectIndex(baseObj.uid, baseObj.type, baseObj.sub_type);
                    // The value is written onto the incoming object, so when the camera-event
                    // branch later stores that object in the cache, the cached current_disk is
                    // kept rather than taken from the batch.
                    if (objIndex >= 0)
                    {
                        (baseObj as VNP_CAMERA).current_disk = (_objList[objIndex] as VNP_CAMERA).current_disk;
                    }
                }
            }

            // These two lists are used only by the email branch and are rebuilt for each email.
            List<VNP_EMAIL_CAMERA> emailCameraObjList;
            List<uint> cameraUIDs;

            switch (subType)
            {
                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_EVENT:

                    // Only cameras are picked from the batch here; their device-setup children are
                    // looked up in the whole objList further down.
                    List<VNP_BASE_UNIT> cameraObjList = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_CAMERA);
                    lock (this._thisLock)
                    {
                        foreach (VNP_BASE_UNIT camera in cameraObjList)
                        {

                            // The test passes only when event_type equals EVENT_UPDATE_OBJECT and
                            // differs from the add and delete values, so camera add and delete
                            // events leave the cache unchanged here.
                            if (camera.event_type != (byte)VNPE_EVENT_TYPE.EVENT_ADD_OBJECT &&
                                camera.event_type != (byte)VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT &&
                                camera.event_type == (byte)VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT)
                            {

                                objIndex = GetObjectIndex(camera.uid, camera.type, camera.sub_type);
                                if (objIndex >= 0)
                                {
                                    // The replacement happens before the RemoveAll below because
                                    // removing entries can shift objIndex to a different object.
                                    this._objList[objIndex] = camera;

                                    // Device-setup entries point to their camera through
                                    // parent_l_uid. The new ones are appended at the end of the
                                    // cache, not next to the camera.
                                    this._objList.RemoveAll(obj => obj.parent_l_uid == camera.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_DEVICE_SETUP);

                                    List<VNP_BASE_UNIT> deviceSetupObjList = objList.FindAll(obj => obj.parent_l_uid == camera.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_DEVICE_SETUP);
                                    this._objList.AddRange(deviceSetupObjList);
                                }
                            }
                        }
                    }
                    break;

                case (int)VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE:

                    List<VNP_BASE_UNIT> scheduleList = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE);
                    lock (this._thisLock)
                    {
                        foreach (VNP_BASE_UNIT schedule in scheduleList)
                        {
                            // An add is appended with no lookup, so a schedule added twice ends up
                            // in the cache twice.
                            if (schedule.event_type == (byte)VNPE_EVENT_TYPE.EVENT_ADD_OBJECT)
                            {
                                this._objList.Add(schedule);

                                // Schedule details share the schedule's own uid and are not linked
                                // through parent_l_uid.
                                List<VNP_BASE_UNIT> detailList = objList.FindAll(obj => obj.uid == schedule.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_DETAIL);
                                this._objList.AddRange(detailList);
                            }
                            else if (schedule.event_type == (byte)VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT)
                            {
                                objIndex = GetObjectIndex(schedule.uid, schedule.type, schedule.sub_type);
                                if (objIndex >= 0)
                                {
                                    // The parent must be removed by index first; if the details
                                    // were removed first, objIndex could point past the schedule.
                                    this._objList.RemoveAt(objIndex);
                                    this._objList.RemoveAll(obj => obj.uid == schedule.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_DETAIL);
                                }
                            }
                            else if (schedule.event_type == (byte)VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT)
                            {
                                // An update for a schedule that is not in the cache is ignored,
                                // not added.
                                objIndex = GetObjectIndex(schedule.uid, schedule.type, schedule.sub_type);
                                if (objIndex >= 0)
                                {
                                    // The order is overwrite, then remove the old details, then
                                    // append the batch's details, which keeps objIndex valid for
                                    // the overwrite.
                                    this._objList[objIndex] = schedule;

                                    this._objList.RemoveAll(obj => obj.uid == schedule.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_DETAIL);

                                    List<VNP_BASE_UNIT> detailList = objList.FindAll(obj => obj.uid == schedule.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_DETAIL);
                                    this._objList.AddRange(detailList);
                                }
                            }
                        }
                    }
                    break;

                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE_REMOTE_BACKUP:
                    // This follows the same add, delete and update pattern as schedules, with
                    // details matched by uid and the remote-backup detail type.
                    List<VNP_BASE_UNIT> scheduleRemoteBackupObjList = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_REMOTE_BACKUP);

                    lock (this._thisLock)
                    {
                        foreach (VNP_BASE_UNIT scheduleRemoteBackup in scheduleRemoteBackupObjList)
                        {


                            // event_type is cast to the enum so that the default case below skips
                            // any other value.
                            switch ((VNPE_EVENT_TYPE)scheduleRemoteBackup.event_type)
                            {
                                case VNPE_EVENT_TYPE.EVENT_ADD_OBJECT:
                                    // As with schedules, an add does not check whether the object
                                    // is already cached.
                                    this._objList.Add(scheduleRemoteBackup);

                                    List<VNP_BASE_UNIT> detailObjList = objList.FindAll(obj => obj.uid == scheduleRemoteBackup.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_REMOTE_BACKUP_DETAIL);
                                    this._objList.AddRange(detailObjList);
                                    break;

                                case VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT:

                                    objIndex = GetObjectIndex(scheduleRemoteBackup.uid, scheduleRemoteBackup.type, scheduleRemoteBackup.sub_type);
                                    if (objIndex >= 0)
                                    {
                                        // Removal by index comes before the RemoveAll, for the
                                        // same index-shift reason as in the schedule branch.
                                        this._objList.RemoveAt(objIndex);
                                        this._objList.RemoveAll(obj => obj.uid == scheduleRemoteBackup.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_REMOTE_BACKUP_DETAIL);
                                    }
                                    break;

                                case VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT:
                                    objIndex = GetObjectIndex(scheduleRemoteBackup.uid, scheduleRemoteBackup.type, scheduleRemoteBackup.sub_type);
                                    if (objIndex >= 0)
                                    {
                                        // When nothing is cached, objIndex is negative and the
                                        // update, including its details, is dropped.
                                        this._objList[objIndex] = scheduleRemoteBackup;

                                        this._objList.RemoveAll(obj => obj.uid == scheduleRemoteBackup.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_REMOTE_BACKUP_DETAIL);

                                        List<VNP_BASE_UNIT> detailList = objList.FindAll(obj => obj.uid == scheduleRemoteBackup.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_SCHEDULE_REMOTE_BACKUP_DETAIL);
                                        this._objList.AddRange(detailList);

                                    }
                                    break;
                                default:
                                    break;
                            }

                        }
                    }
                    break;

                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL:
                    // Only the email parents come from this filter; their cameras, alarms and
                    // calendar entries are matched later by uid, parent_l_uid and email_uid.
                    List<VNP_BASE_UNIT> emailObjList = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL);
                    lock (this._thisLock)
                    {
                        foreach (VNP_BASE_UNIT email in emailObjList)
                        {
                            if (email.event_type == (byte)VNPE_EVENT_TYPE.EVENT_ADD_OBJECT)
                            {
                                // AddEmailDetails runs under the same lock and appends the email's
                                // children from the batch.
                                this._objList.Add(email);

                                AddEmailDetails(email, objList);
                            }
                            else if (email.event_type == (byte)VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT)
                            {
                                objIndex = GetObjectIndex(email.uid, email.type, email.sub_type);
                                if (objIndex >= 0)
                                {
                                    // The email's children are still cached at this point and are
                                    // gathered next.
                                    this._objList.RemoveAt(objIndex);

                                    // The cached camera links have to be read before the final
                                    // RemoveAll at 196 deletes them, otherwise the alarms tied to
                                    // them could not be found.
                                    emailCameraObjList = new List<VNP_EMAIL_CAMERA>();
                                    foreach (VNP_BASE_UNIT obj in this._objList)
                                    {
                                        if (obj.uid == email.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA)
                                        {
                                            VNP_EMAIL_CAMERA camera = obj as VNP_EMAIL_CAMERA;
                                            if (camera != null)
                                            {
                                                emailCameraObjList.Add(camera);
                                            }
                                        }
                                    }
                                    cameraUIDs = new List<uint>();
                                    foreach (VNP_EMAIL_CAMERA emailCameraObj in emailCameraObjList)
                                    {
                                        cameraUIDs.Add(emailCameraObj.camera_uid);
                                    }
                                    // For example, for email uid 7 linked to cameras 3 and 5, this
                                    // removes alarms with parent_l_uid 3 or 5 and email_uid 7.
                                    // Alarms on camera 3 that belong to email 8 stay.
                                    foreach (uint cameraID in cameraUIDs)
                                    {
                                        this._objList.RemoveAll(obj => obj.parent_l_uid == cameraID &&
                                                                        obj is VNP_EMAIL_CAMERA_ALARM &&
                                                                        email.uid == ((VNP_EMAIL_CAMERA_ALARM)obj).email_uid &&
                                                                        obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA_ALARM);
                                    }
                                    // Because && binds tighter than ||, this removes holiday and
                                    // day-of-week entries whose parent_l_uid is the email, plus
                                    // camera links whose uid is the email.
                                    this._objList.RemoveAll(obj => (obj.parent_l_uid == email.uid && (obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_HOLIDAY ||
                                                                                                        obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_DAYOFWEEK)) ||
                                                                obj.uid == email.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA);
                                }
                            }
                            else if (email.event_type == (byte)VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT)
                            {
                                objIndex = GetObjectIndex(email.uid, email.type, email.sub_type);
                                if (objIndex >= 0)
                                {
                                    // The index is overwritten before any RemoveAll, so it still
                                    // points at the email.
                                    this._objList[objIndex] = email;

                                    // The links are collected from the cache, not the batch, so a
                                    // camera that the update no longer links still has its alarms
                                    // for this email cleared.
                                    emailCameraObjList = new List<VNP_EMAIL_CAMERA>();
                                    foreach (VNP_BASE_UNIT obj in this._objList)
                                    {
                                        if (obj.uid == email.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA)
                                        {
                                            VNP_EMAIL_CAMERA camera = obj as VNP_EMAIL_CAMERA;
                                            if (camera != null)
                                            {
                                                emailCameraObjList.Add(camera);
                                            }
                                        }
                                    }
                                    cameraUIDs = new List<uint>();
                                    foreach (VNP_EMAIL_CAMERA emailCameraObj in emailCameraObjList)
                                    {
                                        cameraUIDs.Add(emailCameraObj.camera_uid);
                                    }
                                    foreach (uint cameraID in cameraUIDs)
                                    {
                                        this._objList.RemoveAll(obj => obj.parent_l_uid == cameraID &&
                                                                        obj is VNP_EMAIL_CAMERA_ALARM &&
                                                                        email.uid == ((VNP_EMAIL_CAMERA_ALARM)obj).email_uid &&
                                                                        obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA_ALARM);
                                    }
                                    this._objList.RemoveAll(obj => (obj.parent_l_uid == email.uid && (obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_HOLIDAY ||
                                                                                                        obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_DAYOFWEEK)) ||
                                                                    obj.uid == email.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA);
                                    // The new camera links and their entries come from the incoming batch, not the cache.
                                    AddEmailDetails(email, objList);
                                }
                            }
                        }
                    }
                    break;
                    
                default:
                    // Any other sub-type, including those with no branch here, is handled entirely
                    // by the overload.
                    UpdateObjectList(objList, videoInfoList);
                    break;
            }
        }

        /// <summary>
        /// Adds an e-mail's camera links, their alarms for this e-mail and its holiday and
        /// day-of-week entries from the incoming batch to the cache.
        /// </summary>
        private void AddEmailDetails(VNP_BASE_UNIT email, List<VNP_BASE_UNIT> objList)
        {
            // No lock is taken here; both callers already hold _thisLock while they change
            // _objList.
            List<VNP_EMAIL_CAMERA> emailCameraObjList = new List<VNP_EMAIL_CAMERA>();
            foreach (VNP_BASE_UNIT obj in objList)
            {
                // Links are matched by the email's uid. An object of that type that is not a
                // VNP_EMAIL_CAMERA is skipped.
                if (obj.uid == email.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA)
                {
                    VNP_EMAIL_CAMERA camera = obj as VNP_EMAIL_CAMERA;
                    if (camera != null)
                    {
                        emailCameraObjList.Add(camera);
                    }
                }
            }
            List<VNP_BASE_UNIT> emailCameraAlarmObjList = new List<VNP_BASE_UNIT>();
            foreach (VNP_EMAIL_CAMERA camera in emailCameraObjList)
            {
                // Alarms are matched by camera through parent_l_uid and by email through
                // email_uid. If two links in the batch name the same camera_uid, that camera's
                // alarms are found and appended once for each link.
                emailCameraAlarmObjList.AddRange(ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.parent_l_uid == camera.camera_uid &&
                                                                                                                    obj is VNP_EMAIL_CAMERA_ALARM &&
                                                                                                                    email.uid == ((VNP_EMAIL_CAMERA_ALARM)obj).email_uid && 
                                                                                                                    obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA_ALARM));
            }
            // Alarms go into the cache before the links and calendar entries.
            this._objList.AddRange(emailCameraAlarmObjList);
            // The same match as the update's removal, so exactly the entries
            // dropped there are replaced by their incoming counterparts,
            // appended after the alarms.
            List<VNP_BASE_UNIT> detailOjList = objList.FindAll(obj => obj.parent_l_uid == email.uid && (obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_HOLIDAY ||
                                                                                    obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_DAYOFWEEK) ||
                                                                obj.uid == email.uid && obj.type == (byte)VNPE_CMU_MODEL.CMU_OBJ_EMAIL_CAMERA);
            // The appended entries come from objList, so the cache ends up with exactly the
            // batch's children for this email, placed at the end of _objList.
            this._objList.AddRange(detailOjList);
        }

        #endregion
    }
}
