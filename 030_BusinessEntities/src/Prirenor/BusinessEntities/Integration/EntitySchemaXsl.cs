/*
 * Maps a row of ENTITYSCHEMAXSL through LINQ to SQL attributes. The row holds an XSL file as bytes
 * together with an idEntitySchema value, the same column name EntitySchema uses as its key. Two
 * InterfaceParameter lists collect the parameters that point at this XSL, one for input and one
 * for output.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.SqlTypes;

namespace Prirenor.BusinessEntities.Integration
{
    [Table(Name = "ENTITYSCHEMAXSL")]
    public class EntitySchemaXSL
    {
        private int _id;
        private int _idEntitySchema;
        private string _name;
        private string _description;
        private byte[] _file;
        private int _direction;
        private Guid _guid;
        /// <summary>
        /// Both lists are created with the object and exposed without setters, so they are never
        /// null and every caller works on the same instance.
        /// </summary>
        private List<InterfaceParameter> _relatedInputParameters = new List<InterfaceParameter>();
        private List<InterfaceParameter> _relatedOutputParameters = new List<InterfaceParameter>();

        /// <summary>
        /// The database assigns this value on insert, so it stays 0 on a new object until it is
        /// saved.
        /// </summary>
        [Column(Name = "idEntitySchemaXsl", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get => _id; set => _id = value; }
        [Column(Name = "idEntitySchema")]
        public int IdEntitySchema { get => _idEntitySchema; set => _idEntitySchema = value; }
        [Column(Name = "xslName", CanBeNull = false)]
        public string Name { get => _name; set => _name = value; }
        [Column(Name = "xslDescription")]
        public string Description { get => _description; set => _description = value; }
        /// <summary>
        /// Holds the XSL content as raw bytes; this class applies no encoding or parsing.
        /// </summary>
        [Column(Name = "xslFile")]
        public byte[] File { get => _file; set => _file = value; }
        [Column(Name = "xslDirection")]
        public int Direction { get => _direction; set => _direction = value; }
        [Column(Name = "guidEntitySchemaXsl")]
        public Guid Guid { get => _guid; set => _guid = value; }
        /// <summary>
        /// Output parameters join on IdEntitySchemaXslOut, input parameters on IdEntitySchemaXslIn,
        /// both against this XSL's Id.
        /// </summary>
        [Association(OtherKey = "IdEntitySchemaXslOut")]
        public List<InterfaceParameter> RelatedOutputParameters { get => _relatedOutputParameters; }

        [Association(OtherKey = "IdEntitySchemaXslIn")]
        public List<InterfaceParameter> RelatedInputParameters { get => _relatedInputParameters; }
    }
}
