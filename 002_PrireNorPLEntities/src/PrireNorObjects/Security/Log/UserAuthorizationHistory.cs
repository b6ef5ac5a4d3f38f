using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Log
{
    /// <summary>
    /// Class that represents the table UserAuthHistory.
    /// Stores information from last password used.
    /// </summary>
    [TableAttribute("UserAuthHistory", TableContentType.Log)]
    public abstract class UserAuthorizationHistory
    {
        /// <summary>
        /// Identifier.
        /// </summary>
        [TypeColumn("Id")]
        [ColumnAttribute("idUserAuthHistiory", CanBeNull = false)]
        public abstract int idUserAuthHistiory { get; set; }

        /// <summary>
        /// User name of user who has an history.
        /// </summary>
        [ColumnAttribute("userName", CanBeNull = false)]
        public abstract string userName { get; set; }

        /// <summary>
        /// Basic field to query history faster.
        /// </summary>
        [ColumnAttribute("passwordOrder", CanBeNull = false)]
        public abstract int passwordOrder { get; set; }

        /// <summary>
        /// User password
        /// </summary>
        [ColumnAttribute("password", CanBeNull = false)]
        public abstract string password { get; set; }
    }
}
