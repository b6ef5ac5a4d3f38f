/*
 * Maps ORG, an organization row with a generated integer key, a name and a Guid; unlike most
 * entities here it has no deployment state column.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Organization
{
    [Table(Name = "ORG")]
    public class Organization
    {
        /// <summary>
        /// The database fills this on insert because idOrg is IsDbGenerated.
        /// </summary>
        private int _id;
        private string _name;

        private Guid _guid;

        /// <summary>
        /// Identity
        /// </summary>
        [Column(Name = "idOrg", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        [Column(Name = "orgName")]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gui of the organization
        /// </summary>
        [Column(Name = "guidOrganization")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
    }
}
