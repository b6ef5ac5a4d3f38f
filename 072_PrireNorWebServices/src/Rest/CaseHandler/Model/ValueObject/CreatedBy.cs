namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    /// <summary>
    /// Creator details shown in CaseSummary.
    /// </summary>
    public class CreatedBy
    {
        private string _domain;

        /// <summary>
        /// The _id
        /// </summary>
        private int _Id;

        /// <summary>
        /// The _name
        /// </summary>
        private string _Name;

        /// <summary>
        /// The _user name
        /// </summary>
        private string _userName;

        /// <summary>
        /// Not set by the three-argument constructor, so Domain stays null unless assigned.
        /// </summary>
        public string Domain
        {
            get { return this._domain; }
            set { this._domain = value; }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id { get => this._Id; set => this._Id = value; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get => this._Name; set => this._Name = value; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get => this._userName; set => this._userName = value; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CreatedBy"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="id">The id.</param>
        public CreatedBy(string name, string userName, int id)
        {
            // Assigned as given; null or empty names are not checked.
            this.Name = name;
            this.UserName = userName;
            this.Id = id;
        }

        /// <summary>Initializes a new instance of the <see cref="CreatedBy" /> class.</summary>
        public CreatedBy()
        {
        }
    }
}
