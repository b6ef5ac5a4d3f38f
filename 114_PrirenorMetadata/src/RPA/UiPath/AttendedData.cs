namespace Prirenor.Metadata.RPA.UiPath
{
    /// <summary>
    /// What an attended UiPath process instance needs: the robot and the entity of its context.
    /// </summary>
    public class AttendedData
    {
        public string RobotKeyName { get; set; }

        public int? ContextEntity { get; set; }
    }
}
