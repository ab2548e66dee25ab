/*
 * Applies a batch of change events to the session's cached object list _objList, and the batch's
 * sub-command decides how. Before dispatch, type 4 units in the batch take current_disk from their
 * cached counterpart, which GetObjectIndex finds by uid, type and sub_type. Each listed
 * sub-command then filters the batch to one object type and, while holding _thisLock, adds,
 * deletes or replaces cached objects according to each unit's event_type. In those branches,
 * cached children are dropped by matching parent keys, and any replacement children are taken only
 * from the same batch. Holiday events and every unlisted sub-command are handed to the
 * two-argument UpdateObjectList overload.
 */
namespace DataMan
{
    using DataMan.Enumerations;
    using DataMan.Structs;
    using System.Collections.Generic;

    internal sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// objList supplies both the event units and their children, and children are only ever
        /// looked up in objList. A parent and its children must therefore arrive in the same batch
        /// for the children to be cached. subType picks the branch, and videoInfoList is only
        /// passed on to the fallback overload.
        /// </summary>
        private void UpdateObjectList(List<VNP_BASE_UNIT> objList, List<VideoInfo> videoInfoList, byte subType)
        {
            // This pass runs before the switch and outside _thisLock, and it changes the incoming
            // units rather than the cache. When a camera update later writes one of these units
            // into its cached slot, the unit still carries the current_disk that was cached for
            // it.
            foreach (VNP_BASE_UNIT unit in objList)
            {
                if (unit.type == 4)
                {
                    // To Mark Current Disk Information
                    int index = GetObjectIndex(unit.uid, unit.type, unit.sub_type);
                    // A negative index means no cached object has this uid, type and sub_type, so
                    // the incoming unit keeps its own current_disk.
                    if (index >= 0)
                    {
                        (unit as VNP_CAMERA).current_disk = (_objList[index] as VNP_CAMERA).current_disk;
                    }
                }
            }
            // Each listed case keeps only units of one type from the batch as events. Units of
            // other types are reached only as children matched through their parent keys.
            switch (subType)
            {
                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_EVENT:
                    {
                        List<VNP_BASE_UNIT> list2 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                            return obj.type == 4;
                        });
                        lock (this._thisLock)
                        {
                            foreach (VNP_BASE_UNIT unit3 in list2)
                            {
                                VNP_BASE_UNIT camera = unit3;
                                // For cameras, event types 7 and 8 are skipped, so only event type
                                // 9 changes the cache. This branch never adds or removes the
                                // camera entry itself.
                                if (camera.event_type == 7)
                                {
                                    continue;
                                }
                                if (camera.event_type == 8)
                                {
                                    continue;
                                }
                                if (camera.event_type == 9)
                                {
                                    int num = this.GetObjectIndex(camera.uid, camera.type, camera.sub_type);
                                    // A camera missing from the cache is ignored, together with
                                    // its children in the batch. num has to be used before
                                    // RemoveAll runs, because RemoveAll shifts later entries and
                                    // num would then point at another object.
                                    if (num >= 0)
                                    {
                                        // The slot is overwritten first, and RemoveAll then
                                        // drops the cached children that match the camera on
                                        // all six parent keys, before the children from the
                                        // batch are added back below.
                                        _objList[num] = camera;
                                        _objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                            return ((((obj.parent_uid == camera.uid) && (obj.parent_type == camera.type)) && ((obj.parent_sub_type == camera.sub_type) && (obj.parent_sub_key == camera.sub_key))) && ((obj.parent_type_key == camera.type_key) && (obj.parent_variant == camera.role)));
                                        });
                                        List<VNP_BASE_UNIT> collection = objList.FindAll((VNP_BASE_UNIT obj) =>
                                            ((((obj.parent_uid == camera.uid) && (obj.parent_type == camera.type)) && ((obj.parent_sub_type == camera.sub_type) && (obj.parent_sub_key == camera.sub_key))) && ((obj.parent_type_key == camera.type_key) && (obj.parent_variant == camera.role))));
                                        // Earlier cached children were removed above, so the
                                        // batch children replace them.
                                        _objList.AddRange(collection);
                                    }
                                }
                            }
                            // This break ends the switch case from inside the lock block, and the
                            // lock is still released because a lock statement expands to
                            // try/finally.
                            break;
                        }
                    }
                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE:
                    {
                        // Schedule units are those of type 0x11, and all three event types 7, 8
                        // and 9 are handled for them.
                        List<VNP_BASE_UNIT> list = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                            return obj.type == 0x11;
                        });
                        lock (this._thisLock)
                        {
                            foreach (VNP_BASE_UNIT unit2 in list)
                            {
                                VNP_BASE_UNIT schedule = unit2;
                                // Event type 7 appends the schedule without looking it up first,
                                // so a repeated add event for the same uid, type and sub_type
                                // appends a second entry.
                                if (schedule.event_type == 7)
                                {
                                    this._objList.Add(schedule);
                                    // Children of a new schedule are matched on four parent keys
                                    // (uid, type, sub_type and sub_key), not the six keys used by
                                    // the delete and update branches below.
                                    List<VNP_BASE_UNIT> list3 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                        return ((obj.parent_uid == schedule.uid) && (obj.parent_type == schedule.type)) && ((obj.parent_sub_type == schedule.sub_type) && (obj.parent_sub_key == schedule.sub_key));
                                    });
                                    this._objList.AddRange(list3);
                                }
                                else if (schedule.event_type == 8)
                                {
                                    // For a delete, RemoveAt runs before RemoveAll so that num2
                                    // still points at the schedule. Cached children matching all
                                    // six parent keys, with parent_variant compared against role,
                                    // are then dropped. A schedule that is not cached leaves its
                                    // children in place.
                                    int num2 = this.GetObjectIndex(schedule.uid, schedule.type, schedule.sub_type);
                                    if (num2 >= 0)
                                    {
                                        this._objList.RemoveAt(num2);
                                        this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                            return (((obj.parent_uid == schedule.uid) && (obj.parent_type == schedule.type)) && ((obj.parent_sub_type == schedule.sub_type) && (obj.parent_sub_key == schedule.sub_key))) && ((obj.parent_variant == schedule.role) && (obj.parent_type_key == schedule.type_key));
                                        });
                                    }
                                }
                                else if (schedule.event_type == 9)
                                {
                                    // For an update, a schedule that is not cached is ignored,
                                    // batch children included.
                                    int num3 = this.GetObjectIndex(schedule.uid, schedule.type, schedule.sub_type);
                                    if (num3 >= 0)
                                    {
                                        // As with cameras, this RemoveAll drops the cached
                                        // children of the schedule, matched on the same parent
                                        // keys as the delete branch.
                                        this._objList[num3] = schedule;
                                        this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                            return (((obj.parent_uid == schedule.uid) && (obj.parent_type == schedule.type)) && ((obj.parent_sub_type == schedule.sub_type) && (obj.parent_sub_key == schedule.sub_key))) && ((obj.parent_variant == schedule.role) && (obj.parent_type_key == schedule.type_key));
                                        });
                                        List<VNP_BASE_UNIT> list4 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                            // Replacement children are matched on the same parent
                                            // keys as the delete branch.
                                            return (((obj.parent_uid == schedule.uid) && (obj.parent_type == schedule.type)) && ((obj.parent_sub_type == schedule.sub_type) && (obj.parent_sub_key == schedule.sub_key))) && ((obj.parent_variant == schedule.role) && (obj.parent_type_key == schedule.type_key));
                                        });
                                        // The replacement children are appended at the end of
                                        // _objList, not placed next to the schedule's slot.
                                        this._objList.AddRange(list4);
                                    }
                                }
                            }
                            break;
                        }
                    }
                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE_REMOTE_BACKUP:
                    {
                        // Units of type 0x3d are matched to their children on seven keys: the six
                        // parent keys used above plus parent_sub_id against sub_id.
                        List<VNP_BASE_UNIT> list5 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                            return obj.type == 0x3d;
                        });
                        lock (this._thisLock)
                        {
                            foreach (VNP_BASE_UNIT unit6 in list5)
                            {
                                VNP_BASE_UNIT scheduleRemoteBackup = unit6;
                                // event_type is cast to VNPE_EVENT_TYPE. Any value outside the
                                // three cases below matches no case and leaves the cache unchanged
                                // for that unit.
                                switch (((VNPE_EVENT_TYPE)scheduleRemoteBackup.event_type))
                                {
                                    case VNPE_EVENT_TYPE.EVENT_ADD_OBJECT:
                                        // Adding appends without checking the cache first. The
                                        // block that follows then appends the batch children that
                                        // match on all seven keys.
                                        this._objList.Add(scheduleRemoteBackup);
                                        {
                                            List<VNP_BASE_UNIT> list7 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                                return ((((obj.parent_uid == scheduleRemoteBackup.uid) && (obj.parent_type == scheduleRemoteBackup.type)) && ((obj.parent_sub_type == scheduleRemoteBackup.sub_type) && (obj.parent_sub_key == scheduleRemoteBackup.sub_key))) && ((obj.parent_type_key == scheduleRemoteBackup.type_key) && (obj.parent_variant == scheduleRemoteBackup.role))) && (obj.parent_sub_id == scheduleRemoteBackup.sub_id);
                                            });
                                            this._objList.AddRange(list7);
                                            break;
                                        }

                                    case VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT:
                                        {
                                            // As with schedules, RemoveAt uses num4 before
                                            // RemoveAll shifts the list. A unit that is not cached
                                            // is ignored.
                                            int num4 = this.GetObjectIndex(scheduleRemoteBackup.uid, scheduleRemoteBackup.type, scheduleRemoteBackup.sub_type);
                                            if (num4 >= 0)
                                            {
                                                this._objList.RemoveAt(num4);
                                                this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                                    return ((((obj.parent_uid == scheduleRemoteBackup.uid) && (obj.parent_type == scheduleRemoteBackup.type)) && ((obj.parent_sub_type == scheduleRemoteBackup.sub_type) && (obj.parent_sub_key == scheduleRemoteBackup.sub_key))) && ((obj.parent_variant == scheduleRemoteBackup.role) && (obj.parent_type_key == scheduleRemoteBackup.type_key))) && (obj.parent_sub_id == scheduleRemoteBackup.sub_id);
                                                });
                                            }
                                            break;
                                        }
                                    case VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT:
                                        {
                                            // This update branch compares parent_variant with
                                            // variant, whereas the delete branch compares it with
                                            // role. Both the removal of cached children and the
                                            // choice of replacements use variant here.
                                            int num5 = this.GetObjectIndex(scheduleRemoteBackup.uid, scheduleRemoteBackup.type, scheduleRemoteBackup.sub_type);
                                            if (num5 >= 0)
                                            {
                                                // The slot is replaced and then the cached children
                                                // are removed. Whatever list8 brings back becomes the
                                                // cached set of children.
                                                this._objList[num5] = scheduleRemoteBackup;
                                                this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                                    return ((((obj.parent_uid == scheduleRemoteBackup.uid) && (obj.parent_type == scheduleRemoteBackup.type)) && ((obj.parent_sub_type == scheduleRemoteBackup.sub_type) && (obj.parent_sub_key == scheduleRemoteBackup.sub_key))) && ((obj.parent_variant == scheduleRemoteBackup.variant) && (obj.parent_type_key == scheduleRemoteBackup.type_key))) && (obj.parent_sub_id == scheduleRemoteBackup.sub_id);
                                                });
                                                List<VNP_BASE_UNIT> list8 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                                    return ((((obj.parent_uid == scheduleRemoteBackup.uid) && (obj.parent_type == scheduleRemoteBackup.type)) && ((obj.parent_sub_type == scheduleRemoteBackup.sub_type) && (obj.parent_sub_key == scheduleRemoteBackup.sub_key))) && ((obj.parent_variant == scheduleRemoteBackup.variant) && (obj.parent_type_key == scheduleRemoteBackup.type_key))) && (obj.parent_sub_id == scheduleRemoteBackup.sub_id);
                                                });
                                                this._objList.AddRange(list8);
                                            }
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                    }
                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL:
                    {
                        // E-mail units have type 0x2d. Their linked-camera records are type 0x30
                        // entries that share the e-mail's uid and are read as VNP_EMAIL_CAMERA.
                        List<VNP_BASE_UNIT> list9 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                            return obj.type == 0x2d;
                        });
                        lock (this._thisLock)
                        {
                            foreach (VNP_BASE_UNIT unit10 in list9)
                            {
                                VNP_BASE_UNIT email = unit10;
                                if (email.event_type == 7)
                                {
                                    // The alert is added together with its child entries and
                                    // linked-camera records from the batch.
                                    this._objList.Add(email);
                                    // The OR also brings in type 0x30 records that carry the
                                    // e-mail's uid, even when their parent keys do not match.
                                    // Ordinary children are matched on four parent keys.
                                    this._objList.AddRange(objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                        return (((obj.parent_uid == email.uid) && (obj.parent_type == email.type)) && ((obj.parent_sub_type == email.sub_type) && (obj.parent_sub_key == email.sub_key))) || ((obj.uid == email.uid) && (obj.type == 0x30));
                                    }));
                                }
                                else if (email.event_type == 8)
                                {
                                    // When num6 is negative, nothing is removed for this e-mail,
                                    // including its alarm links.
                                    int num6 = this.GetObjectIndex(email.uid, email.type, email.sub_type);
                                    if (num6 >= 0)
                                    {
                                        this._objList.RemoveAt(num6);
                                        // Camera uids are collected before any RemoveAll, because
                                        // _objList is being enumerated here and changing a List<T>
                                        // inside foreach throws InvalidOperationException.
                                        List<VNP_EMAIL_CAMERA> list11 = new List<VNP_EMAIL_CAMERA>();
                                        foreach (VNP_BASE_UNIT unit15 in this._objList)
                                        {
                                            VNP_BASE_UNIT unit12 = unit15;
                                            if ((unit12.uid == email.uid) && (unit12.type == 0x30))
                                            {
                                                VNP_EMAIL_CAMERA item = unit12 as VNP_EMAIL_CAMERA;
                                                if (item != null)
                                                {
                                                    list11.Add(item);
                                                }
                                            }
                                        }
                                        // For example, if the cached 0x30 records for this e-mail
                                        // name cameras 5 and 9, list13 holds 5 and 9 and the loop
                                        // below runs RemoveAll twice.
                                        List<uint> list13 = new List<uint>();
                                        foreach (VNP_EMAIL_CAMERA camera3 in list11)
                                        {
                                            VNP_EMAIL_CAMERA camera2 = camera3;
                                            list13.Add(camera2.camera_uid);
                                        }
                                        foreach (uint num in list13)
                                        {
                                            uint cameraID = num;
                                            // Only this e-mail's alarm links of the camera are
                                            // dropped; the camera itself stays cached.
                                            this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                                VNP_EMAIL_CAMERA_ALARM alarm = obj as VNP_EMAIL_CAMERA_ALARM;
                                                return (alarm != null) && (alarm.camera_uid == cameraID) && (alarm.email_uid == email.uid);
                                            });
                                        }
                                        // Last, the e-mail's children are dropped on four parent
                                        // keys. parent_variant, parent_type_key and parent_sub_id
                                        // are not compared in this match.
                                        this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                            return ((obj.parent_uid == email.uid) && (obj.parent_type == email.type)) && ((obj.parent_sub_type == email.sub_type) && (obj.parent_sub_key == email.sub_key));
                                        });
                                    }
                                }
                                else if (email.event_type == 9)
                                {
                                    // The update writes the slot first, while num7 is still valid.
                                    // It then clears the cached camera links and children and
                                    // rebuilds both from the batch.
                                    int num7 = this.GetObjectIndex(email.uid, email.type, email.sub_type);
                                    if (num7 >= 0)
                                    {
                                        this._objList[num7] = email;
                                        // The camera uids are collected in two steps, as in the
                                        // delete branch, so that nothing is removed from _objList
                                        // while it is being enumerated.
                                        List<VNP_EMAIL_CAMERA> list14 = new List<VNP_EMAIL_CAMERA>();
                                        foreach (VNP_BASE_UNIT unit16 in this._objList)
                                        {
                                            VNP_BASE_UNIT unit14 = unit16;
                                            if ((unit14.uid == email.uid) && (unit14.type == 0x30))
                                            {
                                                VNP_EMAIL_CAMERA camera4 = unit14 as VNP_EMAIL_CAMERA;
                                                if (camera4 != null)
                                                {
                                                    list14.Add(camera4);
                                                }
                                            }
                                        }
                                        List<uint> list16 = new List<uint>();
                                        foreach (VNP_EMAIL_CAMERA camera6 in list14)
                                        {
                                            VNP_EMAIL_CAMERA camera5 = camera6;
                                            list16.Add(camera5.camera_uid);
                                        }
                                        foreach (uint num3 in list16)
                                        {
                                            uint cameraID = num3;
                                            // This removes every cached object whose uid equals a
                                            // linked camera uid, whatever its type. The delete
                                            // branch, by contrast, removes only this e-mail's
                                            // VNP_EMAIL_CAMERA_ALARM entries.
                                            this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                                return obj.uid == cameraID;
                                            });
                                        }
                                        // Cached children are dropped on the same four parent keys
                                        // as in the delete branch.
                                        this._objList.RemoveAll(delegate(VNP_BASE_UNIT obj) {
                                            return ((obj.parent_uid == email.uid) && (obj.parent_type == email.type)) && ((obj.parent_sub_type == email.sub_type) && (obj.parent_sub_key == email.sub_key));
                                        });
                                        // list14 is reused to hold the linked-camera records that
                                        // arrive in the batch with the e-mail's uid.
                                        list14.Clear();
                                        foreach (VNP_BASE_UNIT unit17 in objList)
                                        {
                                            VNP_BASE_UNIT unit13 = unit17;
                                            if ((unit13.uid == email.uid) && (unit13.type == 0x30))
                                            {
                                                VNP_EMAIL_CAMERA camera7 = unit13 as VNP_EMAIL_CAMERA;
                                                if (camera7 != null)
                                                {
                                                    list14.Add(camera7);
                                                }
                                            }
                                        }
                                        List<VNP_BASE_UNIT> list17 = new List<VNP_BASE_UNIT>();
                                        foreach (VNP_EMAIL_CAMERA camera9 in list14)
                                        {
                                            VNP_EMAIL_CAMERA camera8 = camera9;
                                            list17.AddRange(objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                                // Each linked record names its camera by eight
                                                // fields: uid, role, sub_type, type, sub_key,
                                                // type_key, variant and sub_id. Only batch objects
                                                // matching all eight are added, so a camera that is
                                                // absent from the batch is not cached again.
                                                return ((((obj.uid == camera8.camera_uid) && (obj.role == camera8.camera_role)) && ((obj.sub_type == camera8.camera_sub_type) && (obj.type == camera8.camera_type))) && ((obj.sub_key == camera8.camera_sub_key) && (obj.type_key == camera8.camera_type_key))) && ((obj.variant == camera8.camera_variant) && (obj.sub_id == camera8.camera_sub_id));
                                            }));
                                        }
                                        this._objList.AddRange(list17);
                                        // Replacement children are chosen on seven parent keys,
                                        // with parent_variant compared against variant and
                                        // parent_sub_id against sub_id. The removal above used
                                        // only four keys, so a removed child is re-added only if
                                        // it also matches these three.
                                        List<VNP_BASE_UNIT> list15 = objList.FindAll(delegate(VNP_BASE_UNIT obj) {
                                            return ((((obj.parent_uid == email.uid) && (obj.parent_type == email.type)) && ((obj.parent_sub_type == email.sub_type) && (obj.parent_sub_key == email.sub_key))) && ((obj.parent_variant == email.variant) && (obj.parent_type_key == email.type_key))) && (obj.parent_sub_id == email.sub_id);
                                        });
                                        this._objList.AddRange(list15);
                                    }
                                }
                            }
                            break;
                        }
                    }
                // Holiday events and every unlisted sub-command fall to the two-argument overload.
                // This is the only path in the method that passes videoInfoList on.
                case (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY:
                default:
                    this.UpdateObjectList(objList, videoInfoList);
                    break;
            }
        }
    }
}
