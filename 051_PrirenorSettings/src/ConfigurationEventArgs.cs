/*
 * Carries the newly built settings object to OnSettingsInitialized handlers.
 */
using System;

namespace Prirenor.Settings
{
    /// <summary>
    /// Event data raised when the settings have been initialized
    /// </summary>
    public class ConfigurationEventArgs : EventArgs
    {
        public CAppSettings Settings { get; set; }
    }
}
