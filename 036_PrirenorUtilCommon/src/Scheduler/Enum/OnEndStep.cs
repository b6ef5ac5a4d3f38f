namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe what to do when a step end
    /// </summary>
    public enum OnEndStep : int
    {
        /// <summary>
        /// The go to next step
        /// </summary>
        GoToNextStep = 1,

        /// <summary>
        /// The quit with success
        /// </summary>
        QuitWithSuccess = 2,

        /// <summary>
        /// The quit with failure
        /// </summary>
        QuitWithFailure = 3,

        // Retry of the step (the catalog's OnEndStep.RETRY, 047's JobMapper).
        RetryCurrentStep = 4,
    }
}
