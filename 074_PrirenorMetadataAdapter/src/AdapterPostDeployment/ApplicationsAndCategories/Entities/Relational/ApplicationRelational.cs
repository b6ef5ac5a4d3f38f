using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational
{
	internal class ApplicationRelational : IRelationalApplication
	{
		private const int DEFAULT_ID_ORG = 1;
		private const int DEFAULT_ID_ALLOC_PRINCIPLE = 7;

		/// <summary>
		/// Is this entry a system template
		/// </summary>
		public bool? IsSystem { get; set; }

		/// <summary>
		/// Identifier for the surface
		/// </summary>
		public int? IdApplication { get; set; }

		/// <summary>
		/// Unique name for the surface
		/// </summary>
		public string AppName { get; set; }

		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		/// <value>
		/// The name of the application.
		/// </value>
		public String AppDisplayName { get; set; }

		/// <summary>
		/// Creation date
		/// </summary>
		public DateTime AppCreationDate { get; set; }

		/// <summary>
		/// Sum all the values of IdOrg OrganizationPrinciple
		/// </summary>
		public int IdOrg { get; set; }

		/// <summary>
		/// Sum all the values of IdAllocPrinciple WorkAllocationPrinciple
		/// </summary>
		public int IdAllocPrinciple { get; set; }

		/// <summary>
		/// Unique identifier for the surface
		/// </summary>
		public Guid GuidApplication { get; set; }

		/// <summary>
		/// Application description
		/// </summary>
		public string AppDescription { get; set; }

		/// <summary>
		/// Gets or sets the application icon.
		/// </summary>
		/// <value>
		/// The application icon.
		/// </value>
		// ReSharper disable once InconsistentNaming
		public String AppIcon { get; set; }

		/// <summary>
		/// Enumerator with the deployment state for the surface
		/// </summary>
		public short DplyApplication { get; set; }

		/// <summary>
		/// Identifies PV_ID
		/// </summary>
		public int IdEntityPV { get; set; }

		/// <summary>
		/// Reference to custom column
		/// </summary>
		public Guid? GuidCustomizedResult { get; set; }


		/// <summary>
		/// says if the application was deleted  in Back end
		/// </summary>
		public bool Deleted { get; set; }

		/// <summary>
		/// Fields that come from the catalog row itself are always set. Fields that come from the
		/// JSON content are set only for rows not marked deleted, so deleted rows carry no content.
		/// </summary>
		public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
		{
			IdApplication = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Application);
			AppName = obj.Name;
			IsSystem = obj.IsSystem;
			AppCreationDate = DateTime.Now;
			GuidApplication = obj.Id;
			// The cast assumes MetadataState fits in a short.
			DplyApplication = (short)obj.MetadataState;
			IdOrg = DEFAULT_ID_ORG;
			IdAllocPrinciple = DEFAULT_ID_ALLOC_PRINCIPLE;
			// Only the value 1 counts as deleted.
			Deleted = obj.Deleted == 1;

			if (!Deleted)
			{
				var content = JObject.Parse(obj.Content);
				// displayName is required: if it is missing, the indexer returns null and ToString
				// throws NullReferenceException. description is optional and left null when
				// absent.
				AppDisplayName = content["displayName"].ToString();
				AppDescription = content["description"]?.ToString();
				// The entity reference must be present at entity.baref.ref and must hold a GUID
				// string, or this line throws.
				var entityGuid = new Guid(content["entity"]["baref"]["ref"].ToString());
				IdEntityPV = relationalObjectUtil.GetRelationGuidId(entityGuid, TableType.Entity);
			}
		}
	}
}
