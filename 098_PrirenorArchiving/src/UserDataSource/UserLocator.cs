/*
 * Looks users up by id in an in-memory map that is built once, on first use, from four tables.
 * Users are loaded first, and then their areas, positions and locations are attached by user id;
 * later lookups read only the map.
 */
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Archiving.UserDataSource
{
    internal class UserLocator : IUserLocator
    {
        private readonly IUserDataSourceFactory _dataSource;
        private readonly IFillUserListFactory _fillUserListFactory;
        /// <summary>
        /// Stays null until loading starts; a non-null value is what IsDataLoaded reports as
        /// loaded.
        /// </summary>
        private Dictionary<int, UserData> _users;

        public UserLocator(IUserDataSourceFactory dataSource, IFillUserListFactory fillUserListFactory)
        {
            _dataSource = dataSource;
            _fillUserListFactory = fillUserListFactory;
        }

        public UserData GetUserInfo(int idUser)
        {
            if (!IsDataLoaded())
            {
                LoadData();
            }

            UserData user = null;

            // An unknown id leaves user null, and null is returned.
            _users.TryGetValue(idUser, out user);
            return user;
        }

        public bool IsDataLoaded()
        {
            return _users != null;
        }

        public void LoadData()
        {
            if (IsDataLoaded())
            {
                return;
            }

            // Users must be filled first, since the other fillers only attach rows to users
            // already in the map.
            FillUsers();
            FillAreas();
            FillPositions();
            FillLocations();
        }

        private void FillUsers()
        {
            _users = new Dictionary<int, UserData>();

            var sortedByUser = new DataView(_dataSource.GetData(EUserSourceTable.User), null, "idUser", DataViewRowState.CurrentRows);

            foreach (DataRowView rowView in sortedByUser)
            {
                var id = int.Parse(rowView["idUser"].ToString());
                var fullName = rowView.Row.Field<string>("fullName");
                var userName = rowView.Row.Field<string>("userName");
                var domain = rowView.Row.Field<string>("domain");

                // Dictionary.Add throws on a repeated idUser. Each user starts with empty lists so
                // that the fillers can append to them.
                _users.Add(id, new UserData
                {
                    Id = id,
                    UserName = userName,
                    FullName = fullName,
                    Domain = domain,
                    Areas = new List<AreaInfo>(),
                    Locations = new List<LocationInfo>(),
                    Positions = new List<PositionInfo>()
                });
            }
        }

        private void FillLocations()
        {
            var locationsSource = _dataSource.GetData(EUserSourceTable.Location);

            // The factory appends location rows to users in the map; rows for users who are not in
            // the map are dropped.
            _fillUserListFactory.FillUserList(EFillUserList.Locations, locationsSource, ref _users);
        }

        private void FillPositions()
        {
            var positionSource = _dataSource.GetData(EUserSourceTable.Position);

            _fillUserListFactory.FillUserList(EFillUserList.Positions, positionSource, ref _users);
        }

        private void FillAreas()
        {
            var areasSource = _dataSource.GetData(EUserSourceTable.Area);

            _fillUserListFactory.FillUserList(EFillUserList.Areas, areasSource, ref _users);
        }
    }
}
