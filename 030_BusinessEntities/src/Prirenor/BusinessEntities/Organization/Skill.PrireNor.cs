/*
 * Maps SKILL, a row with a generated key, name, display name, description and Guid. None of its
 * string columns is declared CanBeNull = false, so LINQ to SQL accepts null for each, and the
 * class has no deployment state column.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Organization
{
    /// <summary>
    /// Table Entity
    /// </summary>
    [Table(Name = "SKILL")]
    public class Skill
    {
        private int _id;
        private string _name;

        private Guid _guid;

        private string _displayName;

        private string _description;

        /// <summary>
        /// Identity
        /// </summary>
        [Column(Name = "idSkill", IsDbGenerated = true, IsPrimaryKey = true)]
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

        [Column(Name = "skillName")]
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
        /// guid
        /// </summary>
        [Column(Name = "guidSkill")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// DisplayName and Name are separate columns; nothing here derives one from the other, so
        /// each must be set on its own.
        /// </summary>
        [Column(Name = "skillDisplayName")]
        public string DisplayName
        {
            get
            {
                return _displayName;
            }

            set
            {
                _displayName = value;
            }
        }

        [Column(Name = "skillDescription")]
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
            }
        }
    }
}
