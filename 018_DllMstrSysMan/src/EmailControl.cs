/*
 * Keeps a locked list of email notification rules and turns device events into outgoing mails.
 * Callers add, replace or remove rules by UID. OnEventDevice has SearchEmailList find every rule
 * whose camera list holds the event's camera, or, for NAT, decoder, encoder and NEDPLUS units, one
 * of that unit's physical children. For each camera, CheckEmailEvent decides whether the rule
 * wants this kind of event, using ConvertEvtCmdToEmailEventType to map the event command and
 * parameter to flag values. Matching rules are stamped with the event's camera, type and time,
 * then copied, and the system control sends the copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonLib;
using Control = CommonLib.Control;
using CommonLib.Units;

namespace DllMstrSysMan
{
    class EmailControl
    {
        /// <summary>
        /// Supplies unit lookup and mail sending. OnEventDevice and SearchEmailList use it without
        /// a null check, so SysCtrl must be assigned before the first event.
        /// </summary>
        private SystemControl m_sysCtrl;
        /// <summary>
        /// The rule list. Every read and write of it in this class happens inside a lock on
        /// lockEmailCtrl, and rules are identified by m_nUID.
        /// </summary>
        private List<Email> m_aEmaillist;
        private object lockEmailCtrl = new object();

        public SystemControl SysCtrl { set { m_sysCtrl = value; } }

        public EmailControl()
        {
            this.m_aEmaillist = new List<Email>();
        }

        /// <summary>
        /// Appends without checking m_nUID, so a duplicate UID can be stored; Update and Delete
        /// then act only on the first of them.
        /// </summary>
        public RET_TYPE AddEmail(Email eMail)
        {
            lock (lockEmailCtrl)
            {
                this.m_aEmaillist.Add(eMail);
            }
            return RET_TYPE.RET_SUCCESS;
        }
        /// <summary>
        /// Replaces the first rule with the same m_nUID at its own position, keeping list order;
        /// returns RET_FAIL when no rule matches.
        /// </summary>
        public RET_TYPE UpdateEmail(Email eMail)
        {
            lock (lockEmailCtrl)
            {
                foreach (var email in this.m_aEmaillist)
                {
                    if (email.m_nUID == eMail.m_nUID)
                    {
                        // Returning right after the change matters: advancing the foreach after
                        // the list was modified would throw InvalidOperationException.
                        int index = this.m_aEmaillist.IndexOf(email);
                        this.m_aEmaillist.RemoveAt(index);
                        this.m_aEmaillist.Insert(index, eMail);
                        return RET_TYPE.RET_SUCCESS;
                    }
                }
            }
            return RET_TYPE.RET_FAIL;
        }
        public RET_TYPE DeleteEmail(Email eMail)
        {
            lock (lockEmailCtrl)
            {
                // Where is lazy and reads the live list, so the loop below must stop at the first
                // removal; only the first rule with that UID is deleted.
                IEnumerable<Email> seleted = this.m_aEmaillist.Cast<Email>().Where(obj => obj.m_nUID == eMail.m_nUID);
                foreach (var email in seleted)
                {
                    int index = this.m_aEmaillist.IndexOf(email);
                    this.m_aEmaillist.RemoveAt(index);
                    return RET_TYPE.RET_SUCCESS;
                }
            }
            return RET_TYPE.RET_FAIL;
        }
        public RET_TYPE DeleteEmailAll()
        {
            lock (lockEmailCtrl)
            {
                this.m_aEmaillist.Clear();
            }
            return RET_TYPE.RET_FAIL;
        }

        /// <summary>
        /// Returns RET_SUCCESS even when the event's unit is unknown; in that case nothing is sent.
        /// </summary>
        public RET_TYPE OnEventDevice(EventObj evtObj)
        {
            List<Email> aEmailListToSend = new List<Email>();
            if (this.SearchEmailList(ref aEmailListToSend, evtObj) == RET_TYPE.RET_ERROR)
            {
                return RET_TYPE.RET_SUCCESS;
            }

            Unit parentUnit = null;

            // Sending happens outside the lock, on the copies the search made with the event's fields.
            foreach (var email in aEmailListToSend)
            {
                // The mail goes to the storage that owns the camera: the camera's parent when it
                // is a storage, else that device's own parent PID.
                parentUnit = m_sysCtrl.GetUnitFromObjlist(email.m_Camera.m_nParentPID);
                if (parentUnit != null)
                {
                    // For a camera whose parent is storage 7, the mail goes to 7; if the parent is
                    // an encoder whose parent PID is 7, it also goes to 7. A parent that cannot be
                    // found skips that mail without error.
                    m_sysCtrl.SendEmail(email, parentUnit is StorageServer ? parentUnit.m_nUID : parentUnit.m_nParentPID);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Fills sendEmailList with copies of matching rules. Returns RET_ERROR only when the
        /// event's UID names no known unit; unit types other than those tested below add nothing
        /// and still succeed.
        /// </summary>
        private RET_TYPE SearchEmailList(ref List<Email> sendEmailList, EventObj evtObj)
        {
            Unit unitSearched = m_sysCtrl.GetUnitFromObjlist(evtObj.m_nUID);
            if (unitSearched == null)
            {
                return RET_TYPE.RET_ERROR;
            }

            // Converted once outside the lock and stamped on every match; CheckEmailEvent repeats
            // the same conversion for each camera.
            Control.CAMERA_EVENT_TYPE emailEventType = ConvertEvtCmdToEmailEventType(evtObj.m_nCommand, evtObj.m_nParam);
            lock (lockEmailCtrl)
            {
                if (unitSearched.m_nType == UNIT_TYPE.CAMERA)
                {
                    foreach (var email in m_aEmaillist)
                    {
                        foreach (Camera camera in email.m_lstCamera)
                        {
                            if (camera.m_nUID == unitSearched.m_nUID)
                            {
                                if (CheckEmailEvent(camera, evtObj) == true)
                                {
                                    // These fields carry the event details to SendEmail; the
                                    // list gets a copy of the rule as it stands now. A rule
                                    // naming the same camera twice is added twice.
                                    email.m_Camera = unitSearched as Camera;
                                    // The fields are written on the stored rule itself, not only
                                    // on the copy, so they stay set in m_aEmaillist until the next
                                    // match overwrites them.
                                    email.m_CameraEventType = emailEventType;
                                    email.m_tEventTime = evtObj.m_tEvent;
                                    sendEmailList.Add(email.Copy());
                                }
                            }
                        }
                    }
                }
                else if (unitSearched.m_nType == UNIT_TYPE.NAT || unitSearched.m_nType == UNIT_TYPE.DECODER
                        || unitSearched.m_nType == UNIT_TYPE.ENCODER || unitSearched.m_nType == UNIT_TYPE.NEDPLUS)
                {
                    List<Unit> pUnitList = new List<Unit>();
                    // For these device types the event names the device, so each physical child it
                    // reports is matched against the rules' cameras, and the stamped camera is the
                    // child, not the device.
                    m_sysCtrl.GetPhysicalChildFromObjlist(ref pUnitList, evtObj.m_nUID);
                    // Loop order is child, then rule, then camera, so one event can queue several
                    // mails for one rule, one per matching child.
                    foreach(Unit pUnit in pUnitList) {
                        foreach(Email email in m_aEmaillist) {
                            foreach(Camera camera in email.m_lstCamera) {
                                if (camera.m_nUID == pUnit.m_nUID)
                                {
                                    if (CheckEmailEvent(camera, evtObj) == true)
                                    {
                                        email.m_Camera = pUnit as Camera;
                                        email.m_CameraEventType = emailEventType;
                                        email.m_tEventTime = evtObj.m_tEvent;
                                        sendEmailList.Add(email.Copy());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Returns true when the rule's camera is set to mail on this kind of event. The tests run
        /// in order and the first that passes wins; a simple event whose flag is not set falls
        /// through to the later tests rather than returning false at once.
        /// </summary>
        private bool CheckEmailEvent(Camera eMailCam, EventObj evtObj)
        {
            Control.CAMERA_EVENT_TYPE emailEventType = ConvertEvtCmdToEmailEventType(evtObj.m_nCommand, evtObj.m_nParam);
            switch (emailEventType)
            {
                case Control.CAMERA_EVENT_TYPE.EVENT_MOTION_DETECT:
                case Control.CAMERA_EVENT_TYPE.EVENT_VIDEO_LOSS:
                case Control.CAMERA_EVENT_TYPE.EVENT_TEMPERATURE:
                case Control.CAMERA_EVENT_TYPE.EVENT_VFD:    // VFD
                    // Bit test on the camera's flag set: a camera enabled for motion and video
                    // loss passes both of those events but not a temperature event.
                    if ((eMailCam.m_EmailEventType & emailEventType) == emailEventType)
                    {
                        return true;
                    }
                    break;
            }

            // The single EVENT_AID flag on the camera allows every AID sub-kind. For example,
            // param 0x06 converts to AID_REVERSE | AID_STOP and passes if the camera has EVENT_AID
            // set.
            if ((emailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID) == Control.CAMERA_EVENT_TYPE.EVENT_AID ||
                (emailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID_REVERSE) == Control.CAMERA_EVENT_TYPE.EVENT_AID_REVERSE ||
                (emailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID_STOP) == Control.CAMERA_EVENT_TYPE.EVENT_AID_STOP ||
                (emailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID_DKA) == Control.CAMERA_EVENT_TYPE.EVENT_AID_DKA ||
                (emailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID_LANE_CHANGE) == Control.CAMERA_EVENT_TYPE.EVENT_AID_LANE_CHANGE ||
                (emailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID_OVER_SPEED) == Control.CAMERA_EVENT_TYPE.EVENT_AID_OVER_SPEED)
            {
                if ((eMailCam.m_EmailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID) == Control.CAMERA_EVENT_TYPE.EVENT_AID)
                {
                    return true;
                }
            }

            // Alarm input events, which after conversion include releases, are filtered by alarm
            // input UID: the event parameter must be in the camera's m_lstEmailAlarmInUID list.
            if (emailEventType == Control.CAMERA_EVENT_TYPE.EVENT_ALARM_IN &&
                eMailCam.m_lstEmailAlarmInUID.Contains((uint)evtObj.m_nParam) == true)
            {
                return true;
            }

            // ANPR has no flag of its own in this test; the camera's EVENT_AID flag enables it.
            if (emailEventType == Control.CAMERA_EVENT_TYPE.EVENT_ANPR &&
                (eMailCam.m_EmailEventType & Control.CAMERA_EVENT_TYPE.EVENT_AID) == Control.CAMERA_EVENT_TYPE.EVENT_AID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps an event command to the flag value that CheckEmailEvent tests. Most commands map to
        /// one value; AID builds a combination from param bits.
        /// </summary>
        private Control.CAMERA_EVENT_TYPE ConvertEvtCmdToEmailEventType(EVENT_TYPE evtType, int param)
        {
            // Starts at the enum's zero value, which is returned for unmapped commands and which
            // the AID case ORs bits into.
            Control.CAMERA_EVENT_TYPE emailEvent = new Control.CAMERA_EVENT_TYPE();
            switch (evtType)
            {
                case EVENT_TYPE.EVENT_TYPE_MOTION_DECT:

                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_MOTION_DETECT;
                    break;
                case EVENT_TYPE.EVENT_TYPE_VIDEO_LOSS:

                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_VIDEO_LOSS;
                    break;
                case EVENT_TYPE.EVENT_TYPE_SENSOR_VFD:

                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_VFD;
                    break;
                case EVENT_TYPE.EVENT_TYPE_ALARM_IN:

                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_ALARM_IN;
                    break;
                // Release maps to the same value as alarm in, so releases are mailed under the
                // same rule settings.
                case EVENT_TYPE.EVENT_TYPE_ALARM_RELEASE:

                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_ALARM_IN;
                    break;

                // Each param bit adds one flag, and bits above 0x20 are ignored; for example,
                // param 0x21 yields EVENT_AID | EVENT_AID_OVER_SPEED.
                case EVENT_TYPE.EVENT_TYPE_AID:
                    if ((param & 0x01) == 0x01) // AID 감지
                    {
                        emailEvent |= Control.CAMERA_EVENT_TYPE.EVENT_AID;
                    }
                    if ((param & 0x02) == 0x02) // 역방향 감지
                    {
                        emailEvent |= Control.CAMERA_EVENT_TYPE.EVENT_AID_REVERSE;
                    }
                    if ((param & 0x04) == 0x04) // 정지차량 감지
                    {
                        emailEvent |= Control.CAMERA_EVENT_TYPE.EVENT_AID_STOP;
                    }
                    if ((param & 0x08) == 0x08) // DKA
                    {
                        emailEvent |= Control.CAMERA_EVENT_TYPE.EVENT_AID_DKA;
                    }
                    if ((param & 0x10) == 0x10) // 차선변경
                    {
                        emailEvent |= Control.CAMERA_EVENT_TYPE.EVENT_AID_LANE_CHANGE;
                    }
                    if ((param & 0x20) == 0x20) // 과속감지
                    {
                        emailEvent |= Control.CAMERA_EVENT_TYPE.EVENT_AID_OVER_SPEED;
                    }
                    break;

                case EVENT_TYPE.EVENT_TYPE_ANPR:
                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_ANPR;
                    break;

                case EVENT_TYPE.EVENT_TYPE_SENSOR_TEMPERATURE:
                    emailEvent = Control.CAMERA_EVENT_TYPE.EVENT_TEMPERATURE;
                    break;
                default:
                    break;
            }
            return emailEvent;
        }
    }
}
