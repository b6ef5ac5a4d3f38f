/*
 * Maps a BIZLETTERCONDITION row for LINQ to SQL. It ties one Letter (IdLetter) to one
 * LetterBinding (IdLetterBinding) with an optional Rule id, and it holds only ids, with no
 * navigation objects.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Templates
{
    [Table(Name = "BIZLETTERCONDITION")]
    public class LetterCondition
    {
        #region Constructores

        public LetterCondition()
        {

        }

        #endregion

        #region Atributos

        private Int32 _idLetterCondition;
        /// <summary>
        /// Only the rule id is nullable. A condition without a rule stores null, while the letter
        /// and binding ids are required ints that read 0 when unset.
        /// </summary>
        private Int32? _idRule;
        private Int32 _idLetter;
        private Int32 _idLetterBinding;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;

        #endregion

        #region Propiedades

        /// <summary>
        /// The database generates this key on insert, and it reads zero until SubmitChanges returns
        /// it.
        /// </summary>
        [Column(Name = "idBizLetterCondition", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 IdLetterCondition
        {
            get { return _idLetterCondition; }
            set { _idLetterCondition = value; }
        }

        [Column(Name = "idRule")]
        public Int32? IdRule
        {
            get { return _idRule; }
            set { _idRule = value; }
        }

        [Column(Name = "idBizLetter")]
        public Int32 IdLetter
        {
            get { return _idLetter; }
            set { _idLetter = value; }
        }

        [Column(Name = "idBizLetterBinding")]
        public Int32 IdLetterBinding
        {
            get { return _idLetterBinding; }
            set { _idLetterBinding = value; }
        }

        [Column(Name = "guidBizLetterCondition")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Combined flags, for example ExistsInStag | CurrEnvIsStag, which is 64 + 256 = 320.
        /// </summary>
        [Column(Name = "dplyBizLetterCondition")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        #endregion
    }
}
