/*
 * Builds the OLE DB stored-procedure parameter lists for two kinds of server record, one from a
 * MasterServer and one from a StorageServer. Each method casts the shared BaseObj argument to its
 * concrete type and appends one typed parameter per value to the caller's command. The storage
 * method also reads nested record, DDNS, system, backup, NTP and event-sound settings. It flattens
 * its two variable-length lists into fixed blocks of numbered parameters, padded with empty
 * strings, so the procedure receives the same parameter set every time. Neither method executes
 * anything, and the caller owns the command and runs it afterwards.
 */
using System.Data.OleDb;
using System.Net;
using System.Net.Sockets;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;

namespace DllDBMan
{
    internal partial class OLEDBAdapter : ADOManager
    {
        /// <summary>
        /// qryObj must be a MasterServer, or the as cast gives null and the first field read
        /// throws. Only the first NIC entry and the first peer address are read, so both
        /// collections need at least one element or the indexer throws.
        /// </summary>
        private void GetMasterServerSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            var mserver = qryObj as MasterServer;

            // UID
            var param0 = new OleDbParameter("@UID", OleDbType.Integer);
            // Cast so that the boxed value is an int matching OleDbType.Integer.
            param0.Value = (int) mserver.m_nUID;
            oleDbCommand.Parameters.Add(param0);

            // OID
            var paramOID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            var strOID = "";
            // The byte-form OID is converted into strOID through the ref argument before it is
            // bound as VarChar(20).
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, mserver.m_byteOID);
            paramOID.Value = strOID;
            oleDbCommand.Parameters.Add(paramOID);

            // MAC Address
            var paramMACAddress = new OleDbParameter("@MacAddress", OleDbType.VarChar, 17);
            // VarChar(17) holds a MAC written with separators; for example, 00-1A-2B-3C-4D-5E is
            // 17 characters.
            paramMACAddress.Value = mserver.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress;
            oleDbCommand.Parameters.Add(paramMACAddress);

            // NIC Name
            var paramNICName = new OleDbParameter("@NICName", OleDbType.VarChar, 255);
            paramNICName.Value = mserver.m_NetworkInfo.m_lstNicInfo[0].m_strNIC;
            oleDbCommand.Parameters.Add(paramNICName);

            // Remote Port
            var paramRemotePort = new OleDbParameter("@RemotePort", OleDbType.Integer);
            // The procedure's @RemotePort receives m_nReservedPort, so the parameter name and the
            // field name differ here.
            paramRemotePort.Value = mserver.m_NetworkInfo.m_nReservedPort;
            oleDbCommand.Parameters.Add(paramRemotePort);

            // Peer Address
            var paramPeerAddress = new OleDbParameter("@PeerAddress", OleDbType.VarChar, 128);
            // Only the first peer address is sent, unlike the storage method, which always sends a
            // fixed block of numbered peer addresses.
            paramPeerAddress.Value = mserver.m_lstPeerAddress[0];
            oleDbCommand.Parameters.Add(paramPeerAddress);

            // ControlPort
            var paramControlPort = new OleDbParameter("@ControlPort", OleDbType.Integer);
            paramControlPort.Value = mserver.m_NetworkInfo.m_nMasterControlPort;
            oleDbCommand.Parameters.Add(paramControlPort);

