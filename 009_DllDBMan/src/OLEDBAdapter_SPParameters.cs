/*
 * Fills the parameter collection of a stored-procedure command from one domain object per call.
 * The objects covered are cameras, alarm inputs and outputs, video sources, users, user-group
 * camera links, schedules, schedule lines, holidays, e-mail settings and e-mail receivers. Each
 * private binder takes a CommonLib.BaseObj, downcasts it with 'as' to the one type it expects, and
 * appends one OleDbParameter per column with the value copied from a field. The binders share no
 * state and never clear the collection, so running two binders on one command leaves both sets of
 * parameters in it. Keep the append order within each binder fixed, because OLE DB can bind
 * parameters by position rather than by name.
 */
using System;
using System.Data;  //DataTable, DataSet...
using System.Data.OleDb;
using System.Xml.XPath;
using System.Xml.Schema;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.Units.Event;

namespace DllDBMan
{
   internal partial class OLEDBAdapter : ADOManager
   {

        #region Sup functions
        /// <summary>
        /// Builds the camera parameter list, 54 parameters when it completes. It sends identity and
        /// capability values first, then recording times from the nested m_Record, then
        /// video-source, image and frame settings, then activation, remote-camera and audio fields.
        /// The command is taken by ref, but only its Parameters collection is changed and the
        /// reference is never reassigned.
        /// </summary>
        private void GetCameraSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            // qryObj must be a Camera. For any other type the as-cast yields null, and the next
            // line throws NullReferenceException before any parameter is added.
            Camera qryCamera = qryObj as Camera;

            // The explicit cast narrows the unique id to int to match the declared
            // OleDbType.Integer.
            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryCamera.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            // The declared size of 20 caps how many characters of the converted OID are
            // transmitted.
            OleDbParameter _OID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            // strOID starts as an empty string because a ref argument must be definitely assigned.
            // ConvertbyteOIDTostrOID then writes the text form of m_byteOID into it.
            string strOID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, qryCamera.m_byteOID);
            _OID.Value = strOID;
            oleDbCommand.Parameters.Add(_OID);

            OleDbParameter _UnitCap = new OleDbParameter("@UnitCap", OleDbType.Integer);
            _UnitCap.Value = qryCamera.m_nUnitCap;
            oleDbCommand.Parameters.Add(_UnitCap);

            OleDbParameter _PtzCap = new OleDbParameter("@PtzCap", OleDbType.Integer);
            _PtzCap.Value = qryCamera.m_nPtzCap;
            oleDbCommand.Parameters.Add(_PtzCap);

            OleDbParameter _PlayCap = new OleDbParameter("@PlayCap", OleDbType.Integer);
            _PlayCap.Value = qryCamera.m_nPlayCap;
            oleDbCommand.Parameters.Add(_PlayCap);

            OleDbParameter _SpeedCap = new OleDbParameter("@SpeedCap", OleDbType.Integer);
            _SpeedCap.Value = qryCamera.m_nSpeedCap;
            oleDbCommand.Parameters.Add(_SpeedCap);

            OleDbParameter _SpeedSlowCap = new OleDbParameter("@SpeedSlowCap", OleDbType.Integer);
            _SpeedSlowCap.Value = qryCamera.m_nSpeedSlowCap;
            oleDbCommand.Parameters.Add(_SpeedSlowCap);

            OleDbParameter _VideoOn = new OleDbParameter("@VideoOn", OleDbType.Integer);
            // Flag values like this one are assigned as they are. The provider converts them to
            // the declared Integer type when the command executes.
            _VideoOn.Value = qryCamera.m_bVideoOn;
            oleDbCommand.Parameters.Add(_VideoOn);

            OleDbParameter _AudioOn = new OleDbParameter("@AudioOn", OleDbType.Integer);
            _AudioOn.Value = qryCamera.m_bAudioOn;
            oleDbCommand.Parameters.Add(_AudioOn);

            OleDbParameter _CovertOn = new OleDbParameter("@CovertOn", OleDbType.Integer);
            _CovertOn.Value = qryCamera.m_bCovert;
            oleDbCommand.Parameters.Add(_CovertOn);


            OleDbParameter _ScheduleUID = new OleDbParameter("@ScheduleUID", OleDbType.Integer);
            // From here the values come from the nested m_Record object. If m_Record is null this
            // read throws, and the ten parameters already added stay in the command's collection.
            _ScheduleUID.Value = qryCamera.m_Record.m_nScheduleUID;
            oleDbCommand.Parameters.Add(_ScheduleUID);

