/*
 * Maps a language row of LGLANGUAGE for LINQ to SQL. The row holds a culture name, language,
 * country and display name, an on/off State flag, a Guid and a MetadataState deployment state.
 * Each property only wraps its field.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization Language

	[Table(Name = "LGLANGUAGE")]
	public class LocalizationLanguage
	{
		#region Attributes

		private int _id;
		private string _cultureName;
		private string _language;
		private string _country;
		private bool _state;
		private string _cultureDisplayName;
		private Guid _guid;
		private MetadataState _deploymentState;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Database-generated key; LINQ to SQL fills it in after the insert is submitted.
		/// </summary>
		[Column(Name = "idLgLanguage", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		} //Property idLgLanguage

		/// <summary>
		/// CultureName, Language, Country and CultureDisplayName are all declared non-null columns,
		/// so each must be filled before the language is inserted.
		/// </summary>
		[Column(Name = "cultureName", CanBeNull = false)]
		public string CultureName
		{
			get { return _cultureName; }
			set { _cultureName = value; }
		} //Property cultureName

		[Column(Name = "language", CanBeNull = false)]
		public string Language
		{
			get { return _language; }
			set { _language = value; }
		} //Property language

        [Column(Name = "country", CanBeNull = false)]
		public string Country
		{
			get { return _country; }
			set { _country = value; }
		} //Property country

		/// <summary>
		/// A plain bool column, so a new object starts as false until this is set.
		/// </summary>
		[Column(Name = "state")]
		public bool State
		{
			get { return _state; }
			set { _state = value; }
		} //Property state

        [Column(Name = "cultureDisplayName", CanBeNull = false)]
		public string CultureDisplayName
		{
			get { return _cultureDisplayName; }
			set { _cultureDisplayName = value; }
		} //Property cultureDisplayName

		[Column(Name = "guidLGLanguage")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		} //Property guidLGLanguage

		[Column(Name = "dplyLGLanguage")]
		public MetadataState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		} //Property dplyLGLanguage

		#endregion Properties
	}

	#endregion Localization Language
}
