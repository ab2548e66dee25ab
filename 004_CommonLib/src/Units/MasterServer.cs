/*
 * Server subclass whose constructor marks the unit as a master server and adds the local address
 * to the peer list that the base constructor created. Copy is shallow.
 */
using System;
using CommonLib.Control;

namespace CommonLib.Units
{
    [Serializable]
    public class MasterServer : Server
    {
        public MasterServer()
        {
            this.m_nType = UNIT_TYPE.MASTER_SERVER;

            m_lstPeerAddress.Add(String.Format("{0}", DEF_NETWORK.LOCAL_ADDRESS)); //localhost
        }

        //Cloning Support
        public MasterServer Copy()
        {
            return (MasterServer)this.MemberwiseClone();
        }
        //Cloning Support
    }
}