            OleDbParameter _RecType = new OleDbParameter("@RecType", OleDbType.Integer);
            _RecType.Value = qryCamera.m_Record.m_nRecType;
            oleDbCommand.Parameters.Add(_RecType);

            // Motion, alarm and IV events each get a pre-record and a post-record time, sent as
            // two adjacent parameters.
            OleDbParameter _MotionPreRecTime = new OleDbParameter("@MotionPreRecTime", OleDbType.Integer);
            _MotionPreRecTime.Value = qryCamera.m_Record.m_nMotionPreRecTime;
            oleDbCommand.Parameters.Add(_MotionPreRecTime);

            OleDbParameter _MotionPostRecTime = new OleDbParameter("@MotionPostRecTime", OleDbType.Integer);
            _MotionPostRecTime.Value = qryCamera.m_Record.m_nMotionPostRecTime;
            oleDbCommand.Parameters.Add(_MotionPostRecTime);

            OleDbParameter _AlarmPreRecTime = new OleDbParameter("@AlarmPreRecTime", OleDbType.Integer);
            _AlarmPreRecTime.Value = qryCamera.m_Record.m_nAlarmPreRecTime;
            oleDbCommand.Parameters.Add(_AlarmPreRecTime);

            OleDbParameter _AlarmPostRecTime = new OleDbParameter("@AlarmPostRecTime", OleDbType.Integer);
            _AlarmPostRecTime.Value = qryCamera.m_Record.m_nAlarmPostRecTime;
            oleDbCommand.Parameters.Add(_AlarmPostRecTime);

            // The video-loss case sends only a pre-record time, with no matching post-record
            // parameter after it.
            OleDbParameter _VlossPreRecTime = new OleDbParameter("@VlossPreRecTime", OleDbType.Integer);
            _VlossPreRecTime.Value = qryCamera.m_Record.m_nVlossPreRecTime;
            oleDbCommand.Parameters.Add(_VlossPreRecTime);

            OleDbParameter _IVPreRecTime = new OleDbParameter("@IVPreRecTime", OleDbType.Integer);
            _IVPreRecTime.Value = qryCamera.m_Record.m_nIVPreRecTime;
            oleDbCommand.Parameters.Add(_IVPreRecTime);

            OleDbParameter _IVPostRecTime = new OleDbParameter("@IVPostRecTime", OleDbType.Integer);
            _IVPostRecTime.Value = qryCamera.m_Record.m_nIVPostRecTime;
            oleDbCommand.Parameters.Add(_IVPostRecTime);


            // The values switch back to fields of the camera object itself.
            OleDbParameter _EventDuration = new OleDbParameter("@EventDuration", OleDbType.Integer);
            _EventDuration.Value = qryCamera.m_nEventDuration;
            oleDbCommand.Parameters.Add(_EventDuration);

            OleDbParameter _VideoSourceCount = new OleDbParameter("@VideoSourceCount", OleDbType.Integer);
            _VideoSourceCount.Value = qryCamera.m_nVideoSourceCount;
            oleDbCommand.Parameters.Add(_VideoSourceCount);

            // The live and record sources are sent first. Their UID fields follow as two separate
            // parameters, in the same live-then-record order.
            OleDbParameter _LiveVideoSource = new OleDbParameter("@LiveVideoSource", OleDbType.Integer);
            _LiveVideoSource.Value = qryCamera.m_LiveVideoSource;
            oleDbCommand.Parameters.Add(_LiveVideoSource);

            OleDbParameter _RecordVideoSource = new OleDbParameter("@RecordVideoSource", OleDbType.Integer);
            _RecordVideoSource.Value = qryCamera.m_RecordVideoSource;
            oleDbCommand.Parameters.Add(_RecordVideoSource);

            OleDbParameter _LiveVideoSourceUID = new OleDbParameter("@LiveVideoSourceUID", OleDbType.Integer);
            _LiveVideoSourceUID.Value = qryCamera.m_nLiveVideoSourceUID;
            oleDbCommand.Parameters.Add(_LiveVideoSourceUID);

            OleDbParameter _RecordVideoSourceUID = new OleDbParameter("@RecordVideoSourceUID", OleDbType.Integer);
            _RecordVideoSourceUID.Value = qryCamera.m_nRecordVideoSourceUID;
            oleDbCommand.Parameters.Add(_RecordVideoSourceUID);


