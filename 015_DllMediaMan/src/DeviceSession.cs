/*
 * Keeps one session's units (devices, cameras, videos, alarm inputs and outputs) in a list that is
 * searched by their 10-byte OIDs, and every shown lookup, insert, replace and delete runs while
 * holding the list's monitor. AddObject relies on UpdateObject: an entry with the same OID is
 * replaced in place, and only when none exists is the unit appended, so units of the five known
 * types stay unique by OID. IsIpcam maps the objects of a native XNS object array back to stored
 * units. The nStatus property reads the first device's status and writes a status to all units.
 * Dispose drops the list, after which the locking members can no longer be used.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using CommonLib;
using CommonLib.SocketPacket;
using CommonLib.Alarm;
using CommonLib.Control;
using CommonLib.Units;
using NiwLib.Util;
using CommonLib.Profile;
using CommonLib.Handle;

namespace DllMediaMan
{
    class DeviceSession : IDisposable
    {
        /// <summary>
        /// IsIpcam falls back to the unit whose own m_nUID equals this value when lookup by OID
        /// finds nothing.
        /// </summary>
        public uint m_nUID; //nUID는 여전히 필요하다. xns Instance를 구별하기 위함이다.
        public byte[] m_aOID;
        /// <summary>
        /// Also used as the lock object. AddObject holds it while calling UpdateObject, which locks
        /// it again; this works because Monitor is reentrant on the same thread.
        /// </summary>
        public List<Unit> m_lstUnit;

        public DeviceSession()
        {
            m_nUID = 0;
            m_aOID = new byte[10];
            m_lstUnit = new List<Unit>();
        }

        public void AddObject(Unit unit)
        {          
            Monitor.Enter(m_lstUnit);
            // UpdateObject returns 0 when it replaced an entry with the same OID; any other result
            // means no match, so the unit is appended. A unit of a type outside the five checked
            // has a null OID and never matches, so it is appended every time, even if it is
            // already in the list.
            if (UpdateObject(unit) != 0)
            {
                Unit newUnit;
                // For the five known types the list stores whatever the concrete type's Copy()
                // returns.
                if (unit.GetType() == typeof(Device))
                {
                    newUnit = ((Device)unit).Copy();
                }
                else if (unit.GetType() == typeof(Camera))
                {
                    newUnit = ((Camera)unit).Copy();
                }
                else if (unit.GetType() == typeof(Video))
                {
                    newUnit = ((Video)unit).Copy();
                }
                else if (unit.GetType() == typeof(AlarmIn))
                {
                    newUnit = ((AlarmIn)unit).Copy();
                }
                else if (unit.GetType() == typeof(AlarmOut))
                {
                    newUnit = ((AlarmOut)unit).Copy();
                }
                else
                {
                    // Other unit types are stored as the very instance the caller passed in.
                    newUnit = unit;
                }
                m_lstUnit.Add(newUnit);
                Monitor.Exit(m_lstUnit);
                return;
            }
            Monitor.Exit(m_lstUnit);
        }
        /// <summary>
        /// Returns the first stored unit whose OID compares equal to btOID (CompareOID returns 0),
        /// or null. The unit returned is the list's own instance.
        /// </summary>
        public Unit GetObject(byte[] btOID)
        {
            byte[] oid;
            Monitor.Enter(m_lstUnit);
            foreach (Unit unit in m_lstUnit)
            {
                if (unit.GetType() == typeof(Device))
                {
                    oid = ((Device)unit).m_byteOID;
                }
                else if (unit.GetType() == typeof(Camera))
                {
                    oid = ((Camera)unit).m_byteOID;
                }
                else if (unit.GetType() == typeof(Video))
                {
                    oid = ((Video)unit).m_byteOID;
                }
                else if (unit.GetType() == typeof(AlarmIn))
                {
                    oid = ((AlarmIn)unit).m_byteOID;
                }
                else
                {
                    // A unit of any other type passes a null OID to CompareOID.
                    oid = unit.GetType() == typeof(AlarmOut) ? ((AlarmOut)unit).m_byteOID : null;
                }
                if (DeviceCenter.CompareOID(btOID, oid) == 0)
                {
                    Monitor.Exit(m_lstUnit);
                    return unit;
                }
            }
            Monitor.Exit(m_lstUnit);
            return null;
        }
        /// <summary>
        /// Matches on the unit's own m_nUID and returns the first hit in list order, or null.
        /// </summary>
        public Unit GetObject(uint nUID)
        {
            Monitor.Enter(m_lstUnit);
            foreach (Unit unit in m_lstUnit)
            {
                if (unit.m_nUID == nUID)
                {
                    Monitor.Exit(m_lstUnit);
                    return unit;
                }
            }
            Monitor.Exit(m_lstUnit);
            return null;
        }

        /// <summary>
        /// Removes the first unit whose OID matches the given unit's OID and returns 0, or returns
        /// -1 if none matches. An argument of an unknown type has a null OID and never matches.
        /// </summary>
        public int DeleteObject(Unit unit)
        {
            byte[] oidSrc;
            byte[] oidDst;
            Monitor.Enter(m_lstUnit);
            if (unit.GetType() == typeof(Device))
            {
                oidSrc = ((Device)unit).m_byteOID;
            }
            else if (unit.GetType() == typeof(Camera))
            {
                oidSrc = ((Camera)unit).m_byteOID;
            }
            else if (unit.GetType() == typeof(Video))
            {
                oidSrc = ((Video)unit).m_byteOID;
            }
            else if (unit.GetType() == typeof(AlarmIn))
            {
                oidSrc = ((AlarmIn)unit).m_byteOID;
            }
            else
            {
                oidSrc = unit.GetType() == typeof(AlarmOut) ? ((AlarmOut)unit).m_byteOID : null;
            }
            foreach (Unit Unit in m_lstUnit)
            {
                if (Unit.GetType() == typeof(Device))
                {
                    oidDst = ((Device)Unit).m_byteOID;
                }
                else if (Unit.GetType() == typeof(Camera))
                {
                    oidDst = ((Camera)Unit).m_byteOID;
                }
                else if (Unit.GetType() == typeof(Video))
                {
                    oidDst = ((Video)Unit).m_byteOID;
                }
                else if (Unit.GetType() == typeof(AlarmIn))
                {
                    oidDst = ((AlarmIn)Unit).m_byteOID;
                }
                else
                {
                    oidDst = Unit.GetType() == typeof(AlarmOut) ? ((AlarmOut)Unit).m_byteOID : null;
                }
                if (oidSrc != null && oidDst != null && DeviceCenter.CompareOID(oidSrc, oidDst) == 0)
                {
                    // Removing inside the foreach works only because the method returns right
                    // after, before the enumerator advances again.
                    m_lstUnit.Remove(Unit);
                    Monitor.Exit(m_lstUnit);
                    return 0;
                }
            }
            Monitor.Exit(m_lstUnit);
            return -1;
        }

        /// <summary>
        /// Replaces the first entry whose OID matches unit's with the result of unit's Copy() at
        /// the same index, which keeps list order, and returns 0. Returns -1 when nothing matches
        /// or when unit's OID is null.
        /// </summary>
        public int UpdateObject(Unit unit)
        {
            Unit tmpUnit = null;
            int Index = 0;
            Monitor.Enter(m_lstUnit);

            byte[] oidSrc;
            if (unit.GetType() == typeof(Device))
            {
                oidSrc = ((Device)unit).m_byteOID;
            }
            else if (unit.GetType() == typeof(Camera))
            {
                oidSrc = ((Camera)unit).m_byteOID;
            }
            else if (unit.GetType() == typeof(Video))
            {
                oidSrc = ((Video)unit).m_byteOID;
            }
            else if (unit.GetType() == typeof(AlarmIn))
            {
                oidSrc = ((AlarmIn)unit).m_byteOID;
            }
            else
            {
                oidSrc = unit.GetType() == typeof(AlarmOut) ? ((AlarmOut)unit).m_byteOID : null;
            }
            byte[] oidDst;
            foreach (Unit Unit in m_lstUnit)
            {
                if (Unit.GetType() == typeof(Device))
                {
                    oidDst = ((Device)Unit).m_byteOID;
                }
                else if (Unit.GetType() == typeof(Camera))
                {
                    oidDst = ((Camera)Unit).m_byteOID;
                }
                else if (Unit.GetType() == typeof(Video))
                {
                    oidDst = ((Video)Unit).m_byteOID;
                }
                else if (Unit.GetType() == typeof(AlarmIn))
                {
                    oidDst = ((AlarmIn)Unit).m_byteOID;
                }
                else
                {
                    oidDst = Unit.GetType() == typeof(AlarmOut) ? ((AlarmOut)Unit).m_byteOID : null;
                }
                if (oidSrc != null && oidDst != null)
                {
                    if (DeviceCenter.CompareOID(oidSrc, oidDst) == 0)
                    {
                        tmpUnit = unit.GetType() == typeof(Device)
                            ? ((Device)unit).Copy()
                            : (unit.GetType() == typeof(Camera)
                                   ? ((Camera)unit).Copy()
                                   : (unit.GetType() == typeof(Video)
                                          ? ((Video)unit).Copy()
                                          : (unit.GetType() == typeof(AlarmIn)
                                                 ? ((AlarmIn)unit).Copy()
                                                 : (unit.GetType() == typeof(AlarmOut)
                                                        ? ((AlarmOut)unit).Copy()
                                                        : unit))));
                        // RemoveAt followed by Insert at the same Index swaps the element in
                        // place. The method returns before the loop continues, so the enumerator
                        // never moves over the changed list.
                        m_lstUnit.RemoveAt(Index);
                        m_lstUnit.Insert(Index, tmpUnit);
                        Monitor.Exit(m_lstUnit);
                        return 0;
                    }
                }
                // Index counts every element visited, including those with null OIDs, so it stays
                // equal to the list position.
                Index = Index + 1;
            }
            Monitor.Exit(m_lstUnit);
            return -1;
        }

        /// <summary>
        /// Decides from the first object whose device type is in the listed set and that resolves
        /// to a Device. If the object matches no stored unit by OID, the session's own unit (by
        /// m_nUID) is used instead; when that also fails, the result is false at once. A resolved
        /// unit that is not a Device is skipped and the walk continues.
        /// </summary>
        public unsafe bool IsIpcam(xns_objects_tag* pXnsObjs)
        {
            byte[] aOID = new byte[10];
            for (int i = 0; i < pXnsObjs->m_nObjects; i++)
            {
                xns_object_tag* xnsObj = pXnsObjs->m_arrObj + i;
                // Copies the 10 bytes that start at the object's OID structure so they can be
                // compared with the stored byte OIDs.
                Marshal.Copy((IntPtr)(&xnsObj->m_pOID), aOID, 0, 10);
                if ((xnsObj->m_pOID.m_nDevType == 1)
                    || (xnsObj->m_pOID.m_nDevType == 2)
                    || (xnsObj->m_pOID.m_nDevType == 3)
                    || (xnsObj->m_pOID.m_nDevType == 26)
                    || (xnsObj->m_pOID.m_nDevType == 27))
                {
                    Unit device = GetObject(aOID);
                    if (device == null)  // webview로 등록된 경우. search에서 nvr정보를 받지 않기 때문에 nvr정보를 얻지못한다.
                    {
                        device = GetObject(this.m_nUID);
                        if (device == null)
                        {
                            return false;
                        }
                    }
                    Device ipcam = device as Device;
                    if (ipcam != null)
                    {
                        return UnitUtil.IsIPCam(ipcam);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get returns the status of the first Device in list order, or 0 when the list has none.
        /// Set writes the same value to every unit, not only to devices.
        /// </summary>
        public uint nStatus
        {
            get
            {
                Monitor.Enter(m_lstUnit);
                foreach (Unit unit in m_lstUnit)
                {
                    if (unit.GetType() != typeof(Device))
                    {
                        continue;
                    }
                    Monitor.Exit(m_lstUnit);
                    return (uint)unit.m_nStatus;
                }
                Monitor.Exit(m_lstUnit);
                return (uint)0;
            }
            set
            {
                Monitor.Enter(m_lstUnit);
                foreach (Unit unit in m_lstUnit)
                {
                    unit.m_nStatus = (int)value;
                }
                Monitor.Exit(m_lstUnit);
            }
        }

        /// <summary>
        /// Only drops the references. After this, members that lock m_lstUnit throw, because
        /// Monitor.Enter rejects null.
        /// </summary>
        protected virtual void Dispose(bool t)
        {
            if (t)
            {
                m_aOID = null;
                m_lstUnit = null;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
