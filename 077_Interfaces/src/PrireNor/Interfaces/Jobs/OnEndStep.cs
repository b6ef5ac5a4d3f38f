namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Represent all the options to execute on a job step end
    /// </summary>
    public enum OnEndStep
    {
        /// <summary>
        /// Go to next step
        /// </summary>
        GoToNextStep = 1,

        /// <summary>
        /// End step and quit job with succeess
        /// </summary>
        QuitWithSuccess = 2,

        /// <summary>
        /// End step and quit jog with failure
        /// </summary>
        QuitWithFailure = 3,
    }
}
