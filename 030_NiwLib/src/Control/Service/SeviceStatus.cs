namespace NiwLib.Control.Service
{
    /// <summary>
    /// ServiceHandler 상태를 나타내는 열거형
    /// </summary>
    public enum SeviceStatus
    {
        NoError=0,
        ChangedNICAddress = 1,
        NotFoundedNIC = 2,
        NoHeartbeatMaster = 3,
        NoHeartbeatStorage=4
    };
}
