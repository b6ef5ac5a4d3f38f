/*
 * Maps a BATESTASSERTIONDETAIL row for LINQ to SQL: one expression within an assertion, tied to a
 * task, with an optional order, a Guid and a deployment value.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Testing
{

    [Table(Name = "BATESTASSERTIONDETAIL")]
    public class AssertionDetail
    {
        #region Attributes
        /// <summary>
        /// Each default(...) initializer gives its field the value the runtime would assign anyway:
        /// zero for the ints, and null for the string and for the nullable order.
        /// </summary>
        private Int32 _id = default(Int32);
        private Int32 _idAssertion = default(Int32);
        private Int32 _idTask = default(Int32);
        private String _expression = default(String);
        /// <summary>
        /// A null order leaves the detail without a position, so code that sorts details must
        /// decide where nulls go.
        /// </summary>
        private Int32? _assertionOrder = default(Int32?);
        private Guid _guid = default(Guid);
        /// <summary>
        /// The deployment value is kept as a plain Int32, not as MetadataDeploymentState, so
        /// reading it as flags needs a cast. Casting 3 gives ExistsInDev | ExistsInProd.
        /// </summary>
        private Int32 _deployment = default(Int32);
        #endregion

        #region Properties

        /// <summary>
        /// The database generates this key on insert, and it stays zero until SubmitChanges returns
        /// it.
        /// </summary>
        [Column(Name = "idAssertionDetail", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idAssertion")]
        public Int32 IdAssertion
        {
            get { return _idAssertion; }
            set { _idAssertion = value; }
        }

        [Column(Name = "idTask")]
        public Int32 IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        [Column(Name = "Expression")]
        public String Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        [Column(Name = "AssertionOrder")]
        public Int32? AssertionOrder
        {
            get { return _assertionOrder; }
            set { _assertionOrder = value; }
        }

        [Column(Name = "guidAssertionDetail")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyAssertionDetail")]
        public Int32 Deployment
        {
            get { return _deployment; }
            set { _deployment = value; }
        }

        #endregion

    }
}
