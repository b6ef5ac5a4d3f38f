/*
 * Carries an error message and an optional exception for the Controller's OnError event. The
 * parameterless constructor leaves both null, and the properties can still be set after
 * construction; Controller only uses the message-only constructor.
 */
namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    #region Namespaces

    using System;

    #endregion

    /// <summary>
    /// Event args for Controller errors
    /// </summary>
    public class ControllerErrorEventArgs : EventArgs
    {
        #region Construtors

        public ControllerErrorEventArgs()
        {}

        public ControllerErrorEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public ControllerErrorEventArgs(string errorMessage, Exception exception)
        {
            ErrorMessage = errorMessage;
            Exception = exception;
        }

        #endregion

        public string ErrorMessage { get; set; }

        public Exception Exception { get; set; }
    }
}
