/*
 * Builds a per-model capability table that maps each MODEL_CAP key to SUPPORT, NOT_SUPPORT or
 * DISABLE. Init fills the table with every capability set to SUPPORT. SetModelCap calls Init and
 * then, for one model type, lowers selected entries, so a model's table is the full baseline plus
 * that model's overrides. Callers read the table directly through a public field, and the class is
 * marked Serializable.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class ModelCap : BaseObj
    {
        /// <summary>
        /// Keyed by capability, with each key present at most once. It is empty until Init or
        /// SetModelCap fills it, so indexing a key before then throws KeyNotFoundException.
        /// </summary>
        public Dictionary<MODEL_CAP, MODEL_CAP_VALUE> m_dicModelCap = new Dictionary<MODEL_CAP, MODEL_CAP_VALUE>();

        /// <summary>
        /// Resets the table to the baseline, in which every listed capability is SUPPORT and any
        /// earlier override is discarded.
        /// </summary>
        public void Init()
        {
            // The table must be cleared first because Add throws ArgumentException on a key that
            // already exists, so a second Init on a filled table would fail.
            m_dicModelCap.Clear();
            m_dicModelCap.Add(MODEL_CAP.SETUP, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.MANUAL_BACKUP, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HARDWARE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.RECORD, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.EVENT, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.BACKUP, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NETWORK, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYSTEM, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_REGISTER, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_ACTIVATE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_CAMERA, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_VIDEO, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.REC_NIW, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.REC_SCHEDULE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.REC_EVENT, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.REC_CAMERA, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.EVT_CAMERA, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.EVT_EMAIL, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.EVT_ALERT, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.EVT_PRESET, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.BACK_SCHEDULE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.BACK_NAS, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_NETWORK, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_DDNS, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_USER, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_SET, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.DATETIME, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_FIRMWARE_UPDATE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_SHOW_DEVICEPAGE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.HW_IP_INSTALL, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_NIC1, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_NIC2, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_REMOTE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_DDNS_IPOLIS, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_DDNS_QUAVILOR, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.NET_DDNS_PUBLIC, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_USERGROUP_ADD, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_USERGROUP_DELETE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_USERGROUP_MODIFY, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_USER_AUTHENTICATION, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LANGUAGE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_DATE_FORMAT, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_WIN_LOGON, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_OVERWRITE_OPTION, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_IP_FILTER, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_INITIALIZE, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_UPDATER, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_SCHEDULE_RESTART, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_CONFIG, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_SYSTEM, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_USER, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_BACKUP, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_RECORDING, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_MOTION, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_ALARM, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_VIDEOLOSS, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.SYS_LOG_IV, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.MAN_BACK_MEDIA_USB_HDD, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.MAN_BACK_MEDIA_DVD, MODEL_CAP_VALUE.SUPPORT);
            m_dicModelCap.Add(MODEL_CAP.MAN_BACK_MEDIA_FLASH, MODEL_CAP_VALUE.SUPPORT);
        }

        /// <summary>
        /// Loads the table for one model: Init supplies the baseline and the switch puts
        /// model-specific values on top. A model type with no case leaves the table as it was,
        /// which is empty on a new object.
        /// </summary>
        public void SetModelCap(MODEL_TYPE model)
        {
            switch (model)
            {
                // This model keeps the baseline with no overrides.
                case MODEL_TYPE.SNS_SF000:
                    Init();
                    break;
                // The indexer is used here instead of Add because the keys already exist after
                // Init, and the indexer overwrites them. For example, EVT_ALERT goes from SUPPORT
                // to NOT_SUPPORT, while the two NIC entries and SYS_WIN_LOGON become DISABLE. A
                // caller that tests only for SUPPORT treats both values as unsupported.
                case MODEL_TYPE.SRN_0000:
                    Init();
                    m_dicModelCap[MODEL_CAP.EVT_ALERT] = MODEL_CAP_VALUE.NOT_SUPPORT;
                    m_dicModelCap[MODEL_CAP.NET_NIC1] = MODEL_CAP_VALUE.DISABLE;
                    m_dicModelCap[MODEL_CAP.NET_NIC2] = MODEL_CAP_VALUE.DISABLE;
                    m_dicModelCap[MODEL_CAP.NET_DDNS_QUAVILOR] = MODEL_CAP_VALUE.NOT_SUPPORT;
                    m_dicModelCap[MODEL_CAP.NET_DDNS_PUBLIC] = MODEL_CAP_VALUE.NOT_SUPPORT;
                    m_dicModelCap[MODEL_CAP.SYS_WIN_LOGON] = MODEL_CAP_VALUE.DISABLE;
                    m_dicModelCap[MODEL_CAP.SYS_UPDATER] = MODEL_CAP_VALUE.NOT_SUPPORT;
                    m_dicModelCap[MODEL_CAP.MAN_BACK_MEDIA_DVD] = MODEL_CAP_VALUE.NOT_SUPPORT;
                    break;
            }
        }
    }

}
