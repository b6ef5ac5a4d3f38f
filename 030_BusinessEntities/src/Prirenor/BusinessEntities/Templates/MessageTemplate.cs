/*
 * Maps a MESSAGETEMPLATE row for LINQ to SQL. The row holds a template type id, subject and body
 * text, names, an optional context entity and an optional link to a MessageTemplateBinding.
 * MessageTemplateCondition rows also carry both a template id and a binding id, so the
 * template-binding pair can be recorded here or per condition. Every property passes straight
 * through to its field.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace PrireNor.BusinessEntities.Templates
{
    [Table(Name = "MESSAGETEMPLATE")]
    public class MessageTemplate
    {
        #region Constructores

        public MessageTemplate()
        {

        }

        #endregion

        #region Atributos

        private Int32 _idMessageTemplate;
        /// <summary>
        /// IdTemplateType is non-nullable, so it reads 0 when unset. The context and binding ids
        /// below are nullable, so null marks their absence.
        /// </summary>
        private Int32 _idTemplateType;
        private String _templateSubject;
        private Guid _guid;
        private string _name;
        private string _displayName;
        private Int32? _idContextEnt;
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// Null means the template has no binding of its own.
        /// </summary>
        private Int32? _idMessageTemplateBinding;
        private String _templateBody;

        #endregion

        #region Propiedades

        /// <summary>
        /// The database generates this key on insert. It stays zero on a new template until
        /// SubmitChanges returns the value.
        /// </summary>
        [Column(Name = "idMessageTemplate", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 IdMessageTemplate
        {
            get { return _idMessageTemplate; }
            set { _idMessageTemplate = value; }
        }

        [Column(Name = "idTemplateType")]
        public Int32 IdTemplateType
        {
            get { return _idTemplateType; }
            set { _idTemplateType = value; }
        }

        /// <summary>
        /// Subject and body are free text. Nothing here fills in placeholders or limits their
        /// length.
        /// </summary>
        [Column(Name = "templateSubject")]
        public String TemplateSubject
        {
            get { return _templateSubject; }
            set { _templateSubject = value; }
        }

        [Column(Name = "guidMessageTemplate")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "msgTmpName")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Column(Name = "msgTmpDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "idContextEnt")]
        public Int32? IdContextEnt
        {
            get { return _idContextEnt; }
            set { _idContextEnt = value; }
        }

        /// <summary>
        /// Combined flags. A template that exists in development and is being deployed reads
        /// ExistsInDev | IsInDeploy, 1 + 4 = 5.
        /// </summary>
        [Column(Name = "dplyMessageTemplate")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        [Column(Name = "idMessageTemplateBinding")]
        public Int32? IdMessageTemplateBinding
        {
            get { return _idMessageTemplateBinding; }
            set { _idMessageTemplateBinding = value; }
        }

        [Column(Name = "templatebody")]
        public String TemplateBody
        {
            get { return _templateBody; }
            set { _templateBody = value; }
        }
        #endregion
    }
}
