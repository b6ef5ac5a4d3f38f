/*
 * Maps a BATESTPATH row for LINQ to SQL: a pairing of a test case and a task, with a Guid and a
 * deployment value.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Testing
{

    [Table(Name = "BATESTPATH")]
    public class Path
    {
        #region Attributes
        /// <summary>
        /// These fields have no initializers, so the ints start at zero. Id stays zero until the
        /// database generates it on insert.
        /// </summary>
        private Int32 _id;
        private Int32 _idTestCase;
        private Int32 _idTask;
        private Guid _guid;
        private Int32 _deployment;
        #endregion

        #region Properties

        [Column(Name = "idBATestPath", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idTestCase")]
        public Int32 IdTestCase
        {
            get { return _idTestCase; }
            set { _idTestCase = value; }
        }

        [Column(Name = "idTask")]
        public Int32 IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        [Column(Name = "guidBATestPath")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// The deployment value is stored as a plain Int32 rather than as the flags enum, so
        /// reading its flags requires a cast.
        /// </summary>
        [Column(Name = "dplyBATestPath")]
        public Int32 Deployment
        {
            get { return _deployment; }
            set { _deployment = value; }
        }

        #endregion

    }
}
