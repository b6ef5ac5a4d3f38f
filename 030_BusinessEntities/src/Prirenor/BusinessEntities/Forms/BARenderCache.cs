/*
 * Maps rows of the BARenderCache table through LINQ to SQL column attributes, holding a cached
 * byte payload keyed by form guid and an optional language id.
 */
using System;
using System.Data.Linq.Mapping;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.BusinessEntities.Forms {
	/// <summary>
	/// This Entity represent the render cache OMA
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1028", Justification = "Falso Positivo: El Entero no puede ser Zero")]
	[Table(Name = "BARenderCache")]
	public class BARenderCache {

		#region Attributes

		private int _id;
		private Guid _guidForm;
		private byte[] _data;
		private int? _idLanguage;

		#endregion Attributes

		/// <summary>
		/// The database generates this key on insert, and LINQ to SQL reads it back afterwards.
		/// </summary>
		[Column(Name="idRenderCache", Storage="_id", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		[Column(Name = "guidForm", Storage = "_guidForm")]
		public Guid GuidForm {
			get {
				return _guidForm;
			}
			set {
				_guidForm = value;
			}
		}

		/// <summary>
		/// Stored as raw bytes with no UTF-8 text wrapper, unlike the XmlDefinition properties of
		/// the search entities.
		/// </summary>
		[Column(Name = "data", Storage = "_data")]
		public byte[] Data {
			get {
				return _data;
			}
			set {
				_data = value;
			}
		}

		[Column(Name = "idLanguage", Storage = "_idLanguage")]
		public int? IdLanguage {
			get {
				return _idLanguage;
			}
			set {
				_idLanguage = value;
			}
		}
	}
}
