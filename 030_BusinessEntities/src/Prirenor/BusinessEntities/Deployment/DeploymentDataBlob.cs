/*
 * Maps one row of the BADPLYDATABLOBS table through LINQ to SQL attributes: a database-generated
 * integer key and one binary content column.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLYDATABLOBS")]
	public class DeploymentDataBlob
	{

		#region Private members
		private int _id;
		private byte[] _content;
		#endregion

		#region Getters and Setters
		
		/// <summary>
		/// IsDbGenerated tells LINQ to SQL to leave this column out of the insert and read the
		/// database's value back afterwards.
		/// </summary>
		[Column(Name = "idDplyDataBlob", IsDbGenerated = true,IsPrimaryKey=true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

		[Column(Name = "bContents")]
        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }
        #endregion

	}
}
