using System;

namespace CommonLib.Units
{
    [Serializable]
    public class AlarmOut : Unit
    {
        public Byte[] m_byteOID;
        public UNIT_CAP m_nUnitCap;
        public int m_bActivated;
        public int m_nActivationIndex;
        public int m_nEventStatus;

        public AlarmOut()
        {
            m_byteOID = new byte[10];
        }

        /// <summary>
        /// Shallow: the copy shares the m_byteOID array, so writes through either show in both.
        /// </summary>
        public AlarmOut Copy()
        {
            return (AlarmOut)this.MemberwiseClone();
        }
    }
}
