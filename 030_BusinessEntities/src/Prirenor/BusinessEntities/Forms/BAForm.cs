/*
 * Maps one row of the BAFORM table to an object through LINQ to SQL attributes, so a DataContext
 * can read and write forms without hand-written SQL. Every property only stores and returns its
 * backing field, with no validation or change notification, so all mapping rules live in the
 * attributes. Renders links the form to its BARender rows through an association keyed on
 * idBAForm.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Forms
{
    #region BAForm

    [Table(Name = "BAFORM")]
    public class BAForm
    {
        #region Atributes

        private int _id;
        private string _frmName;
        private int? _idEntity;
        private int? _idScopeDef;
        private string _frmDisplayName;
        private string _frmDescription;
        private bool _isAdministrable;
        private bool _isReusable;
        private string _xmlDefinition;
        private Guid _guid;
        /// <summary>
        /// Starts as an empty list, so renders can be added to a new form before anything is
        /// loaded; the setter replaces the whole list rather than merging into it.
        /// </summary>
        private List<BARender> _renders = new List<BARender>();

        #endregion Atributes

        #region Properties

        /// <summary>
        /// Id is the primary key but is not marked database-generated, so the caller must assign a
        /// unique value before inserting, and LINQ to SQL sends whatever value is set.
        /// </summary>
        [Column(Name = "idBAForm", IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Declared CanBeNull = false, as is XmlDefinition, so both must be assigned before the
        /// form is submitted.
        /// </summary>
        [Column(Name = "frmName", CanBeNull = false)]
        public string Name
        {
            get { return _frmName; }
            set { _frmName = value; }
        }

        [Column(Name = "idEnt")]
        public int? IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        [Column(Name = "idScopeDef")]
        public int? IdScopeDefinition
        {
            get { return _idScopeDef; }
            set { _idScopeDef = value; }
        }

        [Column(Name = "frmDisplayName")]
        public string DisplayName
        {
            get { return _frmDisplayName; }
            set { _frmDisplayName = value; }
        }

        [Column(Name = "frmDescription")]
        public string Description
        {
            get { return _frmDescription; }
            set { _frmDescription = value; }
        }

        [Column(Name = "IsAdministrable")]
        public bool IsAdministrable
        {
            get { return _isAdministrable; }
            set { _isAdministrable = value; }
        }

        [Column(Name = "IsReusable")]
        public bool IsReusable
        {
            get { return _isReusable; }
            set { _isReusable = value; }
        }

        [Column(Name = "xmlDefinition", CanBeNull = false)]
        public string XmlDefinition
        {
            get { return _xmlDefinition; }
            set { _xmlDefinition = value; }
        }

        [Column(Name = "guidForm")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Association(OtherKey = "idBAForm")]
        public List<BARender> Renders
        {
            get { return _renders; }
            set { _renders = value; }
        }

        #endregion Properties
    }
    #endregion BAForm
}
