namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant
{
    /// <summary>
    /// This enumeration refer the type of the alarm send mode. Its members are the rows of the
    /// AlarmSendMode table; no code names one.
    /// </summary>
    public enum AlarmSendModeDefinition
    {
    }
}
