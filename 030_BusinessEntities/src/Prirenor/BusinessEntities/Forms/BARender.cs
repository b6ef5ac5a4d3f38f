using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms {

	/// <summary>
	/// Mapped to BARENDER by LINQ to SQL, with Guid as the primary key rather than Id, so identity
	/// tracking and updates match rows by guidRender.
	/// </summary>
	[Table(Name = "BARENDER")]
	public class BARender {

		#region "Atributes"

		private int _id;
		private RenderType _rdrtype;
		private int _rdrDisplayOrder;
		private string _xmlDefinition;
		private int _idBAForm;
		/// <summary>
		/// Nullable so a top-level render can store NULL; GuidParent is a plain Guid, so a render
		/// with no parent holds Guid.Empty there.
		/// </summary>
		private int? _idParentRender;
		private Guid _guidRender;
		private Guid _guidParentRender;
		private Guid _guidBAForm;
		/// <summary>
		/// Loaded through the Form association below, which joins IdBAForm to BAForm.Id, not
		/// through GuidForm.
		/// </summary>
		private BAForm _form;

		#endregion "Atributes"

		/// <summary>
		/// default empty constructor
		/// </summary>
		public BARender() {}

		/// <summary>
		/// The unique id of the render
		/// </summary>
		[Column(Name="idBARender", Storage="_id")]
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
		[Column(Name="rdrtype", Storage="_rdrtype")]
		public RenderType RenderType {
			get {
				return _rdrtype;
			}
			set {
				_rdrtype = value;
			}
		}

		/// <summary>
		/// The order of the render
		/// </summary>
		[Column(Name = "rdrDisplayOrder", Storage = "_rdrDisplayOrder")]
		public int Order {
			get {
				return _rdrDisplayOrder;
			}
			set {
				_rdrDisplayOrder = value;
			}
		}

		/// <summary>
		/// The definition of the OuputStream
		/// </summary>
		[Column(Name = "xmlDefinition", Storage = "_xmlDefinition", CanBeNull = false)]
		public string XmlDefinition {
			get {
				return _xmlDefinition;
			}
			set {
				_xmlDefinition = value;
			}
		}

		/// <summary>
		/// The form of the render
		/// </summary>
		[Column(Name = "idBAForm", Storage = "_idBAForm")]
		public int IdBAForm {
			get {
				return _idBAForm;
			}
			set {
				_idBAForm = value;
			}
		}

		/// <summary>
		/// The unique id of the parent render
		/// </summary>
		[Column(Name = "idParentRender", Storage = "_idParentRender")]
		public int? IdParentRender {
			get {
				return _idParentRender;
			}
			set {
				_idParentRender = value;
			}
		}

		/// <summary>
		/// The guid of the render
		/// </summary>
		[Column(Name = "guidRender", Storage = "_guidRender", IsPrimaryKey = true)]
		public Guid Guid {
			// This is the mapped primary key, so changing it on an attached instance changes the
			// row's identity and LINQ to SQL will not accept it as an ordinary update.
			get {
				return _guidRender;
			}
			set {
				_guidRender = value;
			}
		}

		/// <summary>
		/// The guid of the parent render
		/// </summary>
		[Column(Name = "guidParentRender", Storage = "_guidParentRender")]
		public Guid GuidParent {
			get {
				return _guidParentRender;
			}
			set {
				_guidParentRender = value;
			}
		}

		/// <summary>
		/// The guid of the form this renders it belongs
		/// </summary>
		[Column(Name = "guidBAForm", Storage = "_guidBAForm")]
		public Guid GuidForm {
			get {
				return _guidBAForm;
			}
			set {
				_guidBAForm = value;
			}
		}

		/// <summary>
		/// The form of the render
		/// </summary>
		[Association(Storage = "_form", ThisKey = "IdBAForm", OtherKey = "Id")]
		public BAForm Form {
			get {
				return _form;
			}
			set {
				_form = value;
			}
		}
	}
}
