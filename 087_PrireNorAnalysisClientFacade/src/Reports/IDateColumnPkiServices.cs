/*
 * Returns, for a process id, a number of minutes to add.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IDateColumnPkiServices
    {
        int GetMinutesToAdd(int processId);
    }
}
