/*
 * Maps BASIMPLESMARTFOLDERFILTERS rows, each attaching a field id, an XPath string and a value to
 * a simple smart folder. The Delete flag is not mapped, so it exists only in memory.
 * SmartFolderDefinition holds a list of these filters next to the folder itself.
 */
using System.Xml.XPath;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Security;

namespace PrireNor.BusinessEntities.SmartFolders
{
	[Table(Name = "BASIMPLESMARTFOLDERFILTERS")]
	public class SimpleSmartFolderFilter
	{
		#region Private Attributes

		private int _idSimpleSmartFolderFilter;
		private int _idSimpleSmartFolder;
		private int _idField;
		private string _xPath;
		private string _value;
		private bool _delete;

		#endregion

		#region Public Properties

		/// <summary>
		/// The database does not generate this key. The value passed to a constructor or setter is
		/// the one inserted, so callers choose it.
		/// </summary>
		[Column(Name = "IDSIMPLEFOLDERFILTER", IsDbGenerated = false, IsPrimaryKey = true)]
		public int IdSimpleSmartFolderFilter
		{
			get
			{
				return _idSimpleSmartFolderFilter;
			}
			set
			{
				_idSimpleSmartFolderFilter = value;
			}
		}

		[Column(Name = "IDSIMPLEFOLDER")]
		public int IdSimpleSmartFolder
		{
			get
			{
				return _idSimpleSmartFolder;
			}
			set
			{
				_idSimpleSmartFolder = value;
			}
		}

		[Column(Name = "IDFIELD")]
		public int IdField
		{
			get
			{
				return _idField;
			}
			set
			{
				_idField = value;
			}
		}

		/// <summary>
		/// XPath and Value are stored exactly as given. Neither constructor checks, trims or parses
		/// them, and null is allowed.
		/// </summary>
		[Column(Name = "XPATH")]
		public string XPath
		{
			get
			{
				return _xPath;
			}
			set
			{
				_xPath = value;
			}
		}

		[Column(Name = "VALUE")]
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// This flag has no Column attribute, so LINQ to SQL never reads or writes it. It starts
		/// false unless the six-argument constructor sets it.
		/// </summary>
		public bool Delete
		{
			get
			{
				return _delete;
			}
			set
			{
				_delete = value;
			}
		}

		#endregion

		public SimpleSmartFolderFilter()
		{ }

		/// <summary>
		/// Leaves Delete false. Use the six-argument overload to set it.
		/// </summary>
		public SimpleSmartFolderFilter(int idSimpleSmartFolderFilter, int idSimpleSmartFolder, int idField, string xPath, string value)
		{
			this.IdSimpleSmartFolderFilter = idSimpleSmartFolderFilter;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdField = idField;
			this.XPath = xPath;
			this.Value = value;
		}

		public SimpleSmartFolderFilter(int idSimpleSmartFolderFilter, int idSimpleSmartFolder, int idField, string xPath, string value,bool delete)
		{
			this.IdSimpleSmartFolderFilter = idSimpleSmartFolderFilter;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdField = idField;
			this.XPath = xPath;
			this.Value = value;
			this.Delete = delete;
		}
	}
}
