using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.Persistence.Tests
{
    /// <summary>
    /// Test double of IUserManager (the program's implementation is 004's UserManager, a higher part):
    /// keeps the current user in memory and reads/writes user files with 005's PersistenceUtil, as UserManager does.
    /// </summary>
    internal class TestUserManager : IUserManager
    {
        public UserInfo CurrentUser { get; set; } = new UserInfo { Name = "tester", DisplayName = "Tester" };

        public void LoadUserInfo() { }

        public UserInfo LoadUserInfo(string fileName)
        {
            return System.IO.File.Exists(fileName) ? PersistenceUtil.DeserializeFromXml<UserInfo>(fileName) : null;
        }

        public UserInfoCollection LoadUsers(string folderName)
        {
            return new UserInfoCollection();
        }

        public void SaveUserInfo() { }

        public void SaveUserInfo(UserInfo userInfo, string fileName)
        {
            PersistenceUtil.SerializeToXml<UserInfo>(userInfo, fileName);
        }
    }
}
