/*
 * Bundles a packet, its device event arguments and related data into one state value.
 */
using System;
using DataMan.EventArgs;

namespace DataMan.Network
{
    //Asynchronous Packet Wait
    class StateObject
    {
        public object Packet { get; set; }
        public DeviceEventArgs EventArgs { get; set; }
        public object Data { get; set; }
    }
}
