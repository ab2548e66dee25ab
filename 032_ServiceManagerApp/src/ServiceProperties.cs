namespace ServiceManagerApp
{
    /// <summary>
    /// The options of the Settings tab.
    /// </summary>
    public class ServiceProperties
    {
        /// <summary>Run the services when the OS boots.</summary>
        public bool m_bAutoRunService;

        /// <summary>Run the update manager when the OS boots (the tool starts it when it starts).</summary>
        public bool m_bAutoRunUpdate;
    }
}
