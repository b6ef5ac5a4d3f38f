/*
 * Turns area rows into AreaInfo objects and adds each one to the area list of the matching user.
 */
using System.Data;

namespace Prirenor.Archiving.UserDataSource.FillUserList
{
    internal class FillUserAreas : FillListFromTableBase<AreaInfo>
    {
        protected override AreaInfo CreateObject(DataRow row)
        {
            // Id and Guid are parsed from text, so a null or malformed value throws and stops the
            // whole fill.
            var id = int.Parse(row["idArea"].ToString());
            var guid = new System.Guid(row["guidArea"].ToString());
            var name = row.Field<string>("areaName");
            var displayName = row.Field<string>("areaDisplayName");

            return
                new AreaInfo
                {
                    Id = id,
                    Name = name,
                    DisplayName = displayName,
                    Guid = guid
                };
        }

        protected override void AddToList(UserData curUser, AreaInfo objectToAdd)
        {
            // Rows whose user is not loaded are dropped.
            if (curUser != null)
            {
                curUser.Areas.Add(objectToAdd);
            }
        }
    }
}
