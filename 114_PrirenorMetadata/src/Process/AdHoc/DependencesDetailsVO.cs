namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Where a live process attribute is used: the task name, and the connector or assignation that uses it.
    /// </summary>
    public class DependencesDetailsVO
    {
        public string name { get; set; }

        public string connector { get; set; }

        public Prirenor.Metadata.ProcessEngine.Assignations.Assignations Assignation { get; set; }
    }
}
