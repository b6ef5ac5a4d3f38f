using System;
using System.Data.Linq.Mapping;
using Prirenor.DA.Defs;
using System.Text;

namespace Prirenor.BusinessEntities.Forms {

	/// <summary>
	/// Represents the Result entity [BASEARCHRENDERRESULT]
	/// </summary>
	[Table(Name = "BASEARCHRENDERRESULT")]
	public class BASearchRenderResult {

		#region "Atributes"

		private int _id;
		private EDataType _dataType;
		private int _idBASearchForm;
		private int _renderOrder;
		private byte[] _xmlDefinition;
		private BASearchForm _searchForm;
		private Guid _guidBASearchForm;
		/// <summary>
		/// Assigned per instance at construction; for loaded rows the guidSearchRenderResult column
		/// value replaces it.
		/// </summary>
		private Guid _guidSearchResult = Guid.NewGuid();

		#endregion "Atributes"

		/// <summary>
		/// The id
		/// </summary>
		[Column(Name = "idBASearchRenderResult", Storage = "_id", IsPrimaryKey = true)]
		public int Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		/// <summary>
		/// Datatype
		/// </summary>
		[Column(Name = "dataType", Storage = "_dataType")]
		public EDataType DataType {
			get {
				return _dataType;
			}
			set {
				_dataType = value;
			}
		}

		/// <summary>
		/// Position in skeleton
		/// </summary>
		[Column(Name = "renderorder", Storage = "_renderOrder")]
		public int Order {
			get {
				return _renderOrder;
			}
			set {
				_renderOrder = value;
			}
		}

		/// <summary>
		/// The definition of the Form
		/// </summary>
		[Column(Name = "xmlDefinition", Storage = "_xmlDefinition", CanBeNull = false)]
		public byte[] XmlDefinitionByte {
			get {
				return _xmlDefinition;
			}
			set {
				_xmlDefinition = value;
			}
		}

		/// <summary>
		/// The definition of the Form
		/// </summary>
		public string XmlDefinition {
			// Unmapped. Decodes the stored bytes as UTF-8, and a null buffer yields an empty
			// string.
			get {
				if (_xmlDefinition == null) {
					return string.Empty;
				} else {
					return Encoding.UTF8.GetString(_xmlDefinition);
				}
			}
			// Setting null leaves the non-nullable xmlDefinition column unset for the next submit.
			set {
				if (value == null) {
					_xmlDefinition = null;
					return;
				}

				_xmlDefinition = Encoding.UTF8.GetBytes(value);
			}
		}

		/// <summary>
		/// Id of Search form
		/// </summary>
		[Column(Name = "idBASearchForm", Storage = "_idBASearchForm")]
		public int IDBASearchForm {
			// The property name uses "IDBASearchForm" casing, and the association below names it
			// by that exact string as ThisKey. Renaming one without the other breaks the mapping.
			get {
				return _idBASearchForm;
			}
			set {
				_idBASearchForm = value;
			}
		}

		/// <summary>
		/// Unique identifier
		/// </summary>
		[Column(Name = "guidSearchRenderResult", Storage = "_guidSearchResult")]
		public Guid Guid {
			get {
				return _guidSearchResult;
			}
			set {
				_guidSearchResult = value;
			}
		}

		/// <summary>
		/// Search Form unique identifier
		/// </summary>
		[Column(Name = "guidBASearchForm", Storage = "_guidBASearchForm")]
		public Guid GuidSearchForm {
			get {
				return _guidBASearchForm;
			}
			set {
				_guidBASearchForm = value;
			}
		}

		/// <summary>
		/// Search Form
		/// </summary>
		[Association(Storage = "_searchForm", ThisKey = "IDBASearchForm", OtherKey = "Id")]
		public BASearchForm SearchForm {
			// Resolved through IDBASearchForm to BASearchForm.Id, so the integer key must be set
			// for this to load.
			get {
				return _searchForm;
			}
			set {
				_searchForm = value;
			}
		}
	}
}
