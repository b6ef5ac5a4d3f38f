/*
 * Maps a BATESTCASETASK row for LINQ to SQL. The row links a test case to a task and carries XML
 * text about entities.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Testing
{

    [Table(Name = "BATESTCASETASK")]
    public class CaseTask
    {
        #region Attributes
        private Int32 _id = default(Int32);
        private Int32 _idTestCase = default(Int32);
        private Int32 _idTask = default(Int32);
        /// <summary>
        /// The XML is held as a raw string. Nothing here parses or validates it, and it starts as
        /// null.
        /// </summary>
        private String _xmlEntityInfo = default(String);
        private Guid _guid = default(Guid);
        /// <summary>
        /// The deployment value is a plain Int32. Casting it to MetadataDeploymentState reads it as
        /// flags, so 9 becomes ExistsInDev | CurrEnvIsDev.
        /// </summary>
        private Int32 _deployment = default(Int32);
        #endregion

        #region Properties

        /// <summary>
        /// The database generates this key on insert, and it reads zero until SubmitChanges returns
        /// it.
        /// </summary>
        [Column(Name = "idBaTestCaseTask", IsPrimaryKey = true, IsDbGenerated = true)]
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

        [Column(Name = "xmlEntityInfo")]
        public String XmlEntityInfo
        {
            get { return _xmlEntityInfo; }
            set { _xmlEntityInfo = value; }
        }

        [Column(Name = "guidBaTestCaseTask")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyBaTestCaseTask")]
        public Int32 Deployment
        {
            get { return _deployment; }
            set { _deployment = value; }
        }

        #endregion

    }
}
