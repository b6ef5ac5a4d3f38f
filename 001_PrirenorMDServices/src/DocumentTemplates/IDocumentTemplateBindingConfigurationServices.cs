/*
 * Services contract for DocumentTemplateBindingConfiguration that redeclares lookup by Guid,
 * lookup by a nullable parent id and delete by id on top of ICrudServices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags;
using Prirenor.Catalog.Tags.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.DocumentTemplates;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Rules;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.DocumentTemplates
{
    public interface IDocumentTemplateBindingConfigurationServices : ICrudServices<DocumentTemplateBindingConfiguration>
    {
        /// <summary>
        /// Each of these is marked new, so a call made through this interface binds to these
        /// declarations rather than to same-named members inherited from ICrudServices.
        /// </summary>
        new DocumentTemplateBindingConfiguration GetById(Guid guid);
        new List<DocumentTemplateBindingConfiguration> GetByParentId(Guid? idParent);
        new void Delete(Guid idConfiguration);
    }
}
