/*
 * Defines the form-type constants for the FormType table: System_Form with id 1 and User_Form with
 * id 2. Both are built through a private constructor and placed in a Constants dictionary keyed by
 * id, which is filled on first read.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;
namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Constant 
{
	[TableAttribute(@"FormType", TableContentType.Constant)]
	public class FormType
	{
		private static CDictionary<int, FormType> _constants;
		public static CDictionary<int, FormType> Constants { 
			get { 
				if (_constants == null){
					_constants = new CDictionary<int, FormType>();
					// Constants[2] returns User_Form; an id other than 1 or 2 has no entry.
					_constants.Add(System_Form.Id, System_Form);
					_constants.Add(User_Form.Id, User_Form);
				}
				return _constants; 
			} 
		}
		public static readonly FormType System_Form = new FormType(1, "System_Form", FormTypeDefinition.System_Form);
		public static readonly FormType User_Form = new FormType(2, "User_Form", FormTypeDefinition.User_Form);

		private int _id;
		private string _formTypeName;
		private FormTypeDefinition _type;

		#region Properties

		[ColumnAttribute("idFormType", CanBeNull = false)]
		public int Id
		{
			get{ return _id; }
		}
		[ColumnAttribute("formTypeName", CanBeNull = false)]
		public string FormTypeName
		{
			get{ return _formTypeName; }
		}

		/// <summary>
		/// Type has no ColumnAttribute, unlike Id and FormTypeName.
		/// </summary>
		public FormTypeDefinition Type
		{
			get{ return _type;}
		}

		#endregion 

		private FormType( int idFormType, string formTypeName, FormTypeDefinition type)
		{
			_id = idFormType;
			_formTypeName = formTypeName;
			_type = type;
		}
	}
}
