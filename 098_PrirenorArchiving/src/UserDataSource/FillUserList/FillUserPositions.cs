/*
 * Turns position rows into PositionInfo objects, which have no display name, and adds each one to
 * the matching user's position list.
 */
using System.Data;

namespace Prirenor.Archiving.UserDataSource.FillUserList
{
    internal class FillUserPositions : FillListFromTableBase<PositionInfo>
    {
        protected override PositionInfo CreateObject(DataRow row)
        {
            // Parsing from text means a null or malformed id or Guid throws.
            var id = int.Parse(row["idPosition"].ToString());
            var guid = new System.Guid(row["guidPosition"].ToString());
            var name = row.Field<string>("posName");
            
            return
                new PositionInfo
                {
                    Id = id,
                    Name = name,
                    Guid = guid
                };
        }

        protected override void AddToList(UserData curUser, PositionInfo objectToAdd)
        {
            // Rows whose user is not loaded are dropped.
            if (curUser != null)
            {
                curUser.Positions.Add(objectToAdd);
            }
        }
    }
}
