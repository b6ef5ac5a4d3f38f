/*
 * Maps a MESSAGETEMPLATEBINDING row for LINQ to SQL. The row holds a named binding for a workflow,
 * a main XPath with optional CC and BCC XPaths, a switch for sending a copy to the current
 * assignee, and optional fact settings. The shared fields reuse the blb column names of
 * BIZLETTERBINDING, so name, display name, description and XPath match the letter binding one for
 * one.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace PrireNor.BusinessEntities.Templates
{
    [Table(Name = "MESSAGETEMPLATEBINDING")]
    public class MessageTemplateBinding
    {
        #region Constructores

        public MessageTemplateBinding()
        {

        }

        #endregion

        #region Atributos

        private Int32 _idMessageTemplateBinding;
        private String _name;
        private String _displayName;
        private String _description;
        private String _xPath;
        private Int32 _idWorkflow;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private string _ccxPath;
        private string _bCCXPath;
        /// <summary>
        /// These nullable bools have three states: true, false, and null for a row where the column
        /// holds no value. Callers must decide what null means before testing them.
        /// </summary>
        private Boolean? _sendCopyToCurAssignee;
        private Boolean? _factMode;
        /// <summary>
        /// This nullable id sits beside FactMode. The code does not tie the two together, so either
        /// can be set without the other.
        /// </summary>
        private Int32? _idFactEntity;

        #endregion

        #region Propiedades

        /// <summary>
        /// The database generates this key on insert. A new binding reads zero until SubmitChanges
        /// returns it.
        /// </summary>
        [Column(Name = "idMessageTemplateBinding", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 IdMessageTemplateBinding
        {
            get { return _idMessageTemplateBinding; }
            set { _idMessageTemplateBinding = value; }
        }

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
        /// CanBeNull = false marks the main XPath as non-nullable in the mapping only. The setter
        /// still takes null, and no XPath syntax is checked here.
        /// </summary>
        [Column(Name = "blbXPath", CanBeNull = false)]
        public String XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        [Column(Name = "idWorkflow")]
        public Int32 IdWorkflow
        {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        [Column(Name = "guidMessageTemplateBinding")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Combined flags. For example, ExistsInDev | ExistsInTest | ExistsInProd is 1 + 32 + 2 =
        /// 35.
        /// </summary>
        [Column(Name = "dplyMessageTemplateBinding")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// The CC and BCC XPaths are optional. Unlike XPath, they are mapped without CanBeNull =
        /// false, so null simply means no copy address path.
        /// </summary>
        [Column(Name = "blbCCXPath")]
        public String CCXPath
        {
            get { return _ccxPath; }
            set { _ccxPath = value; }
        }

        [Column(Name = "blbBCCXPath")]
        public String BCCXPath
        {
            get { return _bCCXPath; }
            set { _bCCXPath = value; }
        }

        [Column(Name = "sendCopyToCurAssignee")]
        public Boolean? SendCopyToCurAssignee
        {
            get { return _sendCopyToCurAssignee; }
            set { _sendCopyToCurAssignee = value; }
        }

        [Column(Name = "factMode")]
        public Boolean? FactMode
        {
            get { return _factMode; }
            set { _factMode = value; }
        }

        [Column(Name = "idFactEntity")]
        public Int32? IdFactEntity
        {
            get { return _idFactEntity; }
            set { _idFactEntity = value; }
        }
        #endregion
    }
}
