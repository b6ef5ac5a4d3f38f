/*
 * Declares a processor that returns user data as a DataTable.
 */
using System.Data;

namespace Prirenor.Archiving.UserDataSource
{
    internal interface IUserDataProcessor
    {
        DataTable GetData();
    }
}
