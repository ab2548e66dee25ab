namespace CGIServer.Struct
{
    /// <summary>DataMan's events as a session hands them on.</summary>
    public delegate void OnEventHandler(DataMan.EventArgs.DeviceEventArgs e);
}
