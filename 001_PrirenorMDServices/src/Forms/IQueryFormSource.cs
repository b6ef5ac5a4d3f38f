/*
 * Metadata source for QueryForm with no members of its own; as in IQueryFormServices, the alias
 * inside the namespace binds QueryForm to Prirenor.MD.BusinessEntities.Forms.QueryForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Services.Persistence.Relational;
using PrireNor.DataServices;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Forms
{
    using QueryForm = Prirenor.MD.BusinessEntities.Forms.QueryForm;
    public interface IQueryFormSource : IMetadataSource<QueryForm>
    {

    }
}
