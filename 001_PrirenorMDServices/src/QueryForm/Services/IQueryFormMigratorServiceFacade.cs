/*
 * Declares one migration step taking a query form, stored query forms from
 * PrireNor.BusinessEntities.Forms, and a definition GUID.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.Services.QueryForm.Entities;

namespace Prirenor.MD.Services.QueryForm.Services
{
    public interface IQueryFormMigratorServiceFacade
    {
        void MigrateQueryForm(Prirenor.MD.Services.QueryForm.Entities.QueryForm queryForm, List<Prirenor.BusinessEntities.Forms.StoredQueryForm> storedQueryForms, Guid guidQueryFormDefinition);
    }
}
