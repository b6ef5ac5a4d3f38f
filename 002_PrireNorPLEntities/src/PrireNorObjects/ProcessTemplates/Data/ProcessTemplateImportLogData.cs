using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.ProcessTemplates.Data
{
	/// <summary>
	/// Represents the ProcessTemplateImportLogData entity
	/// <para>Only to be used as a base class for inheritance purpose.</para>  
	/// </summary>
	[Table("BADplTemplateImportLogData", TableContentType.Data)]
	public abstract class ProcessTemplateImportLogData  
	{		
		#region Table atributes
		
		/// <summary>
		/// Gets or sets the Id for this instance.
		/// </summary>
		[Column("idTemplateImportLogData", CanBeNull=false)]
		[TypeColumn("Id")]
		public abstract int Id {get; set;}	

		/// <summary>
		/// Gets or sets the TemplateImportLog for this instance.
		/// </summary>
		[Column("idTemplateImportLog", CanBeNull=false)]
		[ReferenceRelationUsed(true)]
		public abstract ProcessTemplateImportLog TemplateImportLog {get; set;}

		/// <summary>
		/// Gets or sets the TilContent for this instance.
		/// </summary>
		[Column("tilContent", CanBeNull=false)]
		public abstract Byte[] TilContent {get; set;}

		#endregion
	}
}
