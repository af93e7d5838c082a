namespace Telbeno.Zalsatia.Common
{
    using System;

    /// <summary>
    /// The version check settings.
    /// </summary>
    public class TelbenoVcmConfiguration
    {
        private int m_VersionUpdateTimer;

        public static TelbenoVcmConfiguration Current { get; } = new TelbenoVcmConfiguration();

        /// <summary>
        /// Raised with the new value when the version update timer is set.
        /// </summary>
        public event Action<object> VersionUpdateTimerChanged;

        /// <summary>
        /// Gets or sets the seconds between two version checks.
        /// </summary>
        public int VersionUpdateTimer
        {
            get
            {
                return m_VersionUpdateTimer;
            }
            set
            {
                // The field is written before the event fires, so handlers read the new value; it
                // fires on every set, even an unchanged one.
                m_VersionUpdateTimer = value;
                VersionUpdateTimerChanged?.Invoke(value);
            }
        }
    }
}
