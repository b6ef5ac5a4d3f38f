namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant
{
    /// <summary>
    /// This enumeration refer the type of the alarm lapse.
    /// </summary>
    public enum AlarmLapseModeDefinition
    {
        /// <summary>
        /// On this mode the alarm is executed before the expiration date of the activity or process.
        /// </summary>
        Before_Exp = 1,

        /// <summary>
        /// On this mode the alarm is executed on the expiration date of the activity or process.
        /// </summary>
        On_Exp = 2,

        /// <summary>
        /// On this mode the alarm is executed after of the expiration date of the activity or process.
        /// </summary>
        After_Exp = 3,

        /// <summary>
        /// On this mode the alarm is executed before of the effective expiration date of the activity or process.
        /// </summary>
        Before_Ext_Exp = 4,

        /// <summary>
        /// On this mode the alarm is executed in the effective expiration date of the activity or process.
        /// </summary>
        On_Ext_Exp = 5,

        /// <summary>
        /// On this mode the alarm is executed after of the effective expiration date of the activity or process.
        /// </summary>
        After_Ext_Exp = 6
    }
}
