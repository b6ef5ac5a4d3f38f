/*
 * Declares access to user records around a settable CurrentUser. The parameterless LoadUserInfo
 * and SaveUserInfo name no file. Their overloads work with a given file, and LoadUsers reads a
 * folder into a UserInfoCollection.
 */
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IUserManager
    {
        UserInfo CurrentUser { get; set; }

        void LoadUserInfo();
        UserInfo LoadUserInfo(string fileName);
        UserInfoCollection LoadUsers(string folderName);
        void SaveUserInfo();
        void SaveUserInfo(UserInfo userInfo, string fileName);
    }
}
