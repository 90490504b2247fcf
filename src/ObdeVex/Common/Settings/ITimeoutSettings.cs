namespace ObdeVex.Common.Settings
{
    /// <summary>
    /// Lightweight interface on a configuration manager for timeouts
    /// </summary>
    public interface ITimeoutSettings
    {
        /// <summary>
        /// Used only while TimeoutEnabled is true.
        /// </summary>
        int Timeout { get; set; }

        bool TimeoutEnabled { get; set; }

        /// <summary>
        /// Changes persist only after Save is called.
        /// </summary>
        void Save();
    }
}
