namespace Prirenor.Interfaces.PrirenorHelp
{
    /// <summary>
    /// Prirenor Help Interface Class
    /// </summary>
    public interface IPrirenorHelp
    {
        /// <summary>
        /// Retrieves the Current Edition of the Framework
        /// </summary>        
        string GetCurrentEdition();

    }
}
