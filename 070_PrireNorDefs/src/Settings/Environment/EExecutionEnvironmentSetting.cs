namespace PrireNor.Defs.Settings.Environment {
    using System.ComponentModel;
    /// <summary>
    /// Execution Environment for the engine
    /// </summary>
    public enum EExecutionEnvironmentSetting {
        /// <summary>
        /// On Premise environment
        /// </summary>
        [Description("OnPremise")]
        OnPremise,

        /// <summary>
        /// Cloud environment
        /// </summary>
        [Description("Cloud")]
        Cloud,

        /// <summary>
        /// Cloud FedRAMP environment
        /// </summary>
        [Description("CloudFedramp")]
        CloudFedramp,
    }
}
