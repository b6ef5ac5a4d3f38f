/*
 * Pairs a user value object with a workflow class summary; UserResponseInfo returns a list of
 * these pairs in LstDefaultUsers.
 */
using Prirenor.BusinessEntities.Processes;
using PrireNor.Web.Services.Rest.Base;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    public class DefaultWFClassUser
    {
        #region Fields
        private UserVO _user;
        private WorkflowClassSummary _wfClass; 
        #endregion

        #region Properties

        public UserVO User
        {
            get { return _user; }
            set { _user = value; }
        }

        public WorkflowClassSummary WfClass
        {
            get { return _wfClass; }
            set { _wfClass = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves both references null until the setters fill them.
        /// </summary>
        public DefaultWFClassUser()
        {
        }

        /// <summary>
        /// Stores both arguments as given, with no null check, so either half of the pair may be
        /// null.
        /// </summary>
        public DefaultWFClassUser(UserVO user, WorkflowClassSummary wfClass)
        {
            this.User = user;
            this.WfClass = wfClass;
        }

        #endregion       

    }
}