            // The normal resolution, quality and frame rate read fields without the m_n prefix,
            // but they are still declared Integer like their neighbours.
            OleDbParameter _NormalCamResolution = new OleDbParameter("@NormalCamResolution", OleDbType.Integer);
            _NormalCamResolution.Value = qryCamera.m_NormalCamResolution;
            oleDbCommand.Parameters.Add(_NormalCamResolution);

            OleDbParameter _NormalCamQuality = new OleDbParameter("@NormalCamQuality", OleDbType.Integer);
            _NormalCamQuality.Value = qryCamera.m_NormalCamQuality;
            oleDbCommand.Parameters.Add(_NormalCamQuality);

            OleDbParameter _NormalCamFrameRate = new OleDbParameter("@NormalCamFrameRate", OleDbType.Integer);
            _NormalCamFrameRate.Value = qryCamera.m_NormalCamFrameRate;
            oleDbCommand.Parameters.Add(_NormalCamFrameRate);

            // Unlike the Video binder, which sends ResolutionCap as Integer, this value is
            // converted to its string form and sent as VarChar. The size is set to that string's
            // own length, so 1234 becomes "1234" with size 4 and the whole string fits.
            string tResolutionCap = System.Convert.ToString(qryCamera.m_nResolutionCap);;
            OleDbParameter _ResolutionCap = new OleDbParameter("@ResolutionCap", OleDbType.VarChar, tResolutionCap.Length);
            _ResolutionCap.Value = tResolutionCap;
            oleDbCommand.Parameters.Add(_ResolutionCap);

            // Same string conversion and length-based size as ResolutionCap, applied to the
            // frame-rate capability.
            string tFrameRateCap = System.Convert.ToString(qryCamera.m_nFrameRateCap); ;
            OleDbParameter _FrameRateCap = new OleDbParameter("@FrameRateCap", OleDbType.VarChar, tFrameRateCap.Length);
            _FrameRateCap.Value = tFrameRateCap;
            oleDbCommand.Parameters.Add(_FrameRateCap);

            // Same conversion again for the quality capability, completing the three string-typed
            // capability parameters.
            string tQualityCap = System.Convert.ToString(qryCamera.m_nQualityCap); ;
            OleDbParameter _QualityCap = new OleDbParameter("@QualityCap", OleDbType.VarChar, tQualityCap.Length);
            _QualityCap.Value = tQualityCap;
            oleDbCommand.Parameters.Add(_QualityCap);


            // Recording frame settings come from m_Record in normal/event pairs of FPS and frame
            // type. The current pair is sent first, then the maximum pair.
            OleDbParameter _NormalRecFPS = new OleDbParameter("@NormalRecFPS", OleDbType.Integer);
            _NormalRecFPS.Value = qryCamera.m_Record.m_NormalRecFPS;
            oleDbCommand.Parameters.Add(_NormalRecFPS);

            OleDbParameter _NormalRecFrameType = new OleDbParameter("@NormalRecFrameType", OleDbType.Integer);
            _NormalRecFrameType.Value = qryCamera.m_Record.m_NormalRecFrameType;
            oleDbCommand.Parameters.Add(_NormalRecFrameType);

            OleDbParameter _EventRecFPS = new OleDbParameter("@EventRecFPS", OleDbType.Integer);
            _EventRecFPS.Value = qryCamera.m_Record.m_EventRecFPS;
            oleDbCommand.Parameters.Add(_EventRecFPS);

            OleDbParameter _EventRecFrameType = new OleDbParameter("@EventRecFrameType", OleDbType.Integer);
            _EventRecFrameType.Value = qryCamera.m_Record.m_EventRecFrameType;
            oleDbCommand.Parameters.Add(_EventRecFrameType);

            OleDbParameter _NormalMaxRecFPS = new OleDbParameter("@NormalMaxRecFPS", OleDbType.Integer);
            _NormalMaxRecFPS.Value = qryCamera.m_Record.m_NormalMaxRecFPS;
            oleDbCommand.Parameters.Add(_NormalMaxRecFPS);

            OleDbParameter _NormalMaxRecFrameType = new OleDbParameter("@NormalMaxRecFrameType", OleDbType.Integer);
            _NormalMaxRecFrameType.Value = qryCamera.m_Record.m_NormalMaxRecFrameType;
            oleDbCommand.Parameters.Add(_NormalMaxRecFrameType);

            OleDbParameter _EventMaxRecFPS = new OleDbParameter("@EventMaxRecFPS", OleDbType.Integer);
            _EventMaxRecFPS.Value = qryCamera.m_Record.m_EventMaxRecFPS;
            oleDbCommand.Parameters.Add(_EventMaxRecFPS);

