using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Text;

namespace Prirenor.BusinessEntities.Forms {

	/// <summary>
	/// Represents a search form attribute in cache [BASEARCHFORM].
	/// </summary>
	[Table(Name = "BASEARCHFORM")]
	public class BASearchForm {
		#region "Atributes"

		private int _id;
		private int _idEnt;
		private byte[] _xmlDefinition;
		private Guid _guidEntity;
		/// <summary>
		/// Both child lists start empty rather than null, so callers can add renders to a new form
		/// without creating the list.
		/// </summary>
		private List<BASearchRender> _conditionRenders = new List<BASearchRender>();
		private List<BASearchRenderResult> _resultRenders = new List<BASearchRenderResult>();
		/// <summary>
		/// A fresh Guid is created for every instance, including those materialized from the
		/// database, where the stored column value then overwrites it.
		/// </summary>
		private Guid _guidSearchForm = Guid.NewGuid();

		#endregion "Atributes"

		/// <summary>
		/// The id of the Search form
		/// </summary>
		[Column(Name = "idBASearchForm", Storage = "_id", IsPrimaryKey = true)]
		public int Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		/// <summary>
		/// The entity id of the search form
		/// </summary>
		[Column(Name = "idEnt", Storage = "_idEnt")]
		public int IdEnt {
			get {
				return _idEnt;
			}
			set {
				_idEnt = value;
			}
		}

		/// <summary>
		/// The Definition of the Form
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
		public string XMLDefinition {
			// Unmapped text view over XmlDefinitionByte. A null buffer reads as an empty string,
			// so an empty string does not prove the column holds bytes.
			get {
				if (_xmlDefinition == null) {
					return string.Empty;
				} else {
					return Encoding.UTF8.GetString(_xmlDefinition);
				}
			}
			// Null clears the buffer, but the column is declared CanBeNull = false, so saving the
			// entity in that state will fail.
			set {
				if (value == null) {
					_xmlDefinition = null;
					return;
				}

				// Encodes as UTF-8 without a byte-order mark, and the getter decodes the same way,
				// so the pair round-trips any .NET string.
				_xmlDefinition = Encoding.UTF8.GetBytes(value);
			}
		}

		/// <summary>
		/// The guid of the search form
		/// </summary>
		[Column(Name = "guidSearchForm", Storage = "_guidSearchForm")]
		public Guid Guid {
			get {
				return _guidSearchForm;
			}
			set {
				_guidSearchForm = value;
			}
		}

		/// <summary>
		/// The guid of entity red
		/// </summary>
		[Column(Name = "guidEntity", Storage = "_guidEntity")]
		public Guid GuidEnt {
			get {
				return _guidEntity;
			}
			set {
				_guidEntity = value;
			}
		}

		/// <summary>
		/// Search form conditions
		/// </summary>
		[Association(Storage = "_conditionRenders", OtherKey = "IdBASearchForm")]
		public List<BASearchRender> ConditionRenders {
			get {
				return _conditionRenders;
			}
			set {
				_conditionRenders = value;
			}
		}

		/// <summary>
		/// Search form results
		/// </summary>
		[Association(Storage = "_resultRenders", OtherKey = "IdBASearchForm")]
		public List<BASearchRenderResult> ResultRenders {
			get {
				return _resultRenders;
			}
			set {
				_resultRenders = value;
			}
		}
	}
}
