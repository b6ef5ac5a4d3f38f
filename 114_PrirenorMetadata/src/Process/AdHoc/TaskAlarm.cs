namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// An alarm of a live process task and who receives it.
    /// </summary>
    public class TaskAlarm
    {
        public System.Guid Id { get; set; }

        public bool Enabled { get; set; }

        public int LapseMode { get; set; }

        public System.Collections.Generic.List<RecipientsType> Recipients { get; set; }
    }
}
