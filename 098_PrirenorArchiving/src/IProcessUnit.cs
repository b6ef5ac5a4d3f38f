/*
 * Declares a unit of work run by a single DoProcess call.
 */
namespace Prirenor.Archiving
{
    internal interface IProcessUnit
    {
        void DoProcess();
    }
}
