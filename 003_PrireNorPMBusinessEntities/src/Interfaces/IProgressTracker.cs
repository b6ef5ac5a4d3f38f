/*
 * Declares a settable range (Minimun to Maximun), a current Value and a status text. The interface
 * itself enforces no relation between the three numbers.
 */
namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IProgressTracker
    {
        int Maximun { get; set; }
        int Minimun { get; set; }
        string ProgressText { get; set; }
        int Value { get; set; }
    }
}
