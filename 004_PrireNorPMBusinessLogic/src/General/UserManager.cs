/*
 * Keeps the current user's profile and reads and writes it as UserInfo.xml, either in the local
 * settings folder or at paths the caller gives. CurrentUser holds the in-memory profile that
 * LoadUserInfo() replaces and SaveUserInfo() writes back. LoadUsers gathers profiles from the
 * subfolders of a directory through the file-based LoadUserInfo overload. Disposal releases the
 * held profile.
 */
using System;
using System.IO;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Preferences.Providers;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.BusinessLogic.General
{
    public class UserManager : IUserManager, IDisposable
    {
        /// <summary>
        /// Null until a load, a set or the first read of CurrentUser, and cleared again by Dispose.
        /// </summary>
        UserInfo _currentUser;

        /// <summary>
        /// Get current logged user
        /// </summary>
        public UserInfo CurrentUser
        {
            get
            {
                // The first read of CurrentUser creates a blank profile with the default picture,
                // so callers never get null here. A null assigned through the setter is replaced
                // the same way on the next read.
                if(this._currentUser == null)
                {
                    _currentUser = new UserInfo();
                    _currentUser.Picture = Images.User64;
                }

                return this._currentUser;
            }
            set
            {
                this._currentUser = value;
            }
        }

        public void LoadUserInfo()
        {
            string xmlFile = Path.Combine(UserSettingsProvider.LocalSettingsPath, "UserInfo.xml");

            // A missing file leaves the current profile as it is.
            if (!File.Exists(xmlFile))
                return;

            _currentUser = PersistenceUtil.DeserializeFromXml<UserInfo>(xmlFile);
            // Whatever name was stored in the file is replaced by UserInfo.CurrentUserName.
            this._currentUser.Name = UserInfo.CurrentUserName;
        }

        /// <summary>
        /// Load user info from a specified file
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public UserInfo LoadUserInfo(string fileName)
        {
            UserInfo info = null;

            if (File.Exists(fileName))
            {
                // Read errors are swallowed, so a missing or unreadable file both give null.
                try
                {
                    info = PersistenceUtil.DeserializeFromXml<UserInfo>(fileName);
                }
                catch
                {}
            }
            return info;
        }

        /// <summary>
        /// Load all user's from a given folder
        /// </summary>
        /// <param name="folderName">The folder name.</param>
        public UserInfoCollection LoadUsers(string folderName)
        {
            UserInfoCollection userCollection = new UserInfoCollection();

            DirectoryInfo dirInfo = new DirectoryInfo(folderName);
            DirectoryInfo[] folders = dirInfo.GetDirectories();

            foreach (DirectoryInfo folder in folders)
            {
                string xmlFile = Path.Combine(folder.FullName, "UserInfo.xml");
                // Only immediate subfolders are scanned. A UserInfo.xml there that fails to load
                // adds a null entry to the collection.
                if (File.Exists(xmlFile))
                    userCollection.Add(this.LoadUserInfo(xmlFile));
            }

            return userCollection;
        }

        /// <summary>
        /// Save user information
        /// </summary>
        public void SaveUserInfo()
        {
            string xmlFile = Path.Combine(UserSettingsProvider.LocalSettingsPath, "UserInfo.xml");

            // The old file is deleted before writing. Reading CurrentUser can create a default
            // profile, so a file is always produced.
            if (File.Exists(xmlFile))
                File.Delete(xmlFile);

            PersistenceUtil.SerializeToXml<UserInfo>(this.CurrentUser, xmlFile);
        }

        /// <summary>
        /// Save user information
        /// </summary>
        public void SaveUserInfo(UserInfo userInfo, string fileName)
        {
            PersistenceUtil.SerializeToXml<UserInfo>(userInfo, fileName);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Called with false, nothing is released, because the held profile is a managed
            // object.
            if (!disposing)
            {
                return;
            }

            if (_currentUser != null)
            {
                this._currentUser.Dispose();
                this._currentUser = null;
            }
        }

        /// <summary>
        /// Dispose used resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
