/*
 * A user together with the areas, positions and locations attached to it. The parameterless
 * constructor leaves the three lists null, so a caller using it must set them, as the user loader
 * does.
 */
using System.Collections.Generic;

namespace Prirenor.Archiving.UserDataSource
{
    internal sealed class UserData : UserInfo
    {
        public UserData()
        {
        }

        public UserData(int idUser, string fullName, string userName, string domain)
        {
            Id = idUser;
            UserName = userName;
            FullName = fullName;
            Domain = domain;
            Areas = new List<AreaInfo>();
            Positions = new List<PositionInfo>();
            Locations = new List<LocationInfo>();
        }

        public List<AreaInfo> Areas { get; internal set; }

        public List<PositionInfo> Positions { get; internal set; }

        public List<LocationInfo> Locations { get; internal set; }
    }
}
