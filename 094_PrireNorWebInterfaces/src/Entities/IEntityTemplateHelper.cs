/*
 * Declares template support for entities: fetching a template's or an entity's default
 * TemplateXPath list, resolving those xpaths against an IXPathable into a string-keyed dictionary,
 * and building EntityTemplateData from values with pagination.
 */
using System;
using System.Collections.Generic;
using Prirenor.Interfaces.Templates.Model;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;

namespace PrireNor.Web.Interfaces.Entities
{
    public interface IEntityTemplateHelper
    {
        Dictionary<string, string> GetDataTemplates(List<TemplateXPath> templateXPaths,
            IXPathable baseEntity);

        List<EntityTemplateData> GetTemplateData(object values, PaginationInf pagInf, ParameterDataCollectionsVO parameters);

        List<TemplateXPath> GetTemplateXPaths(Guid templateGuid);
        List<TemplateXPath> GetEntityDefaultTemplateXPaths(Guid entityGuid, bool isProcessData);

        string GetValuesFromXpath(object attibValue);
    }
}
