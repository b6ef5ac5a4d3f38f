/*
 * Maps one row of BAPROJECT to a plain entity that LINQ to SQL fills and reads member by member.
 * It holds two XML-named payloads as strings and a zipped image bundle as raw bytes, with no logic
 * between members.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities
{
	#region BAPROJECT

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BAPROJECT")]
	public class PrireNorProject
	{
		#region Declarations

		private int _id;

		private string _extendedAttributesDefinition;

		private string _projectPreferences;

		private byte[] _headerFooterImagesZip;

		public PrireNorProject()
		{
		}

		#region Properties

		/// <summary>
		/// The database assigns idProject on insert and LINQ to SQL copies it back afterwards, so a
		/// value set here before saving is not what gets stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idProject", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// Declared with the Image column type although the member is a string. The preferences
		/// column below is declared the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "prjXmlExtAttDefinition", DbType="Image")]
		public string ExtendedAttributesDefinition
		{
			get
			{
				return this._extendedAttributesDefinition;
			}
			set
			{
				this._extendedAttributesDefinition = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "prjXmlProjectPreferences", DbType = "Image")]
		public string ProjectPreferences
		{
			get
			{
				return this._projectPreferences;
			}
			set
			{
				this._projectPreferences = value;
			}
		}

		/// <summary>
		/// Carries no DbType, so LINQ to SQL picks the column type from the byte array itself.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "prjHeaderFooterImagesZip")]
		public byte[] HeaderFooterImagesZip
		{
			get
			{
				return this._headerFooterImagesZip;
			}
			set
			{
				this._headerFooterImagesZip = value;
			}
		}
		#endregion
		#endregion
	}

	#endregion
}
