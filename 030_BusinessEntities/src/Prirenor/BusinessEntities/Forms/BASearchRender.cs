using System;
using System.Data.Linq.Mapping;
using System.Text;

namespace Prirenor.BusinessEntities.Forms {

	/// <summary>
	/// Represents a search Render attribute in cache [BASEARCHRENDER].
	/// </summary>
	[Table(Name = "BASEARCHRENDER")]
	public class BASearchRender {

		#region "Atributes"

		private int _id;
		private RenderType _renderType;
		private int _idBASearchForm;
		private int _renderOrder;
		private byte[] _xmlDefinition;
		private BASearchForm _searchForm;
		private Guid _guidBASearchForm;
		/// <summary>
		/// Each new instance gets its own Guid, so two renders built in memory never share
		/// guidSearchRender unless one is assigned explicitly.
		/// </summary>
		private Guid _guidSearchRender = Guid.NewGuid();

		#endregion "Atributes"

		/// <summary>
		/// default empty constructor
		/// </summary>
		public BASearchRender() {}

		/// <summary>
		/// The render's id.
		/// </summary>
		[Column(Name = "idBASearchRender", Storage = "_id", IsPrimaryKey = true)]
		public int Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		/// <summary>
		/// Render type (textbox, radio, etc)
		/// </summary>
		[Column(Name = "renderType", Storage = "_renderType")]
		public RenderType RenderType {
			get {
				return _renderType;
			}
			set {
				_renderType = value;
			}
		}

		/// <summary>
		/// The render position.
		/// </summary>
		[Column(Name = "renderOrder", Storage = "_renderOrder")]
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
			// Unmapped text wrapper over the byte column. Null storage reads back as an empty
			// string, not null.
			get {
				if (_xmlDefinition == null) {
					return string.Empty;
				} else {
					return Encoding.UTF8.GetString(_xmlDefinition);
				}
			}
			// Null is kept as null rather than an empty array. The column is non-nullable, so the
			// entity must not be submitted in that state.
			set {
				if (value == null) {
					_xmlDefinition = null;
					return;
				}

				// UTF-8 both ways, so a definition written here decodes unchanged through the
				// getter.
				_xmlDefinition = Encoding.UTF8.GetBytes(value);
			}
		}

		/// <summary>
		/// Represents the Searchform id
		/// </summary>
		[Column(Name = "idBASearchForm", Storage = "_idBASearchForm")]
		public int IdBASearchForm {
			get {
				return _idBASearchForm;
			}
			set {
				_idBASearchForm = value;
			}
		}

		/// <summary>
		///The guid of render
		/// </summary>
		[Column(Name = "guidSearchRender", Storage = "_guidSearchRender")]
		public Guid Guid {
			get {
				return _guidSearchRender;
			}
			set {
				_guidSearchRender = value;
			}
		}

		/// <summary>
		///Represents the Search form guid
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
		/// The search form.
		/// </summary>
		[Association(Storage = "_searchForm", ThisKey = "IdBASearchForm", OtherKey = "Id")]
		public BASearchForm SearchForm {
			// Joins IdBASearchForm to BASearchForm.Id; GuidSearchForm is stored separately and is
			// not kept in step with it.
			get {
				return _searchForm;
			}
			set {
				_searchForm = value;
			}
		}
	}
}
