namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Data
{
	using PrireNor.PL.PersistenceEngine.Attributes;
	using System.Collections.Generic;

	/// <summary>
	/// User class 
	/// </summary>
	[Table("WfUser", TableContentType.Data)]
	public abstract class User 
	{
		/// <summary>
		/// Gets or sets the idUser property.
		/// </summary>
		/// <value>The idUser.</value>
		[Column("idUser", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idUser { get; set; }
		
		/// <summary>
		/// Gets or sets the fullName property.
		/// </summary>
		/// <value>The fullName.</value>
		[Column("fullName", CanBeNull = false)]
		public abstract string fullName { get; set; }
		
		/// <summary>
		/// Gets or sets the userName property.
		/// </summary>
		/// <value>The userName.</value>
		[Column("userName")]
		public abstract string userName { get; set; }
		
		/// <summary>
		/// Gets or sets the domain property.
		/// </summary>
		/// <value>The domain.</value>
		[Column("domain", CanBeNull = false)]
		public abstract string domain { get; set; }
		
		/// <summary>
		/// Gets or sets the idArea property.
		/// </summary>
		/// <value>The idArea.</value>
		[Column("idArea")]
		[ReferenceRelationUsed(true)]
		public abstract Area idArea { get; set; }
		
		/// <summary>
		/// Gets or sets the idLocation property.
		/// </summary>
		/// <value>The idLocation.</value>
		[Column("idLocation")]
		[ReferenceRelationUsed(true)]
		public abstract Location idLocation { get; set; }
		
		/// <summary>
		/// Gets or sets the enabled property.
		/// </summary>
		/// <value>The enabled.</value>
		[Column("enabled", CanBeNull = false)]
		public abstract bool enabled { get; set; }
		
		/// <summary>
		/// Gets or sets the idBossUser property.
		/// </summary>
		/// <value>The idBossUser.</value>
		[Column("idBossUser")]
		[ReferenceRelationUsed(true)]
		public abstract User idBossUser { get; set; }
		
		/// <summary>
		/// Gets or sets the enabledForAssignation property.
		/// </summary>
		/// <value>The enabledForAssignation.</value>
		[Column("enabledForAssignation")]
		public abstract int? enabledForAssignation { get; set; }
		
		/// <summary>
		/// Gets or sets the notifByEmail property.
		/// </summary>
		/// <value>The notifByEmail.</value>
		[Column("notifByEmail")]
		public abstract bool? notifByEmail { get; set; }
		
		/// <summary>
		/// Gets or sets the notifByMessenger property.
		/// </summary>
		/// <value>The notifByMessenger.</value>
		[Column("notifByMessenger")]
		public abstract bool? notifByMessenger { get; set; }
		
		/// <summary>
		/// Gets or sets the notifByCell property.
		/// </summary>
		/// <value>The notifByCell.</value>
		[Column("notifByCell")]
		public abstract bool? notifByCell { get; set; }
		
		/// <summary>
		/// Gets or sets the contactEmail property.
		/// </summary>
		/// <value>The contactEmail.</value>
		[Column("contactEmail")]
		public abstract string contactEmail { get; set; }
		
		/// <summary>
		/// Gets or sets the contactMessenger property.
		/// </summary>
		/// <value>The contactMessenger.</value>
		[Column("contactMessenger")]
		public abstract string contactMessenger { get; set; }
		
		/// <summary>
		/// Gets or sets the contactCell property.
		/// </summary>
		/// <value>The contactCell.</value>
		[Column("contactCell")]
		public abstract string contactCell { get; set; }
		
		/// <summary>
		/// Gets or sets the wfClassAccessCacheExpiry property.
		/// </summary>
		/// <value>The wfClassAccessCacheExpiry.</value>
		[Column("wfClassAccessCacheExpiry")]
		public abstract System.DateTime? wfClassAccessCacheExpiry { get; set; }
		
		/// <summary>
		/// Gets or sets the idWorkingTimeSchema property.
		/// </summary>
		/// <value>The idWorkingTimeSchema.</value>
		[Column("idWorkingTimeSchema")]
		[ReferenceRelationUsed(true)]
		public abstract WorkingTimeSchema idWorkingTimeSchema { get; set; }
		
		/// <summary>
		/// Gets or sets the idDelegate property.
		/// </summary>
		/// <value>The idDelegate.</value>
		[Column("idDelegate")]
		[ReferenceRelationUsed(true)]
		public abstract User idDelegate { get; set; }
		
		/// <summary>
		/// Gets or sets the DelegateEnabled property.
		/// </summary>
		/// <value>The DelegateEnabled.</value>
		[Column("DelegateEnabled")]
		public abstract int? DelegateEnabled { get; set; }
		
		/// <summary>
		/// Gets or sets the idTimeZone property.
		/// </summary>
		/// <value>The idTimeZone.</value>
		[Column("idTimeZone")]
		[ReferenceRelationUsed(true)]
		public abstract TimeZone idTimeZone { get; set; }
		
		/// <summary>
		/// Gets or sets the language property.
		/// </summary>
		/// <value>The language.</value>
		[Column("language")]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Globalization.LocalizationLanguage language { get; set; }
		
		/// <summary>
		/// Gets or sets the createdCasesSkipAssigRules property.
		/// </summary>
		/// <value>The createdCasesSkipAssigRules.</value>
		[Column("createdCasesSkipAssigRules")]
		public abstract bool? createdCasesSkipAssigRules { get; set; }
		
		/// <summary>
		/// Gets or sets the UserGroupUserList property.
		/// </summary>
		/// <value>The UserGroupUserList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Security.Data.UserGroupUser> UserGroupUserList { get; set; }
		
		/// <summary>
		/// Gets or sets the FolderList property.
		/// </summary>
		/// <value>The FolderList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data.Folder> FolderList { get; set; }
		
		/// <summary>
		/// Gets or sets the QueryList property.
		/// </summary>
		/// <value>The QueryList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data.Query> QueryList { get; set; }
		
		/// <summary>
		/// Gets or sets the DWKpiList property.
		/// </summary>
		/// <value>The DWKpiList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Data.DWKpi> DWKpiList { get; set; }
		
		/// <summary>
		/// Gets or sets the UserDimensionList property.
		/// </summary>
		/// <value>The UserDimensionList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Analysis.Data.UserDimension> UserDimensionList { get; set; }
		
		/// <summary>
		/// Gets or sets the UserAuthorizationList property.
		/// </summary>
		/// <value>The UserAuthorizationList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Security.Data.UserAuthorization> UserAuthorizationList { get; set; }
		
		/// <summary>
		/// Gets or sets the UserPendingRequestList property.
		/// </summary>
		/// <value>The UserPendingRequestList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<PrireNor.PL.Entities.PrireNorObjects.Security.Data.UserPendingRequest> UserPendingRequestList { get; set; }
		
		/// <summary>
		/// Gets or sets the WorkingTimeUserDataList property.
		/// </summary>
		/// <value>The WorkingTimeUserDataList.</value>
		[CompositionMultipleRelationParts(true, "idUser")]
		public abstract List<WorkingTimeUserData> WorkingTimeUserDataList { get; set; }
	}
}
