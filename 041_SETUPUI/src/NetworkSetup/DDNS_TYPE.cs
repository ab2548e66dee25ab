namespace SETUP_UI.NetworkSetup
{
    /// <summary>
    /// None is -1, so default(DDNS_TYPE) is Quavilor_DDNS (0), not None.
    /// </summary>
    public enum DDNS_TYPE
    {
        None = -1,
        Quavilor_DDNS = 0,
        dyndns_com = 1,
        no_ip_com = 2,
        changedip_com = 3,
        iPOLiS_DDNS = 4,
    }
}
