using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Processes;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Represents a presentation action
    /// </summary>
    [Table(Name = "BAPRESACTION")]
    public class PresentationAction
    {
        private int _id;
        private int _idWorkflow;
        /// <summary>
        /// This refers to a diagram element by Guid and not by a database id, so it carries no
        /// foreign-key association.
        /// </summary>
        private Guid _elementId;
        /// <summary>
        /// A null means the action is not bound to any extended attribute.
        /// </summary>
        private Guid? _extendedAttributeId;
        /// <summary>
        /// Type and ValueType are raw ints. This type does not define what their values mean.
        /// </summary>
        private int _type;
        private string _value;
        private int _valueType;
        /// <summary>
        /// This holds the whole file content in memory whenever the row is loaded. It can be null
        /// when there is no file.
        /// </summary>
        private byte[] _file;

        /// <summary>
        /// Every new instance, including one the data context builds when it loads a row, gets a
        /// fresh Guid first. For loaded rows, the mapped column then overwrites it.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// This is resolved through IdWorkflow. It is null until loaded, or when no workflow has
        /// that id.
        /// </summary>
        private Workflow _workflow;

        public PresentationAction()
        {
        }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idPresAction", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the workflow id
        /// </summary>
        [Column(Name = "idWorkflow")]
        public int IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Gets or sets the element id
        /// </summary>
        [Column(Name = "elementId")]
        public Guid ElementId
        {
            get { return _elementId; }
            set { _elementId = value; }
        }

        /// <summary>
        /// Gets or sets the extended attribute reference instance object
        /// </summary>
        [Column(Name = "extAttId")]
        public Guid? ExtendedAttributeId
        {
            get { return _extendedAttributeId; }
            set { _extendedAttributeId = value; }
        }

        /// <summary>
        /// Gets or sets the type
        /// </summary>
        [Column(Name = "presActionType")]
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        [Column(Name = "presActionValue")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets the value type
        /// </summary>
        [Column(Name = "presActionValueType")]
        public int ValueType
        {
            get { return _valueType; }
            set { _valueType = value; }
        }

        /// <summary>
        /// Gets or sets the file
        /// </summary>
        [Column(Name = "presActionFile")]
        public byte[] File
        {
            get { return _file; }
            set { _file = value; }
        }

        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidBAPresAction")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the workflow
        /// </summary>
        [Association(ThisKey = "IdWorkflow", OtherKey = "Id")]
        public Workflow Workflow
        {
            get { return _workflow; }
            set { _workflow = value; }
        }
    }
}
