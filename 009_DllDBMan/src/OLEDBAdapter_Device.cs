/*
 * Turns a Device query object into the typed OLE DB parameter list for a stored-procedure command.
 * The one method reads the device's fields and appends one parameter per field to the caller's
 * command, in a fixed order from @UID and @OID to @ProtocolType. The caller creates and later runs
 * the command, and this code only adds parameters. It must therefore run once per command, before
 * execution, because a second call would add every parameter again.
 */
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using System;
using System.Data.OleDb;
using System.Management;
using System.ServiceProcess;
using System.Net.Sockets;

namespace DllDBMan
{
    internal partial class OLEDBAdapter : ADOManager
    {
        /// <summary>
        /// qryObj has to be a Device: the as cast yields null for any other type, and the first
        /// field read then throws NullReferenceException. The command is changed only through its
        /// Parameters collection, and the ref argument is never reassigned.
        /// </summary>
        private void GetDeviceSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            var device = qryObj as Device;

            // UID
            var param0 = new OleDbParameter("@UID", OleDbType.Integer);
            // m_nUID is cast explicitly so that the boxed value is an int, matching the declared
            // OleDbType.Integer.
            param0.Value = (int)device.m_nUID;
            oleDbCommand.Parameters.Add(param0);

            // OID
            var paramOID = new OleDbParameter("@OID", OleDbType.VarChar, 20);
            var strOID = "";
            // strOID starts empty and is filled through the ref argument from the device's
            // byte-form OID. The resulting text is bound as a VarChar with a declared size of 20.
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, device.m_byteOID);
            paramOID.Value = strOID;
            oleDbCommand.Parameters.Add(paramOID);

            // From here on, each statement creates, fills and appends one parameter. OLE DB
            // providers bind parameters by position, so the order of these Add calls has to follow
            // the procedure's parameter order, not just its names.
            var paramUnitCap = new OleDbParameter("@UnitCap", OleDbType.Integer);    paramUnitCap.Value = device.m_nUnitCap;           oleDbCommand.Parameters.Add(paramUnitCap);
            var paramVendorName = new OleDbParameter("@VendorName", OleDbType.VarChar, 50);     paramVendorName.Value = device.m_strVendorName;           oleDbCommand.Parameters.Add(paramVendorName);
            var paramModelName = new OleDbParameter("@ModelName", OleDbType.VarChar, 50);      paramModelName.Value = device.m_strModelName;            oleDbCommand.Parameters.Add(paramModelName);
            var paramVersion = new OleDbParameter("@Version", OleDbType.VarChar, 128);       paramVersion.Value = device.m_strVersion;              oleDbCommand.Parameters.Add(paramVersion);
            var paramAddressType = new OleDbParameter("@AddressType", OleDbType.Integer);    paramAddressType.Value = device.m_nAddressType;       oleDbCommand.Parameters.Add(paramAddressType);
            // Char is a fixed-length type, unlike the VarChar used for the other strings. 17
            // characters is the length of a separated MAC such as 00-1A-2B-3C-4D-5E.
            var paramMACAddress = new OleDbParameter("@MACAddress", OleDbType.Char, 17);     paramMACAddress.Value = device.m_strMACAddress;           oleDbCommand.Parameters.Add(paramMACAddress);
            var paramAddress = new OleDbParameter("@Address", OleDbType.VarChar, 128);       paramAddress.Value = device.m_strAddress;              oleDbCommand.Parameters.Add(paramAddress);
            var paramDevicePort = new OleDbParameter("@DevicePort", OleDbType.Integer);      paramDevicePort.Value = device.m_nDevicePort;             oleDbCommand.Parameters.Add(paramDevicePort);
            var paramHTTPPort = new OleDbParameter("@HTTPPort", OleDbType.Integer);        paramHTTPPort.Value = device.m_nHttpPort;          oleDbCommand.Parameters.Add(paramHTTPPort);
            var paramUserID = new OleDbParameter("@UserID", OleDbType.VarChar, 50);        paramUserID.Value = device.m_strUserID;               oleDbCommand.Parameters.Add(paramUserID);
            var paramPassword = new OleDbParameter("@Password", OleDbType.VarChar, 50);      paramPassword.Value = device.m_strPassword;             oleDbCommand.Parameters.Add(paramPassword);
            var paramEnc = new OleDbParameter("@Enc", OleDbType.Integer);              paramEnc.Value = device.m_nEnc;               oleDbCommand.Parameters.Add(paramEnc);
            var paramDDNSID = new OleDbParameter("@DDNSID", OleDbType.VarChar, 20);        paramDDNSID.Value = device.m_strDDNSID;               oleDbCommand.Parameters.Add(paramDDNSID);
            var paramDisplayName = new OleDbParameter("@DisplayName", OleDbType.VarChar, 50);     paramDisplayName.Value = device.m_strDisplayName;          oleDbCommand.Parameters.Add(paramDisplayName);
            var paramProtocolType = new OleDbParameter("@ProtocolType", OleDbType.Integer);    paramProtocolType.Value = device.m_nProtocolType;    oleDbCommand.Parameters.Add(paramProtocolType);
        }
    }
}
