/*
 * Declares a factory that returns a DataTable for each user source table, and a factory that fills
 * a user dictionary from a DataTable for areas, positions or locations.
 */
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;

namespace Prirenor.Archiving.UserDataSource
{
    internal interface IUserDataSourceFactory
    {
        DataTable GetData(EUserSourceTable sourceTable);
    }

    internal enum EUserSourceTable
    {
        Area,
        Location,
        Position,
        User
    }

    internal interface IFillUserListFactory
    {
        /// <summary>
        /// The dictionary is passed by ref, so an implementation can replace the caller's instance
        /// as well as change its entries.
        /// </summary>
        void FillUserList(EFillUserList userList, DataTable data, ref Dictionary<int, UserData> usersToUpdate);
    }

    internal enum EFillUserList
    {
        Areas,
        Positions,
        Locations
    }
}
