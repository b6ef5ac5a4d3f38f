/*
 * Adds a parameterless GetAll that returns a List to ICrudServices<QueryForm>; the alias inside
 * the namespace binds QueryForm to the business entity type ahead of same-named imported types.
 */
using System.Collections.Generic;
using System.Data;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Vision.DA;
using Prirenor.Injection.Attributes;
using System;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Forms
{
    using QueryForm = Prirenor.MD.BusinessEntities.Forms.QueryForm;
    public interface IQueryFormServices : ICrudServices<QueryForm>
    {
        List<QueryForm> GetAll();
    }
}
