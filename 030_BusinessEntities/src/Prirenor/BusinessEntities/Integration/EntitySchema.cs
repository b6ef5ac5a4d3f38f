/*
 * Maps a row of ENTITYSCHEMA through LINQ to SQL attributes. Scalar columns are plain backed
 * properties, and RelatedInterfaceParameters lists the InterfaceParameter rows whose
 * IdEntitySchema matches this schema's Id.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.SqlTypes;

namespace Prirenor.BusinessEntities.Integration
{
    [Table(Name = "ENTITYSCHEMA")]
    public class EntitySchema
    {
        private int _id;
        private int _idEnt;
        private string _name;
        private string _description;
        private byte[] _xml;
        private bool? _default;
        private Guid _guid;
        private List<InterfaceParameter> _relatedInterfaceParameters = new List<InterfaceParameter>();

        [Column(Name = "idEntitySchema", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get => _id; set => _id = value; }
        [Column(Name = "idEnt")]
        public int IdEnt { get => _idEnt; set => _idEnt = value; }
        /// <summary>
        /// entSchName is mapped with CanBeNull = false, so Name is expected to hold a value when
        /// the row is saved.
        /// </summary>
        [Column(Name = "entSchName", CanBeNull = false)]
        public string Name { get => _name; set => _name = value; }
        [Column(Name = "entSchDescription")]
        public string Description { get => _description; set => _description = value; }
        [Column(Name = "entSchXml")]
        public byte[] Xml { get => _xml; set => _xml = value; }
        /// <summary>
        /// Nullable, so the column can hold true, false or NULL.
        /// </summary>
        [Column(Name = "entSchDefault")]
        public bool? Default { get => _default; set => _default = value; }
        [Column(Name = "guidEntitySchema")]
        public Guid Guid { get => _guid; set => _guid = value; }
        /// <summary>
        /// ThisKey is omitted, so the join uses this type's primary key Id. The list is created
        /// with the object and has no setter, so it is never null and callers share one instance.
        /// </summary>
        [Association(OtherKey = "IdEntitySchema")]
        public List<InterfaceParameter> RelatedInterfaceParameters { get => _relatedInterfaceParameters; }
    }
}
