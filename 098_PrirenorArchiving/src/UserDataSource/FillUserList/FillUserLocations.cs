/*
 * Turns location rows into LocationInfo objects and adds each one to the location list of the
 * matching user.
 */
using System.Data;

namespace Prirenor.Archiving.UserDataSource.FillUserList
{
    internal class FillUserLocations : FillListFromTableBase<LocationInfo>
    {
        protected override LocationInfo CreateObject(DataRow row)
        {
            // Id and Guid are parsed from text, so a null or malformed value throws and stops the
            // whole fill.
            var id = int.Parse(row["idLocation"].ToString());
            var guid = new System.Guid(row["guidLocation"].ToString());
            var name = row.Field<string>("locName");
            var displayName = row.Field<string>("locDisplayName");

            return
                new LocationInfo
                {
                    Id = id,
                    Name = name,
                    DisplayName = displayName,
                    Guid = guid
                };
        }

        protected override void AddToList(UserData curUser, LocationInfo objectToAdd)
        {
            // Rows whose user is not loaded are dropped.
            if (curUser != null)
            {
                curUser.Locations.Add(objectToAdd);
            }
        }
    }
}
