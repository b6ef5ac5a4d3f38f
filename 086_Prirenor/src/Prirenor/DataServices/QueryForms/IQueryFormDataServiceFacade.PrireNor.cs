using System;
using System.Collections.Generic;

using PrireNor.BusinessEntities.Forms;
using StoredQueryForm = Prirenor.BusinessEntities.Forms.StoredQueryForm;

namespace PrireNor.DataServices.QueryForms
{
	/// <summary>
	/// Defines a QueryFormDataServicesFacade
	/// </summary>
	public interface IQueryFormDataServiceFacade
	{
		/// <summary>
		/// Migrates query form data from one query form to another
		/// <br />
		/// It gets old query form definition information and migrate it to new query form definition
		/// If newer query form is from a newer version (so it have new fields), they are add into a default node
		/// If new query form is from same version, create same structure (same metadata)
		/// </summary>
		/// <param name="guidQueryFormDefinition">QueryForm's guid into list</param>
		/// <param name="guidDuplicatedFrom">GUID of query form that need to migrate fields, if the field is FILTER will be migrate
		/// query form must be in same version</param>
		/// <returns>Collection of query form information after migrate</returns>
		List<StoredQueryForm> MigrateQueryFormData(Guid guidQueryFormDefinition, Guid guidDuplicatedFrom);
	}
}
