namespace Prirenor.AutoTesting.UI.RecorderService
{
    #region Usings

    using System;
    using Prirenor.AutoTesting.UI.Tool;

    #endregion

    /// <summary>
    /// Defines a service launcher
    /// </summary>
    internal interface IServiceLauncher
    {
        /// <summary>
        /// Gets or Sets options
        /// </summary>
        AutoTestingOptions Options { get; set; }

        /// <summary>
        /// Subscribe to on service response
        /// </summary>
        event EventHandler<RecorderEventArgs> OnServiceResponse;

        /// <summary>
        /// Launches the recorder
        /// </summary>
        void LaunchRecorder();
    }
}
