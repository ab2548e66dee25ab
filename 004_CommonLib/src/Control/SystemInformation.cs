/*
 * Serializable status sample for one storage UID. It holds CPU and memory performance as floats,
 * memory use and two networks' performance and use, and ints for power, fan, temperature and UPS
 * battery rate.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class SystemInformation : BaseObj
    {
        public UInt32 m_nStorageUID;
        public float m_nCPUPerformance;
        public float m_nMemoryPerformance;
        public int m_nMemoryUseAmount;
        public float m_nNetwork01Performance;
        public int m_nNetwork01UseAmount;
        public float m_nNetwork02Performance;
        public int m_nNetwork02UseAmount;
        public int m_nPowerStatus;
        public int m_nFanStatus;
        public int m_nTemperature;
        public int m_nUPSBatteryRate;
    }
}