            OleDbParameter _EventMaxRecFrameType = new OleDbParameter("@EventMaxRecFrameType", OleDbType.Integer);
            _EventMaxRecFrameType.Value = qryCamera.m_Record.m_EventMaxRecFrameType;
            oleDbCommand.Parameters.Add(_EventMaxRecFrameType);

            // The command carries the constructor name @Disk, while the value is read from
            // m_Record.m_RecDisk.
            OleDbParameter _nDisk = new OleDbParameter("@Disk", OleDbType.Integer);
            _nDisk.Value = qryCamera.m_Record.m_RecDisk;
            oleDbCommand.Parameters.Add(_nDisk);

            // The activation flag is sent as @IsActivation, followed by @ActivationIndex. The
            // AlarmOut binder adds the same pair.
            OleDbParameter _bActivated = new OleDbParameter("@IsActivation", OleDbType.Integer);
            _bActivated.Value = qryCamera.m_bActivated;
            oleDbCommand.Parameters.Add(_bActivated);

            OleDbParameter _nActivationIndex = new OleDbParameter("@ActivationIndex", OleDbType.Integer);
            _nActivationIndex.Value = qryCamera.m_nActivationIndex;
            oleDbCommand.Parameters.Add(_nActivationIndex);


            // This schedule UID is read from the camera itself, whereas the ScheduleUID above
            // comes from m_Record.
            OleDbParameter _nScheduleRemoteBackupUID = new OleDbParameter("@ScheduleRemoteBackupUID", OleDbType.Integer);
            _nScheduleRemoteBackupUID.Value = qryCamera.m_nScheduleRemoteBackupUID;
            oleDbCommand.Parameters.Add(_nScheduleRemoteBackupUID);

