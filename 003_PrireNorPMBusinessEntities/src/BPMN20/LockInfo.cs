/*
 * Records whether an item is locked, by whom and since when, and converts that record to and from
 * a pipe-separated text form. The parameterless constructor fills in an unlocked record stamped
 * with the current local time and the current user. The other constructors take explicit values or
 * copy another LockInfo. ToString writes the form that LoadFromString reads back.
 */
using System;

using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.Common;

using System.Xml;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable]
    public class LockInfo : ICopiable, ICloneable
    {
        #region Constructors

        public LockInfo()
        {
            this.IsLocked = false;
            this.LockDate = DateTime.Now;
            this.UserName = UserInfo.CurrentUserName;
        }

        public LockInfo(bool isLocked, DateTime lockDate, string userName)
        {
            this.IsLocked = isLocked;
            this.LockDate = lockDate;
            this.UserName = userName;
        }


        public LockInfo(LockInfo prototype)
        {
            // CopyFrom ignores anything that isn't a LockInfo, so a null prototype leaves all
            // three properties at their type defaults.
            this.CopyFrom(prototype);
        }
        #endregion

        #region Properties

        public bool IsLocked
        {
            get;
            set;
        }

        public DateTime LockDate
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        #endregion

        #region ICopiable Members

        public void CopyFrom(object obj)
        {
            LockInfo prototype = obj as LockInfo;
            if (prototype != null)
            {
                this.IsLocked = prototype.IsLocked;
                this.LockDate = prototype.LockDate;
                this.UserName = prototype.UserName;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new LockInfo(this);
        }

        #endregion

        /// <summary>
        /// Check if locked to the current user
        /// </summary>
        /// <returns></returns>
        public bool IsLockedToMe()
        {
            // The user name match ignores case, so "Admin" and "admin" count as the same user. An
            // unlocked record never matches.
            return (this.IsLocked && string.Compare(this.UserName, UserInfo.CurrentUserName, true) == 0);
        }

        /// <summary>
        /// LoadFromString
        /// </summary>
        /// <param name="lockInfo"></param>
        public void LoadFromString(string lockInfo)
        {
            // Expects three fields: a flag, a user name and an XML-format date. Only the exact
            // text "1" means locked, and "0" or any other flag value reads as unlocked.
            string[] paramsArr = lockInfo.Split(new char[]{'|'});
            IsLocked = (string.Compare(paramsArr[0], "1") == 0);
            UserName = paramsArr[1];
            LockDate = XmlConvert.ToDateTime(paramsArr[2], XmlDateTimeSerializationMode.Local);
        }

        /// <summary>
        /// ToString (for string coversion)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {   
            // With a null or empty user name no lock string is produced, and the default object
            // text is returned instead.
            if (!string.IsNullOrEmpty(UserName))
            {  
                return string.Format("{0}|{1}|{2}",
                    Convert.ToInt64(IsLocked).ToString(), // 0 is un-locked and 1 is locked
                    UserName,
                    XmlConvert.ToString(LockDate, XmlDateTimeSerializationMode.Local)
                );
            }

            return base.ToString();
        }
    }
}
