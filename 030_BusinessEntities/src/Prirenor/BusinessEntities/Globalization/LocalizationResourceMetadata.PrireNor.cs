using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Globalization
{
    /// <summary>
    /// Mapping table LGMETADATA
    /// </summary>
    [Table(Name = "LGMETADATA")]
    public class LocalizationResourceMetadata
    {
        /// <summary>
        /// Id
        /// </summary>
        private int _id;
        /// <summary>
        /// The field name to translate
        /// </summary>
        private string _fieldName;
        /// <summary>
        /// Id Table to translate (PrireNor Core)
        /// </summary>
        private int _idPrirenorTable;
        /// <summary>
        /// Name to display from metadata
        /// </summary>
        private string _nameMetadata;
        /// <summary>
        /// The list starts empty, so Data is never null on a new instance unless the setter is
        /// given null.
        /// </summary>
        private List<LocalizationResourceMDData> data = new List<LocalizationResourceMDData>();

        /// <summary>
        /// LINQ to SQL needs a public parameterless constructor to build instances from rows.
        /// </summary>
        public LocalizationResourceMetadata()
        {
        }

        /// <summary>
        /// Id
        /// </summary>
        [Column(Name = "idLgMetadata", IsPrimaryKey = true)]
        public int Id
        {
            // Unlike the other localization tables, this Id is not marked IsDbGenerated. The
            // mapper sends whatever value is set, including 0 when left unset, so assign it before
            // insert.
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The field name to translate
        /// </summary>
        [Column(Name = "fieldName", CanBeNull = false)]
        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }

        /// <summary>
        /// Id Table to translate (PrireNor Core)
        /// </summary>
        [Column(Name = "idPrirenorTable")]
        public int IdPrirenorTable
        {
            // This is a plain int id with no Association, so the referenced table row is not
            // loaded with this object.
            get { return _idPrirenorTable; }
            set { _idPrirenorTable = value; }
        }

        /// <summary>
        /// Name to display from metadata
        /// </summary>
        [Column(Name = "nameMetadata", CanBeNull = false)]
        public string NameMetadata
        {
            get { return _nameMetadata; }
            set { _nameMetadata = value; }
        }

        /// <summary>
        /// Foreign Key - LocalizatinResourceMDData
        /// </summary>
        [Association(OtherKey = "idLgMetadata")]
        public List<LocalizationResourceMDData> Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }
    }
}
