/*
 * Maps a MESSAGETEMPLATECONDITION row for LINQ to SQL. It links one MessageTemplate and one
 * MessageTemplateBinding under an optional Rule id, the same shape LetterCondition uses for
 * letters, and it carries ids only.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Templates
{
    [Table(Name = "MESSAGETEMPLATECONDITION")]
    public class MessageTemplateCondition
    {
        #region Constructores

        public MessageTemplateCondition()
        {

        }

        #endregion

        #region Atributos

        private Int32 _idMessageTemplateCondition;
        /// <summary>
        /// The rule id is nullable, so a condition can exist without a rule. The template and
        /// binding ids are required and read 0 when unset.
        /// </summary>
        private Int32? _idRule;
        private Int32 _idMessageTemplate;
        private Int32 _idMessageTemplateBinding;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        #endregion

        #region Propiedades

        /// <summary>
        /// The database generates this key on insert. It reads zero on a new condition until
        /// SubmitChanges returns the value.
        /// </summary>
        [Column(Name = "idMessageTemplateCondition", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 IdMessageTemplateCondition
        {
            get { return _idMessageTemplateCondition; }
            set { _idMessageTemplateCondition = value; }
        }

        [Column(Name = "idRule")]
        public Int32? IdRule
        {
            get { return _idRule; }
            set { _idRule = value; }
        }

        [Column(Name = "idMessageTemplate")]
        public Int32 IdMessageTemplate
        {
            get { return _idMessageTemplate; }
            set { _idMessageTemplate = value; }
        }

        [Column(Name = "idMessageTemplateBinding")]
        public Int32 IdMessageTemplateBinding
        {
            get { return _idMessageTemplateBinding; }
            set { _idMessageTemplateBinding = value; }
        }

        [Column(Name = "guidMessageTemplateCondition")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Combined flags. A condition published in production reads ExistsInProd | Published, 2 +
        /// 512 = 514.
        /// </summary>
        [Column(Name = "dplyMessageTemplateCondition")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        #endregion
    }
}