            // IPAddress
            var paramIPAddress = new OleDbParameter("@IPAddress1", OleDbType.VarChar, 15);
            // Named @IPAddress1 although it is filled from NIC entry 0. VarChar(15) fits the
            // longest dotted IPv4 text, 255.255.255.255.
            paramIPAddress.Value = mserver.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress;
            oleDbCommand.Parameters.Add(paramIPAddress);
        }

        /// <summary>
        /// qryObj must be a StorageServer. NIC entries 0 and 1 are read unconditionally, whatever
        /// m_nNicUseCount holds, so m_lstNicInfo needs at least two elements. The peer-address and
        /// allowed-IP lists may have any length, including zero. Because positions, not names,
        /// decide the binding, a new parameter has to be inserted at the same position it takes in
        /// the procedure.
        /// </summary>
        private void GetStorageServerSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            var sserver = qryObj as StorageServer;

            // UID
            var param0 = new OleDbParameter("@UID", OleDbType.Integer);
            param0.Value = (int) sserver.m_nUID;
            oleDbCommand.Parameters.Add(param0);

            // OID
            var paramOID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            var strOID = "";
            // strOID is filled through the ref argument from the byte-form OID, as in the master
            // method.
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, sserver.m_byteOID);
            paramOID.Value = strOID;
            oleDbCommand.Parameters.Add(paramOID);
            
            // MAC Address 1
            var paramMACAddress1 = new OleDbParameter("@MacAddress1", OleDbType.VarChar, 17);
            // NIC entry 0 always feeds the parameters with suffix 1 and entry 1 those with suffix
            // 2. This pairing also holds for @Bandwidth1/2, @NIC1/2 and @NetCfgIPAddress1/2
            // further down.
            paramMACAddress1.Value = sserver.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress;
            oleDbCommand.Parameters.Add(paramMACAddress1);

             // MAC Address 2
            var paramMACAddress2 = new OleDbParameter("@MacAddress2", OleDbType.VarChar, 17);
            paramMACAddress2.Value = sserver.m_NetworkInfo.m_lstNicInfo[1].m_strMACAddress;
            oleDbCommand.Parameters.Add(paramMACAddress2);

            // Remote Port
            var paramRemotePort = new OleDbParameter("@RemotePort", OleDbType.Integer);
            // Unlike the master method, the remote port here comes from the storage-specific
            // m_nStorageRemotePort.
            paramRemotePort.Value = sserver.m_NetworkInfo.m_nStorageRemotePort;
            oleDbCommand.Parameters.Add(paramRemotePort);

            // Bandwidth 1
            var paramBandwidth1 = new OleDbParameter("@Bandwidth1", OleDbType.Integer);
            paramBandwidth1.Value = sserver.m_NetworkInfo.m_lstNicInfo[0].m_nBandwidth;
            oleDbCommand.Parameters.Add(paramBandwidth1);

            // Bandwidth 2
            var paramBandwidth2 = new OleDbParameter("@Bandwidth2", OleDbType.Integer);
            paramBandwidth2.Value = sserver.m_NetworkInfo.m_lstNicInfo[1].m_nBandwidth;
            oleDbCommand.Parameters.Add(paramBandwidth2);

            // Protocol Type
            var paramProtocolType = new OleDbParameter("@ProtocolType", OleDbType.Integer);
            paramProtocolType.Value = sserver.m_NetworkInfo.m_nProtocolType;
            oleDbCommand.Parameters.Add(paramProtocolType);

            // Peer Address
            var nIndex = 0;
            // nIndex counts the parameters added so far and also gives the next slot number. Its
            // final value carries over into the padding loop below.
            foreach(var strPeerAddress in sserver.m_lstPeerAddress)
            {
                // {0:d2} pads the number to two digits, so index 0 becomes @PeerAddress01 and
                // index 9 becomes @PeerAddress10.
                var paramPeerAddress = new OleDbParameter(string.Format("@PeerAddress{0:d2}", nIndex + 1), OleDbType.VarChar, 128);
                paramPeerAddress.Value = strPeerAddress;
                oleDbCommand.Parameters.Add(paramPeerAddress);

                nIndex += 1;

                // Stops once DEF_NETWORK.PEER_ADDRESS_COUNT slots are filled, so any further
                // addresses in the list are not sent.
                if(nIndex == DEF_NETWORK.PEER_ADDRESS_COUNT)
                    break;
            }

            // Fills the remaining slots with empty strings, so a positive count always yields
            // exactly that many peer parameters. For example, with two addresses, slots 01 and 02
            // carry them and slots 03 onward get "". If the list already filled every slot, nIndex
            // equals the count and this loop adds nothing.
            for(int i = nIndex; i < DEF_NETWORK.PEER_ADDRESS_COUNT; i++)
            {
                var paramPeerAddress = new OleDbParameter(string.Format("@PeerAddress{0:d2}", i + 1), OleDbType.VarChar, 128);
                paramPeerAddress.Value = "";
                oleDbCommand.Parameters.Add(paramPeerAddress);
            }

            // ControlPort
            var paramControlPort = new OleDbParameter("@ControlPort", OleDbType.Integer);
            // The control and media ports come from storage-specific fields, separate from the
            // m_nMasterControlPort the master method sends.
            paramControlPort.Value = sserver.m_NetworkInfo.m_nStorageControlPort;
            oleDbCommand.Parameters.Add(paramControlPort);

            // MediaPort
            var paramMediaPort = new OleDbParameter("@MediaPort", OleDbType.Integer);
            paramMediaPort.Value = sserver.m_NetworkInfo.m_nStorageMediaPort;
            oleDbCommand.Parameters.Add(paramMediaPort);

            // UserID
            var paramUserID = new OleDbParameter("@UserID", OleDbType.VarChar, 64);
            // @UserID is VarChar(64) and @Password is VarChar(32) here, sizes that differ from the
            // 50 used by the Device procedure.
            paramUserID.Value = sserver.m_strUserID;
            oleDbCommand.Parameters.Add(paramUserID);

            // Password
            var paramPassword = new OleDbParameter("@Password", OleDbType.VarChar, 32);
            paramPassword.Value = sserver.m_strPassword;
            oleDbCommand.Parameters.Add(paramPassword);

            // Master MAC
            var paramMasterMAC = new OleDbParameter("@MasterMAC", OleDbType.VarChar, 17);
            // Bound as VarChar(17), the same size as the NIC MAC parameters.
            paramMasterMAC.Value = sserver.m_strMasterMAC;
            oleDbCommand.Parameters.Add(paramMasterMAC);

            // ServerMode
            var paramServerMode = new OleDbParameter("@ServerMode", OleDbType.Integer);
            paramServerMode.Value = sserver.m_nServerMode;
            oleDbCommand.Parameters.Add(paramServerMode);

            // Version
            var paramVersion = new OleDbParameter("@Version", OleDbType.VarChar, 32);
            paramVersion.Value = sserver.m_strVersion;
            oleDbCommand.Parameters.Add(paramVersion);

            // RecFileSize
            var paramRecFileSize = new OleDbParameter("@RecFileSize", OleDbType.Integer);
            // These recording settings come from m_RecordInfo. Its m_nUseRecoverRec is sent
            // separately as the very last parameter, so it is not grouped with them.
            paramRecFileSize.Value = sserver.m_RecordInfo.m_nFileSize;
            oleDbCommand.Parameters.Add(paramRecFileSize);

            // UseAutoRemoveFile
            var paramUseAutoRemoveFile = new OleDbParameter("@UseAutoRemoveFile", OleDbType.Integer);
            paramUseAutoRemoveFile.Value = sserver.m_RecordInfo.m_nUseAutoRemoveFile;
            oleDbCommand.Parameters.Add(paramUseAutoRemoveFile);

            // AutoRemoveDay
            var paramAutoRemoveDay = new OleDbParameter("@AutoRemoveDay", OleDbType.Integer);
            paramAutoRemoveDay.Value = sserver.m_RecordInfo.m_nAutoRemoveDay;
            oleDbCommand.Parameters.Add(paramAutoRemoveDay);

            // UseOverwrite
            var paramUseOverwrite = new OleDbParameter("@UseOverwrite", OleDbType.Integer);
            paramUseOverwrite.Value = sserver.m_RecordInfo.m_nUseOverwrite;
            oleDbCommand.Parameters.Add(paramUseOverwrite);

            // Min Free Space
            var paramMinFreeSpace = new OleDbParameter("@MinFreeSpace", OleDbType.Integer);
            paramMinFreeSpace.Value = sserver.m_RecordInfo.m_nMinFreeSpace;
            oleDbCommand.Parameters.Add(paramMinFreeSpace);

            // NicUseCount
            var paramNicUseCount = new OleDbParameter("@NicUseCount", OleDbType.Integer);
            // m_nNicUseCount is only passed on as a number; nothing here uses it to decide whether
            // NIC entry 1 is read.
            paramNicUseCount.Value = sserver.m_NetworkInfo.m_nNicUseCount;
            oleDbCommand.Parameters.Add(paramNicUseCount);

            // NIC1
            var paramNIC1 = new OleDbParameter("@NIC1", OleDbType.VarChar, 255);
            paramNIC1.Value = sserver.m_NetworkInfo.m_lstNicInfo[0].m_strNIC;
            oleDbCommand.Parameters.Add(paramNIC1);

            // IPAddress1
            var paramIPAddress1 = new OleDbParameter("@NetCfgIPAddress1", OleDbType.VarChar, 15);
            paramIPAddress1.Value = sserver.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress;
            oleDbCommand.Parameters.Add(paramIPAddress1);

            // NIC2
            var paramNIC2 = new OleDbParameter("@NIC2", OleDbType.VarChar, 255);
            paramNIC2.Value = sserver.m_NetworkInfo.m_lstNicInfo[1].m_strNIC;
            oleDbCommand.Parameters.Add(paramNIC2);

            // IPAddress2
            var paramIPAddress2 = new OleDbParameter("@NetCfgIPAddress2", OleDbType.VarChar, 15);
            paramIPAddress2.Value = sserver.m_NetworkInfo.m_lstNicInfo[1].m_strIPAddress;
            oleDbCommand.Parameters.Add(paramIPAddress2);

            // Max User Count
            var paramMaxUserCount = new OleDbParameter("@MaxUserCount", OleDbType.Integer);
            paramMaxUserCount.Value = sserver.m_NetworkInfo.m_nMaxUserCount;
            oleDbCommand.Parameters.Add(paramMaxUserCount);

            // Multicast Address
            var paramMulticastAddr = new OleDbParameter("@MulticastAddr", OleDbType.VarChar, 15);
            // VarChar(15) is enough only for a dotted IPv4 multicast address.
            paramMulticastAddr.Value = sserver.m_NetworkInfo.m_strMulticastAddress;
            oleDbCommand.Parameters.Add(paramMulticastAddr);

            // Multicast Port
            var paramMulticastPort = new OleDbParameter("@MulticastPort", OleDbType.Integer);
            paramMulticastPort.Value = sserver.m_NetworkInfo.m_nMulticastPort;
            oleDbCommand.Parameters.Add(paramMulticastPort);

            // Multicast TTL
            var paramMulticastTTL = new OleDbParameter("@MulticastTTL", OleDbType.Integer);
            paramMulticastTTL.Value = sserver.m_NetworkInfo.m_nMulticastTTL;
            oleDbCommand.Parameters.Add(paramMulticastTTL);

            // Use DDNS
            var paramUseDDNS = new OleDbParameter("@UseDDNS", OleDbType.Integer);
            // The DDNS values come from m_DDNSInfo. The parameter names add a DDNS prefix
            // (@DDNSHostName, @DDNSID, @DDNSPwd) that the field names lack.
            paramUseDDNS.Value = sserver.m_DDNSInfo.m_nUseDDNS;
            oleDbCommand.Parameters.Add(paramUseDDNS);

            // DDNS Type
            var paramDDNSType = new OleDbParameter("@DDNSType", OleDbType.Integer);
            paramDDNSType.Value = sserver.m_DDNSInfo.m_nDDNSType;
            oleDbCommand.Parameters.Add(paramDDNSType);

            // HostName
            var paramHostName = new OleDbParameter("@DDNSHostName", OleDbType.VarChar, 64);
            paramHostName.Value = sserver.m_DDNSInfo.m_strHostName;
            oleDbCommand.Parameters.Add(paramHostName);

            // ID
            var paramID = new OleDbParameter("@DDNSID", OleDbType.VarChar, 64);
            paramID.Value = sserver.m_DDNSInfo.m_strID;
            oleDbCommand.Parameters.Add(paramID);

            // Password
            var paramPWD = new OleDbParameter("@DDNSPwd", OleDbType.VarChar, 32);
            paramPWD.Value = sserver.m_DDNSInfo.m_strPassword;
            oleDbCommand.Parameters.Add(paramPWD);

            // UpdateDuration
            var paramUpdateDuration = new OleDbParameter("@DDNSUpdateDuration", OleDbType.Integer);
            paramUpdateDuration.Value = sserver.m_DDNSInfo.m_nUpdateDuration;
            oleDbCommand.Parameters.Add(paramUpdateDuration);

            // Language
            var paramLanguage = new OleDbParameter("@Language", OleDbType.Integer);
            // Language, date format, delimiter and the time-change overwrite option are system
            // settings bound as integers. m_nDelimeter and m_nOverwriteOption reach parameters
            // named @DateDelimeter and @TimeChangeOverwriteOption.
            paramLanguage.Value = sserver.m_SystemCfg.m_nLanguage;
            oleDbCommand.Parameters.Add(paramLanguage);

            // DateFormat
            var paramDateFormat = new OleDbParameter("@DateFormat", OleDbType.Integer);
            paramDateFormat.Value = sserver.m_SystemCfg.m_nDateFormat;
            oleDbCommand.Parameters.Add(paramDateFormat);

            // DateDelimeter
            var paramDateDelimeter = new OleDbParameter("@DateDelimeter", OleDbType.Integer);
            paramDateDelimeter.Value = sserver.m_SystemCfg.m_nDelimeter;
            oleDbCommand.Parameters.Add(paramDateDelimeter);

            // OverwriteOption
            var paramOverwriteOption = new OleDbParameter("@TimeChangeOverwriteOption", OleDbType.Integer);
            paramOverwriteOption.Value = sserver.m_SystemCfg.m_nOverwriteOption;
            oleDbCommand.Parameters.Add(paramOverwriteOption);

            // Duration
            var paramDuration = new OleDbParameter("@LogDuration", OleDbType.Integer);
            paramDuration.Value = sserver.m_SystemCfg.m_nLogDuration;
            oleDbCommand.Parameters.Add(paramDuration);

            // SaveLogType
            var paramSaveLogType = new OleDbParameter("@SaveLogType", OleDbType.Integer);
            paramSaveLogType.Value = sserver.m_SystemCfg.m_nSaveLogType;
            oleDbCommand.Parameters.Add(paramSaveLogType);

            // m_strDeviceEventSound
            var paramDeviceEventSound = new OleDbParameter("@DeviceEventSound", OleDbType.VarChar, 64);
            // The event-sound names are VarChar(64). The third event-sound value comes from
            // m_UseEventSoundType.
            paramDeviceEventSound.Value = sserver.m_EventSound.m_strDeviceEventSound;
            oleDbCommand.Parameters.Add(paramDeviceEventSound);

            // m_strRecordEventSound
            var paramRecordEventSound = new OleDbParameter("@RecordEventSound", OleDbType.VarChar, 64);
            paramRecordEventSound.Value = sserver.m_EventSound.m_strRecordEventSound;
            oleDbCommand.Parameters.Add(paramRecordEventSound);

            // UseEventSoundType
            var paramUseEventSoundType = new OleDbParameter("@UseEventSoundType", OleDbType.Integer);
            paramUseEventSoundType.Value = sserver.m_EventSound.m_UseEventSoundType;
            oleDbCommand.Parameters.Add(paramUseEventSoundType);

            // UseIPFilter
            var paramUseIPFilter = new OleDbParameter("@UseIPFilter", OleDbType.Integer);
            // The IP-filter flag is sent just before its list of allowed addresses, which follows
            // as ten fixed slots.
            paramUseIPFilter.Value = sserver.m_SystemCfg.m_nUseIPFilter;
            oleDbCommand.Parameters.Add(paramUseIPFilter);

            // Allowed IP
            nIndex = 0;
            // Uses the same slot scheme as the peer addresses, but with a literal limit of 10
            // instead of a named constant.
            foreach (var strIP in sserver.m_SystemCfg.m_lstAllowedIP)
            {
                // This format has no padding, so the names run from @AllowedIP1 to @AllowedIP10,
                // whereas the peer block produces @PeerAddress01.
                var paramIP = new OleDbParameter(string.Format("@AllowedIP{0}", (nIndex + 1)), OleDbType.VarChar, 128);
                paramIP.Value = strIP;
                oleDbCommand.Parameters.Add(paramIP);

                nIndex += 1;

                if (nIndex == 10)
                    break;
            }

            // With three allowed IPs, slots 1 to 3 carry them and slots 4 to 10 get "". Together
            // with the break at 10 above, this means exactly ten AllowedIP parameters are always
            // added.
            for (int i = nIndex; i < 10; i++)
            {
                var paramIP = new OleDbParameter(string.Format("@AllowedIP{0}", (i + 1)), OleDbType.VarChar, 128);
                paramIP.Value = "";
                oleDbCommand.Parameters.Add(paramIP);
            }

            // Windows ID
            var paramWindowsID = new OleDbParameter("@WindowsID", OleDbType.VarChar, 32);
            // The Windows account values are read from m_SystemCfg and bound as VarChar(32).
            paramWindowsID.Value = sserver.m_SystemCfg.m_strWindowsID;
            oleDbCommand.Parameters.Add(paramWindowsID);

            // Windows Password
            var paramWindowsPassword = new OleDbParameter("@WindowsPwd", OleDbType.VarChar, 32);
            paramWindowsPassword.Value = sserver.m_SystemCfg.m_strWindowsPassword;
            oleDbCommand.Parameters.Add(paramWindowsPassword);

            // SBRetryCycle
            var paramSBRetryCycle = new OleDbParameter("@SBRetryCycle", OleDbType.Integer);
            // Parameters prefixed SB take m_BackupInfo, and those prefixed SRB take
            // m_SRBackupInfo. Both objects carry auto-remove fields with the same names, so only
            // the prefix tells them apart in the procedure.
            paramSBRetryCycle.Value = sserver.m_BackupInfo.m_nRetryCycle;
            oleDbCommand.Parameters.Add(paramSBRetryCycle);

            // SBRetryCount
            var paramSBRetryCount = new OleDbParameter("@SBRetryCount", OleDbType.Integer);
            paramSBRetryCount.Value = sserver.m_BackupInfo.m_nRetryCount;
            oleDbCommand.Parameters.Add(paramSBRetryCount);

            // SBUseAutoRemoveFile
            var paramSBUseAutoRemoveFile = new OleDbParameter("@SBUseAutoRemoveFile", OleDbType.Integer);
            paramSBUseAutoRemoveFile.Value = sserver.m_BackupInfo.m_nUseAutoRemoveFile;
            oleDbCommand.Parameters.Add(paramSBUseAutoRemoveFile);

            // SBAutoRemoveDay
            var paramSBAutoRemoveDay = new OleDbParameter("@SBAutoRemoveDay", OleDbType.Integer);
            paramSBAutoRemoveDay.Value = sserver.m_BackupInfo.m_nAutoRemoveDay;
            oleDbCommand.Parameters.Add(paramSBAutoRemoveDay);

            // SRBFileSize
            var paramSRBFileSize = new OleDbParameter("@SRBFileSize", OleDbType.Integer);
            // The SRB block also sends a file size, a minimum free space, an overwrite flag and a
            // retry cycle, but no retry count, unlike the SB block.
            paramSRBFileSize.Value = sserver.m_SRBackupInfo.m_nFileSize;
            oleDbCommand.Parameters.Add(paramSRBFileSize);

            // SRBMinFreeSpace
            var paramSRBMinFreeSpace = new OleDbParameter("@SRBMinFreeSpace", OleDbType.Integer);
            paramSRBMinFreeSpace.Value = sserver.m_SRBackupInfo.m_nMinFreeSpace;
            oleDbCommand.Parameters.Add(paramSRBMinFreeSpace);

            // SRBUseAutoRemoveFile
            var paramSRBUseAutoRemoveFile = new OleDbParameter("@SRBUseAutoRemoveFile", OleDbType.Integer);
            paramSRBUseAutoRemoveFile.Value = sserver.m_SRBackupInfo.m_nUseAutoRemoveFile;
            oleDbCommand.Parameters.Add(paramSRBUseAutoRemoveFile);

            // SRBAutoRemoveDay
            var paramSRBAutoRemoveDay = new OleDbParameter("@SRBAutoRemoveDay", OleDbType.Integer);
            paramSRBAutoRemoveDay.Value = sserver.m_SRBackupInfo.m_nAutoRemoveDay;
            oleDbCommand.Parameters.Add(paramSRBAutoRemoveDay);

            // SRBUseOverwrite
            var paramSRBUseOverwrite = new OleDbParameter("@SRBUseOverwrite", OleDbType.Integer);
            paramSRBUseOverwrite.Value = sserver.m_SRBackupInfo.m_nUseOverwrite;
            oleDbCommand.Parameters.Add(paramSRBUseOverwrite);

            // SRBRetryCycle
            var paramSRBRetryCycle = new OleDbParameter("@SRBRetryCycle", OleDbType.Integer);
            paramSRBRetryCycle.Value = sserver.m_SRBackupInfo.m_nRetryCycle;
            oleDbCommand.Parameters.Add(paramSRBRetryCycle);

            // UseSysRestart
            var paramUseSysRestart = new OleDbParameter("@UseSysRestart", OleDbType.Integer);
            paramUseSysRestart.Value = sserver.m_SystemCfg.m_bUseSysRestart;
            oleDbCommand.Parameters.Add(paramUseSysRestart);

            // m_nSysRestartDuration
            var paramSysRestartDuration = new OleDbParameter("@SysRestartDuration", OleDbType.Integer);
            paramSysRestartDuration.Value = sserver.m_SystemCfg.m_nSysRestartDuration;
            oleDbCommand.Parameters.Add(paramSysRestartDuration);

            // SysRestartTime
            var paramSysRestartTime = new OleDbParameter("@SysRestartTime", OleDbType.Date);
            // OleDbType.Date is OLE DB's DBTYPE_DATE type. The restart time is passed directly
            // from m_tSysRestartTime.
            paramSysRestartTime.Value = sserver.m_SystemCfg.m_tSysRestartTime;
            oleDbCommand.Parameters.Add(paramSysRestartTime);

            // NTPSetMode
            var paramNTPSetMode = new OleDbParameter("@NTPSetMode", OleDbType.Integer);
            // The NTP settings come from m_NTPInfo: mode, server address of up to 128 characters,
            // schedule flag and cycle.
            paramNTPSetMode.Value = sserver.m_NTPInfo.m_nSetMode;
            oleDbCommand.Parameters.Add(paramNTPSetMode);

            // NTPServerAddr
            var paramNTPServerAddr = new OleDbParameter("@NTPServerAddr", OleDbType.VarChar, 128);
            paramNTPServerAddr.Value = sserver.m_NTPInfo.m_strAddress;
            oleDbCommand.Parameters.Add(paramNTPServerAddr);

            // NTPUseSchedule
            var paramNTPUseSchedule = new OleDbParameter("@NTPUseSchedule", OleDbType.Integer);
            paramNTPUseSchedule.Value = sserver.m_NTPInfo.m_nUseSchedule;
            oleDbCommand.Parameters.Add(paramNTPUseSchedule);

            // NTPCycle
            var paramNTPCycle = new OleDbParameter("@NTPCycle", OleDbType.Integer);
            paramNTPCycle.Value = sserver.m_NTPInfo.m_nCycle;
            oleDbCommand.Parameters.Add(paramNTPCycle);

            // HTTPPort
            var paramHTTPPort = new OleDbParameter("@HTTPPort", OleDbType.Integer);
            // The HTTP and RTSP ports are read from m_NetworkInfo but come near the end of the
            // list, after the NTP block, so their position is not next to the other ports.
            paramHTTPPort.Value = sserver.m_NetworkInfo.m_nHTTPPort;
            oleDbCommand.Parameters.Add(paramHTTPPort);

            // RTSPPort
            var paramRTSPPort = new OleDbParameter("@RTSPPort", OleDbType.Integer);
            paramRTSPPort.Value = sserver.m_NetworkInfo.m_nRTSPPort;
            oleDbCommand.Parameters.Add(paramRTSPPort);

            // RemovedAllocateDisk
            var paramRemovedAllocateDisk = new OleDbParameter("@RemovedAllocateDisk", OleDbType.Integer);
            // m_RemovedAllocateDisk is read directly from the server object, not from one of its
            // nested info objects.
            paramRemovedAllocateDisk.Value = sserver.m_RemovedAllocateDisk;
            oleDbCommand.Parameters.Add(paramRemovedAllocateDisk);

            // UseRecoverRec
            var paramUseRecoverRec = new OleDbParameter("@UseRecoverRec", OleDbType.Integer);
            // This is the last parameter. Any value the procedure gains at its end would be
            // appended after this one to keep the positions aligned.
            paramUseRecoverRec.Value = sserver.m_RecordInfo.m_nUseRecoverRec;
            oleDbCommand.Parameters.Add(paramUseRecoverRec);
        }
    }
}
