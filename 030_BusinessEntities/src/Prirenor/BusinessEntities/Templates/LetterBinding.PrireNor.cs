/*
 * Maps a BIZLETTERBINDING row for LINQ to SQL: a named binding with an XPath string and the id of
 * the workflow it belongs to. LetterCondition rows point at it through their IdLetterBinding,
 * together with a letter and an optional rule.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace PrireNor.BusinessEntities.Templates
{
    [Table(Name = "BIZLETTERBINDING")]
    public class LetterBinding
    {
        #region Constructores

        public LetterBinding()
        {

        }

        #endregion

        #region Atributos

        private Int32 _idLetterBinding;
        private String _name;
        private String _displayName;
        private String _description;
        private String _xPath;
        private Guid _guid;
        private Int32 _idWorkflow;
        private MetadataDeploymentState _deploymentState;

        #endregion

        #region Propiedades

        /// <summary>
        /// The database generates this key on insert. A new binding reads zero until SubmitChanges
        /// brings the value back.
        /// </summary>
        [Column(Name = "idBizLetterBinding", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 IdLetterBinding
        {
            get { return _idLetterBinding; }
            set { _idLetterBinding = value; }
        }

        /// <summary>
        /// CanBeNull = false applies to the mapping, not to the setter, which takes null without
        /// complaint.
        /// </summary>
        [Column(Name = "blbName", CanBeNull = false)]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name = "blbDisplayName")]
        public String DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "blbDescription")]
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// The XPath is stored only as text. Nothing in this class parses or checks it, and the
        /// setter accepts null even though the column is mapped as non-nullable.
        /// </summary>
        [Column(Name = "blbXPath", CanBeNull = false)]
        public String XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        [Column(Name = "guidBizLetterBinding")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// IdWorkflow is a non-nullable int, so a binding whose workflow was never set reads
        /// workflow 0.
        /// </summary>
        [Column(Name = "idWorkflow")]
        public Int32 IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Holds MetadataDeploymentState flags. IsInDeploy | CurrEnvIsDev, for example, is 4 + 8 =
        /// 12.
        /// </summary>
        [Column(Name = "dplyBizLetterBinding")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        #endregion
    }
}
