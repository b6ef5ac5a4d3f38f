using System;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Object that contains information to lock a process
    /// </summary>
    [Serializable()]
    public class LockInfo : PrireNor.PM.BusinessEntities.Common.ICopiable, System.ICloneable
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public LockInfo()
        {
            // A new object starts unlocked, stamped with the current time and the current user.
            this.IsLocked = false;
            this.LockDate = DateTime.Now;
            this.UserName = UserInfo.CurrentUserName;
        }

        /// <summary>
        /// Constructor which receives user name,
        /// </summary>
        /// <param name="isLocked">whether the process is locked</param>
        /// <param name="lockDate">date of the lock</param>
        /// <param name="userName">new user name to save this information</param>
        public LockInfo(bool isLocked, DateTime lockDate, string userName)
        {
            this.IsLocked = isLocked;
            this.LockDate = lockDate;
            this.UserName = userName;
        }
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="prototype">existing instance</param>
        public LockInfo(LockInfo prototype)
        {
            // A null prototype leaves the default values for IsLocked, LockDate and UserName. This
            // constructor does not run the default constructor.
            this.CopyFrom(prototype);
        }

        /// <summary>
        /// Is Locked property
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Lock date
        /// </summary>
        public DateTime LockDate { get; set; }

        /// <summary>
        /// Lock user
        /// </summary>
        public string UserName { get; set; }

        #region ICopiable Members

        /// <summary>
        /// Copy from method
        /// </summary>
        /// <param name="obj">Object from which the current object will be copied</param>
        public void CopyFrom(object obj)
        {
            LockInfo li = obj as LockInfo;
            if (li != null)
            {
                IsLocked = li.IsLocked;
                LockDate = li.LockDate;
                UserName = li.UserName;
            }
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Clones current lock info
        /// </summary>
        /// <returns>New instance of this object</returns>
        public object Clone()
        {
            return new LockInfo(this);
        }
        #endregion

        /// <summary>
        /// Returns a boolean indicating if this object is locked to
        /// current user
        /// </summary>
        public bool IsLockedToMe()
        {
            // The user name match ignores case. A lock held by any other user gives false.
            return IsLocked && 
                String.Compare(this.UserName, UserInfo.CurrentUserName, true) == 0;
        }

        /// <summary>
        /// Loads the lock information from string
        /// </summary>
        /// <param name="lockInfo">string to load lock information</param>
        public void LoadFromString(string lockInfo)
        {
            // The expected format is "flag|user|date", the same as ToString writes. A value with
            // fewer than three parts throws IndexOutOfRangeException, and a null value throws
            // NullReferenceException.
            string[] ssArr = lockInfo.Split('|');
            // Only "1" means locked. For example, "1|jdoe|..." gives true, and "0" or any other
            // text gives false.
            this.IsLocked = String.Compare(ssArr[0], "1") == 0 ? true : false;
            // A user name that contains '|' would move the date into a different position, so the
            // round trip only works for names without it.
            this.UserName = ssArr[1];
            this.LockDate = XmlConvert.ToDateTime(ssArr[2],XmlDateTimeSerializationMode.Local);
        }

        /// <summary>
        /// Returns a string which represents the current lock info
        /// </summary>
        /// <returns>string which represents the lock information</returns>
        public override string ToString()
        {
            // Without a user name, the pipe format is not written, and LoadFromString cannot read
            // the result.
            if (!String.IsNullOrEmpty(this.UserName))
            {
                // The flag is written as 1 or 0. The date is written in XML format in local time,
                // for example "1|jdoe|2000-01-01T10:00:00+01:00".
                return String.Format("{0}|{1}|{2}",
                    Convert.ToInt64(this.IsLocked).ToString(),
                    this.UserName,
                    XmlConvert.ToString(this.LockDate, XmlDateTimeSerializationMode.Local));
            }
            else
            {
                return base.ToString();
            }
        }
    }
}
