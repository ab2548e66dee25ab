/*
 * Keeps the process-wide list of Unit objects behind one static instance, with m_lstUnit as both
 * store and lock. Adding replaces any unit with the same UID, so UpdateObject and UpdateObjects do
 * the same as the add methods. Lookups go by UID, by 10-byte OID for the five unit types that
 * carry one, by camera activation index, by exact type or by parent ID. Methods that call each
 * other while holding the lock rely on Monitor letting the owning thread enter again.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NetServerLib;
using System.Threading;

namespace DllStrgClientMan
{
    /// <summary>
    /// Unit 오브젝트 관리
    /// </summary>
    public class ObjectCenter
    {
        /// <summary>
        /// Unit 리스트
        /// </summary>
        protected List<Unit> m_lstUnit;
        /// <summary>
        /// Created by the static initializer; because it is a public field, assigning it changes
        /// what GetInstance returns.
        /// </summary>
        public static ObjectCenter m_Instance = new ObjectCenter();
        
        #region 정적 함수

        public static ObjectCenter GetInstance()
        {
            return ObjectCenter.m_Instance;
        }

        public static void Release()
        {
        }

        /// <summary>
        /// OID 비교 (성공:0, 실패:-1)
        /// </summary>
        public static int CompareOID(byte[] btOID1, byte[] btOID2)
        {
            // Both arrays must be exactly 10 bytes; a length mismatch returns -1 even when the
            // shorter array is a prefix of the longer one.
            if ((btOID1.Length == 10) && (btOID2.Length == 10))
            {
                for (int i = 0; i < 10; i++)
                {
                    if (btOID1[i] != btOID2[i])
                    {
                        return -1;
                    }
                }
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Reads 10 bytes through ucOID, so the caller must point it at 10 or more readable bytes.
        /// </summary>
        public static unsafe int CompareOID2(byte[] btOID, byte* ucOID)
        {
            if (btOID.Length != 10)
                return -1;

            for (int i = 0; i < 10; i++)
            {
                if (btOID[i] != ucOID[i])
                {
                    return -1;
                }
            }
            return 0;
        }
        #endregion

        #region 생성자 & 소멸자

        /// <summary>
        /// 생성자
        /// </summary>
        public ObjectCenter()
        {
            m_lstUnit = new List<Unit>();
        }

        #endregion

        #region 기능 함수

        /// <summary>
        /// Unit 오브젝트 추가
        /// </summary>
        public void AddObject(Unit Obj)
        {
            Monitor.Enter(m_lstUnit);

            // GetObject and DeleteObject take the same lock again. The replacement is appended, so
            // a replaced unit moves to the end of the list.
            if (GetObject(Obj.m_nUID) != null)
                DeleteObject(Obj.m_nUID);

            m_lstUnit.Add(Obj);
            Monitor.Exit(m_lstUnit);
        }

        /// <summary>
        /// UnitList에 있는 Unit 오브젝트들을 추가
        /// </summary>
        public void AddObjects(List<Unit> lstObj)
        {
            // The lock is held for the whole batch, so other threads never see it half added; a
            // UID repeated inside lstObj keeps only the last unit.
            Monitor.Enter(m_lstUnit);

            foreach(Unit Obj in lstObj)
                AddObject(Obj);

            Monitor.Exit(m_lstUnit);
        }

        /// <summary>
        /// 모든 Unit 오브젝트 삭제
        /// </summary>
        public void DeleteAllObjects()
        {
            Monitor.Enter(m_lstUnit);
            m_lstUnit.Clear();
            Monitor.Exit(m_lstUnit);
        }

        /// <summary>
        /// UID로 Unit 오브젝트 삭제
        /// </summary>
        public void DeleteObject(uint nUID)
        {
            Monitor.Enter(m_lstUnit);
            // The loop stops right after Remove because changing a List during foreach would throw
            // on the next step; only the first unit with that UID is removed.
            foreach(Unit Obj in m_lstUnit)
            {
                if(Obj.m_nUID == nUID)
                {
                    m_lstUnit.Remove(Obj);
                    break;
                }
            }
            Monitor.Exit(m_lstUnit);
        }

        /// <summary>
        /// UnitList에 있는 것과 UID가 매칭되는 Unit 오브젝트들을 삭제
        /// </summary>
        public void DeleteObjects(List<Unit> lstObj)
        {
            // Unlike AddObjects, the lock is taken once per unit, so other threads can run between
            // removals.
            foreach (Unit Unit in lstObj)
            {
                uint nUID = Unit.m_nUID;

                Monitor.Enter(m_lstUnit);
                foreach (Unit Obj in m_lstUnit)
                {
                    if (Obj.m_nUID == nUID)
                    {
                        m_lstUnit.Remove(Obj);
                        break;
                    }
                }
                Monitor.Exit(m_lstUnit);
            }
        }

        /// <summary>
        /// ParentPID가 주어진 UID와 같은 Unit 오브젝트들을 삭제
        /// </summary>
        public void DeleteObjectsWithParentUID(uint nUID)
        {
            Monitor.Enter(m_lstUnit);
            // Walking backwards keeps the indices of unvisited items valid while RemoveAt shifts
            // later elements down.
            for (int i = m_lstUnit.Count - 1; i >= 0; --i)
            {
                if (m_lstUnit[i].m_nParentPID == nUID)
                    m_lstUnit.RemoveAt(i);
            }
            Monitor.Exit(m_lstUnit);
        }

        /// <summary>
        /// 오브젝트 업데이트
        /// </summary>
        public void UpdateObject(Unit Obj)
        {
            AddObject(Obj);
        }

        /// <summary>
        /// UnitList에 있는 것들을 업데이트(추가)
        /// </summary>
        public void UpdateObjects(List<Unit> lstObj)
        {
            AddObjects(lstObj);
        }

        /// <summary>
        /// OID로 Unit 오브젝트 얻기
        /// </summary>
        public Unit GetObject(byte[] btOID)
        {
            Monitor.Enter(m_lstUnit);
            foreach(Unit Obj in m_lstUnit)
            {
                byte[] btObjOID;
                // Types are matched exactly with GetType, so subclasses of these five and every
                // other unit type are skipped. The first unit whose OID equals btOID is returned,
                // or null if none matches.
                if(Obj.GetType() == typeof(Device))
                    btObjOID = ((Device)Obj).m_byteOID;
                else if(Obj.GetType() == typeof(Camera))
                    btObjOID = ((Camera)Obj).m_byteOID;
                else if(Obj.GetType() == typeof(Video))
                    btObjOID = ((Video)Obj).m_byteOID;
                else if(Obj.GetType() == typeof(AlarmIn))
                    btObjOID = ((AlarmIn)Obj).m_byteOID;
                else if(Obj.GetType() == typeof(AlarmOut))
                    btObjOID = ((AlarmOut)Obj).m_byteOID;                
                else
                    btObjOID = null;

                if (btObjOID != null && CompareOID(btObjOID, btOID) == 0)
                {
                    Monitor.Exit(m_lstUnit);
                    return Obj;
                }
            }
            Monitor.Exit(m_lstUnit);
            return null;
        }

        /// <summary>
        /// UID로 Unit 오브젝트 얻기
        /// </summary>
        public Unit GetObject(uint nUID)
        {
            Monitor.Enter(m_lstUnit);
            foreach(Unit Obj in m_lstUnit)
            {
                if(Obj.m_nUID == nUID)
                {
                    Monitor.Exit(m_lstUnit);
                    return Obj;
                }
            }

            Monitor.Exit(m_lstUnit);
            return null;
        }

        /// <summary>
        /// ActIndex로 Unit 오브젝트 얻기
        /// </summary>
        public Unit GetObjectFromActivationIndex(uint nIdx)
        {
            Monitor.Enter(m_lstUnit);
            foreach (Unit Obj in m_lstUnit)
            {
                // Only objects whose exact type is Camera are checked.
                if (Obj.GetType() == typeof(Camera))
                {
                    if (((Camera)Obj).m_nActivationIndex == nIdx)
                    {
                        Monitor.Exit(m_lstUnit);
                        return Obj;
                    }
                }
            }

            Monitor.Exit(m_lstUnit);
            return null;
        }

        /// <summary>
        /// Type으로 Unit 오브젝트 얻기
        /// </summary>
        public List<Unit> GetObjects(Type type)
        {
            // Returns a new list holding the same unit objects, so callers can walk it without the
            // lock; only exact type matches are included.
            List<Unit> lstObj = new List<Unit>();

            Monitor.Enter(m_lstUnit);
            foreach(Unit Obj in m_lstUnit)
                if(Obj.GetType() == type)
                    lstObj.Add(Obj);
            Monitor.Exit(m_lstUnit);

            return lstObj;
        }

        /// <summary>
        /// ParentPID가 주어진 UID와 같은 Unit 오브젝트들을 가져오기
        /// </summary>
        public List<Unit> GetObjectsWithParentUID(uint nUID)
        {
            // Also a new list; it is empty rather than null when nothing matches.
            List<Unit> lstObj = new List<Unit>();

            Monitor.Enter(m_lstUnit);
            foreach(Unit Obj in m_lstUnit)
                if(Obj.m_nParentPID == nUID)
                    lstObj.Add(Obj);
            Monitor.Exit(m_lstUnit);

            return lstObj;
        }
        #endregion
    }
}
