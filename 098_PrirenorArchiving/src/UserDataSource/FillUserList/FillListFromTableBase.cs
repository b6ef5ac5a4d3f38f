/*
 * Attaches the rows of a user-related table to users that are already loaded. Rows are walked in
 * idUser order; CreateObject turns each row into an object, and AddToList puts that object on the
 * row's user.
 */
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Archiving.UserDataSource.FillUserList
{
    internal abstract class FillListFromTableBase<T>
    {
        protected abstract T CreateObject(DataRow row);

        protected abstract void AddToList(UserData curUser, T objectToAdd);

        public void FillListFromTable(Dictionary<int, UserData> users, DataTable userRelatedTable)
        {
            var sortedObjects = new DataView(userRelatedTable, null, "idUser", DataViewRowState.CurrentRows);
            var curIdUser = -1;
            UserData curUser = null;

            foreach (DataRowView rowView in sortedObjects)
            {
                var idUser = int.Parse(rowView["idUser"].ToString());

                // Sorting keeps each user's rows together, so one dictionary lookup serves all of
                // them. A user missing from the dictionary leaves curUser null, and AddToList
                // receives null.
                if (idUser != curIdUser)
                {
                    curUser = null;
                    curIdUser = idUser;
                    users.TryGetValue(idUser, out curUser);
                }

                var objectToAdd = CreateObject(rowView.Row);

                AddToList(curUser, objectToAdd);
            }
        }
    }
}
