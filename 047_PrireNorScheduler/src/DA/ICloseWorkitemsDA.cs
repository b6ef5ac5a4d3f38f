/*
 * Workitem data access contract; both operations take a maxRecords limit and return a long.
 */
namespace PrireNor.Scheduler.DA
{
    interface ICloseWorkitemsDA
    {
        long MoveClosedWorkitems(int maxRecords);
        long CloseAndMoveActiveWorkitemsFromClosedCases(int maxRecords);
    }
}
