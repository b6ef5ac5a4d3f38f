/*
 * Declares a locator that loads user data, reports whether it is loaded, and looks up one user by
 * id.
 */
namespace Prirenor.Archiving.UserDataSource
{
    internal interface IUserLocator
    {
        UserData GetUserInfo(int idUser);

        bool IsDataLoaded();

        void LoadData();
    }
}
