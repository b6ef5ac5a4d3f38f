using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
    /// <summary>
    /// Provides structure for storing information on a QueryForm.
    /// </summary>
    [Table("QueryForm", TableContentType.Metadata)]
    public abstract class QueryForm
    {
        #region Properties

        /// <summary>
        /// Gets the internal identifier of the Query form.
        /// </summary>
        [Column("idQueryForm", CanBeNull = false), TypeColumn("Id")]
        public abstract int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the system name of the Query Form
        /// </summary>
        [Column("qfName", CanBeNull = false), TypeColumn("Name")]
        public abstract string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display name of the Query Form.
        /// </summary>
        [Column("qfDisplayName", CanBeNull = false)]
        public abstract string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description of the Query Form.
        /// </summary>
        [Column("qfDescription")]
        public abstract string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the help text of the Query Form.
        /// </summary>
        [Column("qfHelpText")]
        public abstract string HelpText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the form that defines the QueryForm.
        /// </summary>
        [Column("idForm", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract Form Form
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the QueryForm applies to all applications or only the 
        /// one configured for.
        /// </summary>		
        [Column("qfAllAppsSearch", CanBeNull = false)]
        public abstract bool AllAppsSearch
        {
            get;
            set;
        }

        /// <summary>
        /// Guid for the current object
        /// </summary>
        [Column("guidQueryForm", CanBeNull = false), TypeColumn("Guid")]
        public abstract System.Guid Guid
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates the state of deployment of the QueryForm.
        /// </summary>
        [Column("dplyQueryForm", CanBeNull = false)]
        public abstract int DeploymentState
        {
            get;
            set;
        }

        #endregion

    }
}
