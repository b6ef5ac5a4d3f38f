/*
 * Describes an extraction log service by its name, log type and location, and defines those two
 * enums.
 */
namespace Prirenor.Archiving.Extractors
{
    public interface IExtractionLogService
    {
        string LogName { get; }

        LogType Type { get; }

        LocationType Location { get; }
    }

    public enum LocationType
    {
        Case = 0,
        Workitem = 1
    }

    /// <summary>
    /// The values are explicit and run from 0 to 6, so each stored or compared number keeps its
    /// meaning.
    /// </summary>
    public enum LogType
    {
        ActivityInformationService = 0,
        CaseAdminInformationService = 1,
        WorkitemAdminInformationService = 2,
        EntityInformationService = 3,
        CaseStateService = 4,
        WorkitemStateService = 5,
        AssignationLogService = 6
    }
}
