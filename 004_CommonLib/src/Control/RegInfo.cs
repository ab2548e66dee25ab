/*
 * Serializable registration lists of device IDs and vendors, both null until assigned, plus a
 * maximum device count.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class RegInfo : BaseObj
    {
        public List<DeviceID> m_lstDeviceID;
        public List<Vendor> m_lstVendor;
        public int m_nMaxDeviceCount;
    }
}
