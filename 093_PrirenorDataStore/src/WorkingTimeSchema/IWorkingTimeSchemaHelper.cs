/*
 * Gives hours per day under the working-time schema of a database configuration.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.WorkingTimeSchema
{
    public interface IWorkingTimeSchemaHelper
    {
        double GetHoursDayWithSchema(CConfiguration dbConfig);
    }
}
