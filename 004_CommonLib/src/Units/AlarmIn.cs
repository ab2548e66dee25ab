using System;

namespace CommonLib.Units
{
    [Serializable]
    public class AlarmIn : Unit
    {
        public Byte[] m_byteOID;
        public UNIT_CAP m_nUnitCap;
        public int m_nPreset;
        public int m_nParam;

        public AlarmIn()
        {
            m_byteOID = new byte[10];
        }

        /// <summary>
        /// Shallow: the copy shares the m_byteOID array with the original.
        /// </summary>
        public AlarmIn Copy()
        {
            return (AlarmIn)this.MemberwiseClone();
        }
    }
}
