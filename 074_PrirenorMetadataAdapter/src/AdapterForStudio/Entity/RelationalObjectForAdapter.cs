/*
 * A relational object identified by GUID that supplies query parameters for each script action.
 * Only Delete produces a parameter, which is the Id.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Entity
{
	internal class RelationalObjectForAdapter : IQueryParamsForRelationalObject, IRelationalObject
	{
		public bool? IsSystem { get; set;  }

		public Guid Id { get; set; }

		public Objects Type { get; set;  }

		public ScriptActionType ScriptActionType { get; set;  }

		public string TableName { get; set; }

		public bool Deleted { get; set; }

		/// <summary>
		/// The method parameter, which shadows the property of the same name, decides the result.
		/// Delete gives one element, and any other action gives an empty list.
		/// </summary>
		public List<string> getParametersForQuery(ScriptActionType ScriptActionType)
		{
			var parameters = new List<string>();
			if (ScriptActionType.Equals(ScriptActionType.Delete))
			{
				ObtainParametersForDeleteObjectByGuid(parameters);
			}
			return parameters;
		}

		private void ObtainParametersForDeleteObjectByGuid(List<string> parameters)
		{
			// Guid.ToString gives the 36-character hyphenated form that the delete template
			// receives.
			parameters.Add(Id.ToString());
		}

		public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
		{
			throw new NotImplementedException();
		}
	}
}
