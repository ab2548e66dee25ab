/*
 * Holds the units known to the storage system in a list that uses UID as its key, and keeps a
 * status record for each camera beside it. AddObject replaces a unit with the same UID: it saves
 * the old camera's event times, removes the old entry and stores a copy of the new unit. Adding or
 * removing a StorageServer also writes the change to the database, and adding one sends its NIC
 * details over a pipe. Removal paths delete the matching camera status, and the getters search the
 * list under a lock on m_lstUnit, which Lock and UnLock also expose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using PipeLibrary;
using PipeLibrary.PipeUtility;


namespace DllStrgSystemMan
{
    class ObjectCenter : IDisposable
    {
        /// <summary>
        /// Each UID appears once because AddObject deletes an existing entry before adding; lookups
        /// are linear scans.
        /// </summary>
        protected List<Unit> m_lstUnit;
        /// <summary>
        /// One ObjectStatus per camera, created in AddObject and removed with the camera.
        /// </summary>
        protected ObjectStatusCenter m_CamStatusCenter;

        public ObjectCenter()
        {
            m_lstUnit       = new List<Unit>();
            m_CamStatusCenter = new ObjectStatusCenter();
        }

        //
        // uid를 PK로 저장하며, uid가 존재할 시 오브젝트를 갱신 한다.
        // 동일한 uid를 가지지만 정보가 달라진 경우에는 이 함수를 사용해야하며,
        // 단순 정보 갱신의 경우는 UpdateObject()를 호출해야 한다.
        //
        public void AddObject( Unit Obj )
        {
            lock( m_lstUnit )
            {
                bool    bStatus = false;
                uint    nMotionEventTime        = 0;
                uint    nIVEventTime            = 0;
                uint    nAudioDetectionTime     = 0;
                uint    nFaceDetectionOccurTime = 0;
                uint    nVideoLossEventTime     = 0;
                // Holds up to eight alarm event times saved from the old camera status.
                uint[]  arAlarmEventTime        = new uint[8] { 0, 0, 0, 0, 0, 0, 0, 0 };

                // For an existing UID, a camera's event times are saved before DeleteObject also
                // deletes its status. Any StorageServer is deleted from the database here and
                // inserted again below.
                if( GetUnitWithUID(Obj.m_nUID) != null )
                {
                    // 상태 정보를 백업한다.
                    if( Obj.GetType() == typeof(Camera) )
                    {
                        uint nUID = Obj.m_nUID;
                        ObjectStatus Status = m_CamStatusCenter.GetStatus(nUID);
                        if (Status != null)
                        {
                            nMotionEventTime        = Status.m_nMotionEventTime;
                            nAudioDetectionTime     = Status.m_nAudioDetectionTime;
                            nVideoLossEventTime     = Status.m_nVideoLossEventTime;

                            for (int i = 0; i < arAlarmEventTime.Length; ++i)
                                arAlarmEventTime[i] = Status.m_arAlarmEventTime[i];

                            nIVEventTime = Status.m_nIVEventTime;
                            nFaceDetectionOccurTime = Status.m_nFaceDetectionOccurEventTime;
                            bStatus = true;
                        }
                    }

                    DeleteObject(Obj.m_nUID);
                }

                Unit copyObj;
                // Types are matched exactly, so a subclass of these types takes the else branch
                // and is stored by reference rather than copied; StorageServer also falls there.
                if( Obj.GetType() == typeof(Device) )
                {
                    copyObj = ((Device)Obj).Copy();
                }
                else if( Obj.GetType() == typeof(Camera) )
                {
                    copyObj = ((Camera)Obj).Copy();
                }
                else if( Obj.GetType() == typeof(Video) )
                {
                    copyObj = ((Video)Obj).Copy();
                }
                else if( Obj.GetType() == typeof(AlarmIn) )
                {
                    copyObj = ((AlarmIn)Obj).Copy();
                }
                else if( Obj.GetType() == typeof(AlarmOut) )
                {
                    copyObj = ((AlarmOut)Obj).Copy();
                }
                else
                {
                    copyObj = Obj;
                }

                if( copyObj != null)
                {
                    m_lstUnit.Add(copyObj);

                    if (Obj.GetType() == typeof(StorageServer))
                    {
                        StorageServer svrNew = (StorageServer)copyObj;
                        // The server row is inserted and then updated in the database.
                        _DBHandler.InsertStorageServer((StorageServer)copyObj);
                        _DBHandler.UpdateStorageServer((StorageServer)copyObj);

                        NetworkInfo info = svrNew.m_NetworkInfo;
                        NicInfoUnit u = new NicInfoUnit();
                        // Reads NIC entries 0 and 1, so m_lstNicInfo must hold at least two
                        // entries or this throws.
                        u.strNic1 = info.m_lstNicInfo[0].m_strNIC;
                        u.strMacAddress1 = info.m_lstNicInfo[0].m_strMACAddress;
                        u.strIPAddress1 = info.m_lstNicInfo[0].m_strIPAddress;

                        u.strNic2 = info.m_lstNicInfo[1].m_strNIC;
                        u.strMacAddress2 = info.m_lstNicInfo[1].m_strMACAddress;
                        u.strIPAddress2 = info.m_lstNicInfo[1].m_strIPAddress;

                        u.nNicUseCount = info.m_nNicUseCount;

                        NiwPipe.Send("WatchDogU", ObjectManager.ObjectToBytes(u));
                    }
                    else if (Obj.GetType() == typeof(Camera))
                    {
                        // Object Status를 생성하여 추가한다..
                        ObjectStatus Status     = new ObjectStatus();
                        Status.m_nUID           = Obj.m_nUID;
                        Status.m_nEventDuration = (uint)((Camera)Obj).m_nEventDuration;

                        if( bStatus == true )
                        {
                            Status.m_nMotionEventTime           = nMotionEventTime;
                            Status.m_nAudioDetectionTime        = nAudioDetectionTime;
                            Status.m_nVideoLossEventTime        = nVideoLossEventTime;

                            for (int i = 0; i < Status.m_arAlarmEventTime.Length; ++i)
                            {
                                Status.m_arAlarmEventTime[i] = arAlarmEventTime[i];
                            }

                            Status.m_nIVEventTime                       = nIVEventTime;
                            Status.m_nFaceDetectionOccurEventTime       = nFaceDetectionOccurTime;
                        }

                        m_CamStatusCenter.AddStatus(Status);
                    }
                }
            }
        }

        /// <summary>
        /// The outer lock keeps the whole batch atomic to other threads; each AddObject re-enters
        /// the same monitor.
        /// </summary>
        public void AddObjects( List<Unit> lstObj )
        {
            lock( m_lstUnit )
            {
                foreach( Unit Obj in lstObj )
                {
                    AddObject( Obj );
                }
            }
        }

        // DB가 쓰지 않아서 바로 DB에서 지워야 한다.
        public void DeleteObject( uint nUID )
        {
            Unit delObj = null;

            lock (m_lstUnit)
            {
                foreach (Unit Obj in m_lstUnit)
                {
                    if( Obj.m_nUID == nUID )
                    {
                        m_lstUnit.Remove( Obj );
                        delObj = Obj;
                        break;
                    }
                }
            }

            if( delObj == null )
                return;

            if (delObj.GetType() == typeof(StorageServer))
            {
                _DBHandler.DeleteStorageServer((StorageServer)delObj);
            }

            else if (delObj.GetType() == typeof(Camera))
                m_CamStatusCenter.DeleteStatus(nUID);
        }

        /// <summary>
        /// Takes the lock once per unit rather than for the whole batch, so other threads can
        /// interleave between deletions; UIDs not in the list are skipped.
        /// </summary>
        public void DeleteObjects( List<Unit> lstObj )
        {
            foreach( Unit rObj in lstObj )
            {
                uint nUID = rObj.m_nUID;
                Unit delObj = null;

                lock( m_lstUnit )
                {
                    foreach( Unit Obj in m_lstUnit )
                    {
                        if( Obj.m_nUID == nUID )
                        {
                            m_lstUnit.Remove( Obj );
                            delObj = Obj;
                            break;
                        }
                    }
                }

                if( delObj == null )
                    continue;

                if (delObj.GetType() == typeof(StorageServer))
                {
                    _DBHandler.DeleteStorageServer((StorageServer)delObj);
                }

                else if (delObj.GetType() == typeof(Camera))
                    m_CamStatusCenter.DeleteStatus(nUID);
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet visited; matches on
        /// m_nParentPID and removes camera statuses, without touching the database.
        /// </summary>
        public void DeleteObjectsWithParentUID(uint nUID)
        {
            lock (m_lstUnit)
            {
                for (int i = m_lstUnit.Count - 1; i >= 0; i--)
                {
                    Unit rObj = m_lstUnit[i];
                    if (rObj.m_nParentPID == nUID)
                    {
                        m_lstUnit.RemoveAt(i);
                        if (rObj.GetType() == typeof(Camera))
                            m_CamStatusCenter.DeleteStatus(rObj.m_nUID);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the list and all camera statuses but deletes no StorageServer rows from the
        /// database.
        /// </summary>
        public void DeleteAllObjects()
        {
            lock( m_lstUnit )
            {
                m_lstUnit.Clear();
            }

            m_CamStatusCenter.DeleteAllStatus();
        }

        // UpdateObject : 오브젝트의 스트럭쳐가 바뀌질 않는다는 것을 전제로 한다.
        //                만약 자동네고가 다시 된 경우 UID가 바뀌어야 함으로
        //                입력전 DeleteAll()이 호출 되어야 한다.
        //                데이터만 갱신된 경우는 UpdateObject()를 호출해 주어야 한다.
        public void UpdateObject(Unit Obj)
        {
            AddObject(Obj);
        }

        public void UpdateObjects(List<Unit> lstObj)
        {
            AddObjects(lstObj);
        }

        public Unit GetUnitWithUID( uint nUID )
        {
            lock( m_lstUnit )
            {
                foreach( Unit Obj in m_lstUnit )
                {
                    if( Obj.m_nUID == nUID )
                        return Obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the exact runtime type only, not subclasses.
        /// </summary>
        public List<Unit> GetUnits(Type type)
        {
            List<Unit> lstUnit = new List<Unit>();

            lock( m_lstUnit )
            {
                foreach( Unit Obj in m_lstUnit )
                {
                    if( Obj.GetType() == type )
                        lstUnit.Add( Obj );
                }
            }
            return lstUnit;
        }

        public List<Unit> GetUnitsWithParentUID( uint nUID )
        {
            List<Unit> lstUnit = new List<Unit>();

            lock( m_lstUnit )
            {
                foreach( Unit Obj in m_lstUnit )
                {
                    if( Obj.m_nParentPID == nUID )
                        lstUnit.Add( Obj );
                }
            }
            return lstUnit;
        }

        public ObjectStatus GetObjectStatus( uint nUID )
        {
            return m_CamStatusCenter.GetStatus( nUID );
        }

        public void UpdateObjectStatus( ObjectStatus Status )
        {
            m_CamStatusCenter.UpdateStatus( Status );
        }

        /// <summary>
        /// Holds the same monitor the methods above use, blocking every list operation until UnLock
        /// is called on the same thread.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter( m_lstUnit );
        }

        public void UnLock()
        {
            Monitor.Exit( m_lstUnit );
        }

        protected virtual void Dispose( bool b )
        {
            if( b )
            {
                DeleteAllObjects();
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize(this);
        }
    }
}
