namespace Prirenor.Interfaces.Licensing
{
    /// <summary>
    /// Interface implemented by any class responsable for manage process licensing.
    /// </summary>
    public interface IProcessLicensingHelper
    {
        /// <summary>
        /// Gets the process actives in the virtual machine
        /// </summary>
        /// <returns>Number of process actives in the virtual machine</returns>
        int GetActiveProcesses();
    }
}