            // The remote OID goes through the same byte-to-string conversion as @OID, into its own
            // ref target strROID.
            OleDbParameter _RemoteOID = new OleDbParameter("@RemoteOID", OleDbType.VarChar, 20);
            string strROID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strROID, qryCamera.m_byteRemoteOID);
            _RemoteOID.Value = strROID;
            oleDbCommand.Parameters.Add(_RemoteOID);

            // RemoteName is capped at 64 characters here, and RemoteModel at 50 by the next
            // parameter's size.
            OleDbParameter _RemoteName = new OleDbParameter("@RemoteName", OleDbType.VarChar, 64);
            _RemoteName.Value = qryCamera.m_strRemoteName;
            oleDbCommand.Parameters.Add(_RemoteName);

            OleDbParameter _RemoteModel = new OleDbParameter("@RemoteModel", OleDbType.VarChar, 50);
            _RemoteModel.Value = qryCamera.m_strRemoteModel;
            oleDbCommand.Parameters.Add(_RemoteModel);

            // A second live source follows the remote fields. Its UID comes immediately after it
            // rather than with the earlier source UIDs.
            OleDbParameter _LiveVideoSource2 = new OleDbParameter("@LiveVideoSource2", OleDbType.Integer);
            _LiveVideoSource2.Value = qryCamera.m_LiveVideoSource2;
            oleDbCommand.Parameters.Add(_LiveVideoSource2);

            OleDbParameter _nLiveVideoSource2UID = new OleDbParameter("@LiveVideoSource2UID", OleDbType.Integer);
            _nLiveVideoSource2UID.Value = qryCamera.m_nLiveVideoSource2UID;
            oleDbCommand.Parameters.Add(_nLiveVideoSource2UID);

            // AutoRemoveDay and the audio pre- and post-record times are read from m_Record, while
            // AudioRecOn is read from the camera.
            OleDbParameter _AutoRemoveDay = new OleDbParameter("@AutoRemoveDay", OleDbType.Integer);
            _AutoRemoveDay.Value = qryCamera.m_Record.m_nAutoRemoveDay;
            oleDbCommand.Parameters.Add(_AutoRemoveDay);

            OleDbParameter _AudioRecOn = new OleDbParameter("@AudioRecOn", OleDbType.Integer);
            _AudioRecOn.Value = qryCamera.m_bAudioRecOn;
            oleDbCommand.Parameters.Add(_AudioRecOn);

            OleDbParameter _AudioPreRecTime = new OleDbParameter("@AudioPreRecTime", OleDbType.Integer);
            _AudioPreRecTime.Value = qryCamera.m_Record.m_nAudioPreRecTime;
            oleDbCommand.Parameters.Add(_AudioPreRecTime);

            OleDbParameter _AudioPostRecTime = new OleDbParameter("@AudioPostRecTime", OleDbType.Integer);
            _AudioPostRecTime.Value = qryCamera.m_Record.m_nAudioPostRecTime;
            oleDbCommand.Parameters.Add(_AudioPostRecTime);

            // The last two parameters carry the removed schedule UID and removed record disk, both
            // from m_Record.
            OleDbParameter _RemovedScheduleUID = new OleDbParameter("@RemovedScheduleUID", OleDbType.Integer);
            _RemovedScheduleUID.Value = qryCamera.m_Record.m_nRemovedScheduleUID;
            oleDbCommand.Parameters.Add(_RemovedScheduleUID);

            OleDbParameter _RemovedRecDisk = new OleDbParameter("@RemovedRecDisk", OleDbType.Integer);
            _RemovedRecDisk.Value = qryCamera.m_Record.m_RemovedRecDisk;
            oleDbCommand.Parameters.Add(_RemovedRecDisk);

        }

        private void GetCameraAlarmInSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            // As in every binder here, an argument of another type makes the cast null, and the
            // very next field read throws.
            AlarmIn qryAlarmIn = qryObj as AlarmIn;

            OleDbParameter _UID = new OleDbParameter("@CameraUID", OleDbType.Integer);
            _UID.Value = (int)qryAlarmIn.m_nParentLID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _OID = new OleDbParameter("@AlarmInUID", OleDbType.Integer);
            _OID.Value = (int)qryAlarmIn.m_nUID;
            oleDbCommand.Parameters.Add(_OID);
        }
        /// <summary>
        /// Binds an alarm input's own record: its id, its text OID, its unit capability and a
        /// preset value, four parameters in all.
        /// </summary>
        private void GetAlarmInSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            AlarmIn qryAlarmIn = qryObj as AlarmIn;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryAlarmIn.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            // Same byte-to-string OID conversion and 20-character size as in the camera binder.
            OleDbParameter _OID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            string strOID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, qryAlarmIn.m_byteOID);
            _OID.Value = strOID;
            oleDbCommand.Parameters.Add(_OID);

            OleDbParameter _UnitCap = new OleDbParameter("@UnitCap", OleDbType.Integer);
            _UnitCap.Value = qryAlarmIn.m_nUnitCap;
            oleDbCommand.Parameters.Add(_UnitCap);

            OleDbParameter _Preset = new OleDbParameter("@Preset", OleDbType.Integer);
            _Preset.Value = qryAlarmIn.m_nPreset;
            oleDbCommand.Parameters.Add(_Preset);
        }
        /// <summary>
        /// Shares the id, OID and unit-capability prefix with the alarm-input binder. It then adds
        /// an event status and the activation pair the camera binder also sends, six parameters in
        /// all.
        /// </summary>
        private void GetAlarmOutSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            AlarmOut qryAlarmOut = qryObj as AlarmOut;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryAlarmOut.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _OID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            string strOID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, qryAlarmOut.m_byteOID);
            _OID.Value = strOID;
            oleDbCommand.Parameters.Add(_OID);

            OleDbParameter _UnitCap = new OleDbParameter("@UnitCap", OleDbType.Integer);
            _UnitCap.Value = qryAlarmOut.m_nUnitCap;
            oleDbCommand.Parameters.Add(_UnitCap);

            OleDbParameter _EventStatus = new OleDbParameter("@EventStatus", OleDbType.Integer);
            _EventStatus.Value = qryAlarmOut.m_nEventStatus;
            oleDbCommand.Parameters.Add(_EventStatus);

            OleDbParameter _bActivated = new OleDbParameter("@IsActivation", OleDbType.Integer);
            _bActivated.Value = qryAlarmOut.m_bActivated;
            oleDbCommand.Parameters.Add(_bActivated);

            OleDbParameter _nActivationIndex = new OleDbParameter("@ActivationIndex", OleDbType.Integer);
            _nActivationIndex.Value = qryAlarmOut.m_nActivationIndex;
            oleDbCommand.Parameters.Add(_nActivationIndex);
        }

        /// <summary>
        /// Binds a video source. Here the three capability values go out as Integer, not as
        /// strings, and the profile token comes from the nested m_VideoGetInfo object.
        /// </summary>
        private void GetVideoSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            Video qryVideo = qryObj as Video;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryVideo.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _OID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            string strOID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, qryVideo.m_byteOID);
            _OID.Value = strOID;
            oleDbCommand.Parameters.Add(_OID);

            OleDbParameter _UnitCap = new OleDbParameter("@UnitCap", OleDbType.Integer);
            _UnitCap.Value = qryVideo.m_nUnitCap;
            oleDbCommand.Parameters.Add(_UnitCap);

            OleDbParameter _ResolutionCap = new OleDbParameter("@ResolutionCap", OleDbType.Integer);
            _ResolutionCap.Value = qryVideo.m_nResolutionCap;
            oleDbCommand.Parameters.Add(_ResolutionCap);

            OleDbParameter _FrameRateCap = new OleDbParameter("@FrameRateCap", OleDbType.Integer);
            _FrameRateCap.Value = qryVideo.m_nFrameRateCap;
            oleDbCommand.Parameters.Add(_FrameRateCap);

            OleDbParameter _QualityCap = new OleDbParameter("@QualityCap", OleDbType.Integer);
            _QualityCap.Value = qryVideo.m_nQualityCap;
            oleDbCommand.Parameters.Add(_QualityCap);

            //m_VideoGetInfo
            OleDbParameter _nProfileToken = new OleDbParameter("@ProfileToken", OleDbType.VarChar, 64);
            // If m_VideoGetInfo is null this read throws, and the six parameters already added
            // remain in the collection.
            _nProfileToken.Value = qryVideo.m_VideoGetInfo.m_strProfileToken;
            oleDbCommand.Parameters.Add(_nProfileToken);
        }

        /// <summary>
        /// Builds the insert-user list of six parameters: id, type, password, phone, e-mail and
        /// function permissions.
        /// </summary>
        private void GetInsertUserSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            User qryUser = qryObj as User;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryUser.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _type = new OleDbParameter("@Type", OleDbType.Integer);
            _type.Value = qryUser.m_nType;
            oleDbCommand.Parameters.Add(_type);

            // Password and phone are declared with size 32 and e-mail with 64, capping how much of
            // each string is transmitted.
            OleDbParameter _password = new OleDbParameter("@Password", OleDbType.VarChar, 32);
            _password.Value = qryUser.m_strPassword;
            oleDbCommand.Parameters.Add(_password);

            OleDbParameter _phone = new OleDbParameter("@Phone", OleDbType.VarChar, 32);
            _phone.Value = qryUser.m_strPhone;
            oleDbCommand.Parameters.Add(_phone);

            OleDbParameter _email = new OleDbParameter("@Email", OleDbType.VarChar, 64);
            _email.Value = qryUser.m_strEmail;
            oleDbCommand.Parameters.Add(_email);

            // FuncPermission is declared Integer here, while the update binder declares the same
            // field as BigInt.
            OleDbParameter _funcper = new OleDbParameter("@FuncPermission", OleDbType.Integer);
            _funcper.Value = qryUser.m_nFuncPermission;
            oleDbCommand.Parameters.Add(_funcper);
        }

        private void GetUpdateUserSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            User qryUser = qryObj as User;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryUser.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _password = new OleDbParameter("@Password", OleDbType.VarChar, 32);
            _password.Value = qryUser.m_strPassword;
            oleDbCommand.Parameters.Add(_password);

            OleDbParameter _phone = new OleDbParameter("@Phone", OleDbType.VarChar, 32);
            _phone.Value = qryUser.m_strPhone;
            oleDbCommand.Parameters.Add(_phone);

            OleDbParameter _email = new OleDbParameter("@Email", OleDbType.VarChar, 64);
            _email.Value = qryUser.m_strEmail;
            oleDbCommand.Parameters.Add(_email);

            // BigInt declares a 64-bit parameter for the permission value on this update path.
            OleDbParameter _funcper = new OleDbParameter("@FuncPermission", OleDbType.BigInt);
            _funcper.Value = qryUser.m_nFuncPermission;
            oleDbCommand.Parameters.Add(_funcper);
        }


        /// <summary>
        /// Links a camera to a user group: the group id comes from m_nParentLID and the camera id
        /// from m_nUID. Reading the argument as Unit means an object of any type deriving from Unit
        /// passes the cast.
        /// </summary>
        private void GetInsertUserGroupCameraSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            Unit qrySubUnit = qryObj as Unit;

            OleDbParameter _UID = new OleDbParameter("@UserGroupUID", OleDbType.Integer);
            _UID.Value = (int)qrySubUnit.m_nParentLID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _OID = new OleDbParameter("@CameraUID", OleDbType.Integer);
            _OID.Value = (int)qrySubUnit.m_nUID;
            oleDbCommand.Parameters.Add(_OID);
        }

        /// <summary>
        /// Sends only the schedule id. Schedule lines are bound separately, one ScheduleLine per
        /// call, by GetInsertScheduleLineSPParamters.
        /// </summary>
        private void GetScheduleSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            ScheduleRecord qrySchedule = qryObj as ScheduleRecord;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qrySchedule.m_nUID;
            oleDbCommand.Parameters.Add(_UID);
        }

        /// <summary>
        /// Binds one schedule line: the owning schedule id from m_nParentLID, the day of week, the
        /// start and end times as separate hour and minute values, and the type. A line from 08:30
        /// to 17:00 goes out as StartHour 8, StartMin 30, EndHour 17, EndMin 0. No range or
        /// ordering check is made here.
        /// </summary>
        private void GetInsertScheduleLineSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            ScheduleLine qryScheduleLine = qryObj as ScheduleLine;

            OleDbParameter _UID = new OleDbParameter("@ScheduleUID", OleDbType.Integer);
            _UID.Value = (int)qryScheduleLine.m_nParentLID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _DayOfWeek = new OleDbParameter("@DayOfWeek", OleDbType.Integer);
            _DayOfWeek.Value = qryScheduleLine.m_nDayOfWeek;
            oleDbCommand.Parameters.Add(_DayOfWeek);

            OleDbParameter _StartHour = new OleDbParameter("@StartHour", OleDbType.Integer);
            _StartHour.Value = qryScheduleLine.m_nStartHour;
            oleDbCommand.Parameters.Add(_StartHour);

            OleDbParameter _StartMin = new OleDbParameter("@StartMin", OleDbType.Integer);
            _StartMin.Value = qryScheduleLine.m_nStartMin;
            oleDbCommand.Parameters.Add(_StartMin);

            OleDbParameter _EndHour = new OleDbParameter("@EndHour", OleDbType.Integer);
            _EndHour.Value = qryScheduleLine.m_nEndHour;
            oleDbCommand.Parameters.Add(_EndHour);

            OleDbParameter _EndMin = new OleDbParameter("@EndMin", OleDbType.Integer);
            _EndMin.Value = qryScheduleLine.m_nEndMin;
            oleDbCommand.Parameters.Add(_EndMin);

            OleDbParameter _ScheduleType = new OleDbParameter("@ScheduleType", OleDbType.Integer);
            // The schedule type is cast to int so it is sent as its numeric value under the
            // Integer declaration.
            _ScheduleType.Value = (int)qryScheduleLine.m_ScheduleType;
            oleDbCommand.Parameters.Add(_ScheduleType);
        }

        /// <summary>
        /// Binds a holiday: its date, a cycle type and count, and a range given by start date,
        /// range type, range count and end date. The three date fields are declared OleDbType.Date
        /// and the rest Integer. Nothing here checks that the range start, count and end agree with
        /// one another.
        /// </summary>
        private void GetHolidaySPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            Holiday qryHoliday = qryObj as Holiday;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryHoliday.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _Date = new OleDbParameter("@Date", OleDbType.Date);
            _Date.Value = qryHoliday.m_tDate;
            oleDbCommand.Parameters.Add(_Date);

            OleDbParameter _CycleType = new OleDbParameter("@CycleType", OleDbType.Integer);
            _CycleType.Value = qryHoliday.m_nCycleType;
            oleDbCommand.Parameters.Add(_CycleType);

            OleDbParameter _CycleCount = new OleDbParameter("@CycleCount", OleDbType.Integer);
            _CycleCount.Value = qryHoliday.m_nCycleCount;
            oleDbCommand.Parameters.Add(_CycleCount);

            OleDbParameter _RangeStart = new OleDbParameter("@RangeStart", OleDbType.Date);
            _RangeStart.Value = qryHoliday.m_tRangeStart;
            oleDbCommand.Parameters.Add(_RangeStart);

            OleDbParameter _RangeType = new OleDbParameter("@RangeType", OleDbType.Integer);
            _RangeType.Value = qryHoliday.m_nRangeType;
            oleDbCommand.Parameters.Add(_RangeType);

            OleDbParameter _RangeCount = new OleDbParameter("@RangeCount", OleDbType.Integer);
            _RangeCount.Value = qryHoliday.m_nRangeCount;
            oleDbCommand.Parameters.Add(_RangeCount);

            OleDbParameter _RangeEnd = new OleDbParameter("@RangeEnd", OleDbType.Date);
            _RangeEnd.Value = qryHoliday.m_tRangeEnd;
            oleDbCommand.Parameters.Add(_RangeEnd);
        }

        /// <summary>
        /// Binds outgoing mail settings, ten parameters in all. These are the id, subject, sender
        /// name, address and server, authentication switch, login id and password, SMTP port and
        /// SSL flag.
        /// </summary>
        private void GetEmailSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            Email qryEmail = qryObj as Email;

            OleDbParameter _UID = new OleDbParameter("@UID", OleDbType.Integer);
            _UID.Value = (int)qryEmail.m_nUID;
            oleDbCommand.Parameters.Add(_UID);

            OleDbParameter _Subject = new OleDbParameter("@Subject", OleDbType.VarChar, 128);
            _Subject.Value = qryEmail.m_strSubject;
            oleDbCommand.Parameters.Add(_Subject);

            OleDbParameter _SenderName = new OleDbParameter("@SenderName", OleDbType.VarChar, 64);
            _SenderName.Value = qryEmail.m_strSenderName;
            oleDbCommand.Parameters.Add(_SenderName);

            OleDbParameter _SenderAddr = new OleDbParameter("@SenderAddr", OleDbType.VarChar, 64);
            _SenderAddr.Value = qryEmail.m_strSenderAddr;
            oleDbCommand.Parameters.Add(_SenderAddr);

            OleDbParameter _SenderServer = new OleDbParameter("@SenderServer", OleDbType.VarChar, 128);
            _SenderServer.Value = qryEmail.m_strSenderServer;
            oleDbCommand.Parameters.Add(_SenderServer);

            // The command carries the name exactly as written, @UserAthentication, while the value
            // comes from m_nUseAuthentication.
            OleDbParameter _UserAthentication = new OleDbParameter("@UserAthentication", OleDbType.Integer);
            _UserAthentication.Value = qryEmail.m_nUseAuthentication;
            oleDbCommand.Parameters.Add(_UserAthentication);

            OleDbParameter _SenderID = new OleDbParameter("@SenderID", OleDbType.VarChar, 32);
            _SenderID.Value = qryEmail.m_strSenderID;
            oleDbCommand.Parameters.Add(_SenderID);

            // The sender password is passed as the stored string, capped at 32 characters by the
            // declared size.
            OleDbParameter _SenderPwd = new OleDbParameter("@SenderPwd", OleDbType.VarChar, 32);
            _SenderPwd.Value = qryEmail.m_strSenderPwd;
            oleDbCommand.Parameters.Add(_SenderPwd);

            OleDbParameter _SMTPPort = new OleDbParameter("@SMTPPort", OleDbType.Integer);
            _SMTPPort.Value = qryEmail.m_nSMTPPort;
            oleDbCommand.Parameters.Add(_SMTPPort);

            // The SSL flag is assigned as it is and converted to the declared Integer type when
            // the command runs.
            OleDbParameter _UseSSL = new OleDbParameter("@UseSSL", OleDbType.Integer);
            _UseSSL.Value = qryEmail.m_bUseSSL;
            oleDbCommand.Parameters.Add(_UseSSL);
        }

        /// <summary>
        /// Binds one receiver of an e-mail setting. The e-mail id comes from m_nParentLID, the user
        /// id from m_nUID, and the address is capped at 64 characters.
        /// </summary>
        private void GetInsertEmailReceiverSPParamters(ref NIWOLEDBCommand oleDbCommand, CommonLib.BaseObj qryObj)
        {
            EmailReceiver qryEmailReceiver = qryObj as EmailReceiver;

            OleDbParameter _EmailUID = new OleDbParameter("@EmailUID", OleDbType.Integer);
            _EmailUID.Value = (int)qryEmailReceiver.m_nParentLID;
            oleDbCommand.Parameters.Add(_EmailUID);

            OleDbParameter _UserUID = new OleDbParameter("@UserUID", OleDbType.Integer);
            _UserUID.Value = (int) qryEmailReceiver.m_nUID;
            oleDbCommand.Parameters.Add(_UserUID);

            OleDbParameter _Address = new OleDbParameter("@Address", OleDbType.VarChar, 64);
            _Address.Value = qryEmailReceiver.m_strAddress;
            oleDbCommand.Parameters.Add(_Address);
        }
        #endregion

    }
}
