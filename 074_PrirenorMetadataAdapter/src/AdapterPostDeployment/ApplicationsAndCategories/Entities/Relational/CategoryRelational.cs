using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational
{
	internal class CategoryRelational : IRelationalCategory
	{
		/// <summary>
		/// Is the element for system use only?
		/// </summary>
		public bool? IsSystem { get; set; }

		/// <summary>
		/// Unique identifier
		/// </summary>
		public int? IdCategory { get; set; }

		/// <summary>
		/// Unique name of the category
		/// </summary>
		public string CatName { get; set; }

		/// <summary>
		/// Gets or sets the category display name.
		/// </summary>
		/// <value>
		/// The category display name.
		/// </value>
		public string CatDisplayName { get; set; }

		/// <summary>
		/// Gets or sets the category description.
		/// </summary>
		/// <value>
		/// The category description.
		/// </value>
		public string CatDescription { get; set; }

		/// <summary>
		/// Gets or sets the category help text.
		/// </summary>
		/// <value>
		/// The category help text.
		/// </value>
		public string CatHelpText { get; set; }

		/// <summary>
		/// Gets or sets the category display order.
		/// </summary>
		/// <value>
		/// The category display order.
		/// </value>
		public int? CatDisplayOrder { get; set; }

		/// <summary>
		/// Gets or sets the category creation date.
		/// </summary>
		/// <value>
		/// The category creation date.
		/// </value>
		public DateTime CatCreationDate { get; set; }

		/// <summary>
		/// Gets or sets the id parent category.
		/// </summary>
		/// <value>
		/// The id parent category.
		/// </value>
		public int? IdParentCategory { get; set; }

		/// <summary>
		/// Gets or sets the id application.
		/// </summary>
		/// <value>
		/// The id application.
		/// </value>
		// ReSharper disable once InconsistentNaming
		public int IdApplication { get; set; }

		/// <summary>
		/// Gets or sets the unique identifier GUID category.
		/// </summary>
		/// <value>
		/// The unique identifier GUID category.
		/// </value>
		public Guid GuidCategory { get; set; }

		/// <summary>
		/// Gets or sets the category deployment.
		/// </summary>
		/// <value>
		/// The category deployment.
		/// </value>
		public short DplyCategory { get; set; }

		/// <summary>
		/// Says if the cateogry was deleted in Back End
		/// </summary>
		public bool Deleted { get; set; }

		/// <summary>
		/// ParentId must have a value; the category's owning application is resolved through it.
		/// </summary>
		public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
		{
			GuidCategory = obj.Id;
			IdCategory = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Category);
			CatCreationDate = DateTime.Now;
			IdApplication = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Application);
			IsSystem = obj.IsSystem;
			DplyCategory = 0;
			Deleted = obj.Deleted == 1;
			// The short name comes from GetShortCatalogName, while the Studio path truncates the
			// name itself in CategoriesMapper.
			CatName = relationalObjectUtil.GetShortCatalogName(obj.Name);

			if (!Deleted)
			{
				var content = JObject.Parse(obj.Content);
				CatDisplayName = content["displayName"].ToString();
				CatDescription = content["description"]?.ToString();
				CatHelpText = content["helpText"]?.ToString();
				// displayOrder is required and must parse as a 32-bit integer. displayName is
				// required too; description and helpText are optional.
				CatDisplayOrder = Convert.ToInt32(content["displayOrder"].ToString());
				// If parentCategory is absent, the null-conditional yields null and the category
				// becomes top level. If parentCategory is present but lacks baref.ref, this line
				// throws.
				var parentCategoryGuid = content["parentCategory"]?["baref"]["ref"].ToString();
				IdParentCategory = !string.IsNullOrEmpty(parentCategoryGuid)
					? relationalObjectUtil.GetRelationGuidId(new Guid(parentCategoryGuid), TableType.Category)
					: (int?)null;
			}
		}
	}
}
