/*
 * Pairs a UserMode value with a display name and holds the two with no further logic.
 */
using PrireNor.PM.BusinessEntities.UI.Common;

namespace PrireNor.PM.UI.Controls.ModelerOptions
{
    public class UserModeValue
    {
        #region Variables
        UserMode _userModeID;
        string _userModeName;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves UserModeID at its default value and UserModeName null until they are set.
        /// </summary>
        public UserModeValue()
        {
        }
        public UserModeValue(UserMode UserModeID, string UserModeName)
        {
            this.UserModeID = UserModeID;
            this.UserModeName = UserModeName;
        }

        #endregion

        #region Properties
        public UserMode UserModeID
        {
            get { return _userModeID; }
            set { _userModeID = value; }
        }

        public string UserModeName
        {
            get { return _userModeName; }
            set { _userModeName = value; }
        }
        #endregion
    }
}
