/*
 * Maps AUTHOPTION rows for LINQ to SQL. Each row is a named option with a string value, an option
 * type and combo option text, and it can be tied to an authentication type and a subtype through
 * nullable ids. The class only stores values, and the attributes decide how each one maps to a
 * column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization/Authoption

	[Table(Name = "AUTHOPTION")]
	public class LocalizationAuthoption
	{
		#region Attributes

		private int _idAuthOption;
		private string _name;
		private string _optionValue;
		private int? _optionType;
		private string _comboOptions;
		private int? _authenticationType;
		private Guid _guidAuthOption;
		private int _dplyAuthOption;
		private int? _idAuthSubType;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Filled by the database on insert and read back after SubmitChanges, so it does not need
		/// to be set beforehand.
		/// </summary>
		[Column(Name = "idAuthOption", IsPrimaryKey = true, IsDbGenerated = true)]
		public int IdAuthOption
        {
			get { return _idAuthOption; }
			set { _idAuthOption = value; }
		}

		[Column(Name = "name", CanBeNull = false)]
		public string Name
        {
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// OptionValue and ComboOptions are both declared non-null columns, so each must be
		/// assigned before the row is inserted.
		/// </summary>
		[Column(Name = "optionValue", CanBeNull = false)]
		public string OptionValue
        {
			get { return _optionValue; }
			set { _optionValue = value; }
        }

		[Column(Name = "optionType", CanBeNull = false)]
		public int? OptionType
        {
			get { return _optionType; }
			set { _optionType = value; }
		}

		[Column(Name = "comboOptions", CanBeNull = false)]
		public string ComboOptions
        {
			get { return _comboOptions; }
			set { _comboOptions = value; }
		}

		/// <summary>
		/// This link and IdAuthSubType are both nullable, so an option can exist without an
		/// authentication type or a subtype.
		/// </summary>
		[Column(Name = "authenticationType")]
		public int? AuthenticationType
        {
			get { return _authenticationType; }
			set { _authenticationType = value; }
		}

		[Column(Name = "guidAuthOption")]
		public Guid GuidAuthOption
        {
			get { return _guidAuthOption; }
			set { _guidAuthOption = value; }
		}

		[Column(Name = "dplyAuthOption")]
		public int DplyAuthOption
        {
			get { return _dplyAuthOption; }
			set { _dplyAuthOption = value; }
		}

		[Column(Name = "idAuthSubType")]
		public int? IdAuthSubType
        {
			get { return _idAuthSubType; }
			set { _idAuthSubType = value; }
		}

		#endregion Properties
	}

	#endregion Localization/Authoption
}
