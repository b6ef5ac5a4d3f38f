/*
 * Declares paged queries for entity data, each returning a CollectionsDataFiltered and each taking
 * either an entity guid with a parameter list or a ParameterDataCollectionsVO with context.
 */
using System;
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.Web.Interfaces.Forms.Model;


using Prirenor.Interfaces.Templates.Model;
using Prirenor.Metadata.Forms;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Interfaces.User
{
    public interface ISearchesManager
    {
        /// <summary>
        /// A second positional bool means isProcessData here, but the overload two lines down reads
        /// it as isOdata.
        /// </summary>
        CollectionsDataFiltered GetEntityDataByTemplate(Guid guidEntity, List<ParameterVo> parameters, int actualPage, int pageSize, ICredential credential, bool calculateFilters, bool isProcessData = false, TemplateType templateType = TemplateType.All, EQueryClass queryClass = EQueryClass.Runtime, bool onlyLocalResults=false);
        /// <summary>
        /// Takes the template XPaths as one ProcessEntityTemplateXPath and has no filter, query
        /// class or local-results options.
        /// </summary>
        CollectionsDataFiltered GetEntityDataByTemplate(Guid guidEntity, ProcessEntityTemplateXPath lstTemplateXPath, List<ParameterVo> parameters, int actualPage, int pageSize, ICredential credential, TemplateType templateType = TemplateType.All);
        CollectionsDataFiltered GetEntityDataByTemplate(Guid guidEntity, List<ParameterVo> parameters, int actualPage, int pageSize, ICredential credential, bool calculateFilters, bool isOdata, bool isProcessData = false, TemplateType templateType = TemplateType.All, EQueryClass queryClass = EQueryClass.Runtime, bool onlyLocalResults = false);
        /// <summary>
        /// Paging comes from pag and pagSize rather than actualPage and pageSize.
        /// </summary>
        CollectionsDataFiltered GetEntityData(ParameterDataCollectionsVO parameters, List<ParameterVo> parameterList, ContextParamsVO context, int pag, int pagSize);
    }
}
