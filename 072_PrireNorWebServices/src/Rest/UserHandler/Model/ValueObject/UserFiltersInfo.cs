using System.Collections;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// User filter information
    /// </summary>
    public class UserFiltersInfo
    {
        #region Fields
        /// <summary>
        /// Area's identifier
        /// </summary>
        private ArrayList _areas;

        /// <summary>
        /// Location's identifier
        /// </summary>
        private ArrayList _locations;

        /// <summary>
        /// List of roles (indetifiers)
        /// </summary>
        private ArrayList _roles;

        /// <summary>
        /// List of skills (identifiers)
        /// </summary>
        private ArrayList _skills;

        /// <summary>
        /// List of positions (identifiers)
        /// </summary>
        private ArrayList _positions;

        /// <summary>
        /// If need only list of users
        /// </summary>
        private bool _onlyUserInfo;
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the list of areas.
        /// </summary>
        /// <value>The areas.</value>
        public ArrayList Areas
        {
            // Untyped list; each identifier is whatever object the caller added, so readers must
            // convert each element.
            get { return _areas; }
            set { _areas = value; }
        }

        /// <summary>
        /// Gets or sets the list of locations.
        /// </summary>
        /// <value>The locations.</value>
        public ArrayList Locations
        {
            get { return _locations; }
            set { _locations = value; }
        }

        /// <summary>
        /// Gets or sets the list of roles.
        /// </summary>
        /// <value>The roles.</value>
        public ArrayList Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        /// <summary>
        /// Gets or sets the list of skills.
        /// </summary>
        /// <value>The skills.</value>
        public ArrayList Skills
        {
            get { return _skills; }
            set { _skills = value; }
        }

        /// <summary>
        /// Gets or sets the list of positions.
        /// </summary>
        /// <value>The positions.</value>
        public ArrayList Positions
        {
            get { return _positions; }
            set { _positions = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [only user info].
        /// </summary>
        /// <value><c>true</c> if [only user info]; otherwise, <c>false</c>.</value>
        public bool OnlyUserInfo
        {
            // Defaults to false when not set.
            get { return _onlyUserInfo; }
            set { _onlyUserInfo = value; }
        }
        #endregion        

        #region Constructors

        /// <summary>
        /// Leaves all five lists null and OnlyUserInfo false, so readers must handle null lists as
        /// well as empty ones.
        /// </summary>
        public UserFiltersInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserFiltersInfo" /> class.
        /// </summary>
        /// <param name="areas">The areas.</param>
        /// <param name="locations">The locations.</param>
        /// <param name="roles">The roles.</param>
        /// <param name="skills">The skills.</param>
        /// <param name="positions">The positions.</param>
        /// <param name="onlyUserInfo">if set to <c>true</c> [only user info].</param>
        public UserFiltersInfo(ArrayList areas, ArrayList locations, ArrayList roles, ArrayList skills, ArrayList positions, bool onlyUserInfo)
        {
            // The lists are stored by reference, not copied, so later changes by the caller show
            // through.
            this.Areas = areas;
            this.Locations = locations;
            this.Roles = roles;
            this.Skills = skills;
            this.Positions = positions;
            this.OnlyUserInfo = onlyUserInfo;
        }

        #endregion
    }
}
