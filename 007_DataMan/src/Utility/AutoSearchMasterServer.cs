/*
 * Turns received device-address packets into MasterServerAutoScan events for subscribers during a
 * timed scan. OnEvent decodes the shared buffer abytDataBuffer, raises the event only while the
 * scan countdown is positive and the IP text is non-empty, then passes the async result to
 * DataPacketHandler. TimeCheck, a timer callback, lowers the countdown and stops m_Timer when it
 * reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.InterfaceParams;
 
namespace DataMan.Utility
{
    class AutoSearchMasterServer
    {
        private const int DATA_PACKET_SIZE = 1024;

        //data packet type
        private const byte SCAN = 1;
        public void DoWork()
        {
            
        }

        private delegate void deleReceiveDataPacket(IAsyncResult iar);
        /// <summary>
        /// OnEvent hands each async result on to this after processing the packet.
        /// </summary>
        private deleReceiveDataPacket DataPacketHandler;
        /// <summary>
        /// OnEvent decodes these bytes as the current packet.
        /// </summary>
        private byte[] abytDataBuffer;

        private DataMan.DeviceEventSink ie;
        public event DataMan.DeviceEventSink Event
        {
            // Retries until no other thread replaced ie between the read and the swap, so
            // concurrent subscriptions are not lost.
            add
            {

                DataMan.DeviceEventSink device, comparand;
                device = ie;
                do
                {
                    comparand = device;
                    device = System.Threading.Interlocked.CompareExchange<DataMan.DeviceEventSink>(
                    ref ie,
                    ((DataMan.DeviceEventSink)(System.Delegate.Combine(device, value))),
                    comparand);
                }
                while (device != (object)comparand);
            }
            // Same retry loop as add, so concurrent removals are not lost.
            remove
            {
                DataMan.DeviceEventSink device, comparand;
                device = ie;
                do
                {
                    comparand = device;
                    device = System.Threading.Interlocked.CompareExchange<DataMan.DeviceEventSink>(
                    ref ie,
                    ((DataMan.DeviceEventSink)(System.Delegate.Remove(device, value))),
                    comparand);
                }
                while (device != (object)comparand);
            }
        }
         
        Socket m_RecvSock;
        Socket m_SendSock;
        /// <summary>
        /// Lowered by one on each TimeCheck call; OnEvent forwards packets only while this is above
        /// zero.
        /// </summary>
        int m_ScanSec;
        void TimeCheck(object status)
        {
            m_ScanSec--;
            // Change(-1, -1) disables the timer, e.g. starting at 3, the third tick stops it.
            if (m_ScanSec == 0 && m_Timer != null) m_Timer.Change(-1, -1);
        }
        Timer m_Timer;
        private void ReceiveDataPacket(IAsyncResult iar)
        {
            
        }
        private void OnEvent(IAsyncResult iar)
        {
            NIW_DATAPACKET_IPINSTALLER ipInfo = (NIW_DATAPACKET_IPINSTALLER)ObjectByteArrayConverter.ByteArrayToObject(abytDataBuffer, typeof(NIW_DATAPACKET_IPINSTALLER));
            if (m_ScanSec > 0 && ObjectByteArrayConverter.ByteArrayToString(ipInfo.chIPAddress).Length > 0)
            {
                // Copying to a local keeps the null check and the call on the same delegate if
                // another thread unsubscribes in between.
                DataMan.DeviceEventSink handler = ie;
                if (handler != null)
                    handler.Invoke(0, 0u, new DeviceEventArgs() { EventCode = EventCode.MasterServerAutoScan, Data = ipInfo });
            }
            DataPacketHandler(iar);
        }
        public void SerchMasterServer(int nScanDuration)
        {
        }

        ~AutoSearchMasterServer()
        {
            
        }
    }
}
