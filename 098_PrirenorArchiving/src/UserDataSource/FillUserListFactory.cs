/*
 * Sends a user-related table to the filler for areas, positions or locations, which adds its rows
 * to the given users.
 */
using System.Collections.Generic;
using System.Data;
using Prirenor.Archiving.UserDataSource.FillUserList;

namespace Prirenor.Archiving.UserDataSource
{
    internal class FillUserListFactory : IFillUserListFactory
    {
        /// <summary>
        /// The dictionary is passed by ref, but only its users are changed; the dictionary itself
        /// is not replaced.
        /// </summary>
        public void FillUserList(EFillUserList userList, DataTable data, ref Dictionary<int, UserData> usersToUpdate)
        {
            // A new filler is created on each call. Any other enum value falls through, and
            // nothing happens.
            switch (userList)
            {
                case EFillUserList.Areas:
                    new FillUserAreas().FillListFromTable(usersToUpdate, data);
                    break;
                case EFillUserList.Positions:
                    new FillUserPositions().FillListFromTable(usersToUpdate, data);
                    break;
                case EFillUserList.Locations:
                    new FillUserLocations().FillListFromTable(usersToUpdate, data);
                    break;
            }
        }
    }
}
