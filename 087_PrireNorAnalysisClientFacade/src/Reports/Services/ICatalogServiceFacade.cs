/*
 * Catalog access for analytics dimensions. Fixed dimensions can be listed all at once, fetched by
 * guid or filtered by workflow class guid; system dimensions can be listed or fetched by guid;
 * both kinds give an entity path from a guid.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Services
{
    public interface ICatalogServiceFacade
    {
        List<Prirenor.Metadata.Analytics.Dimension> GetAllFixedDimension();

        Prirenor.Metadata.Analytics.Dimension GetFixedDimensionById(Guid guid);

        List<Prirenor.Metadata.Analytics.Dimension> GetFixedDimensionByWorkflowClass(Guid wfclassGuid);

        string GetFixedDimensionEntityPathFromGuid(Guid guid);

        List<Prirenor.Metadata.Analytics.Dimension> GetAllSystemDimension();

        Prirenor.Metadata.Analytics.Dimension GetSystemDimensionById(Guid guid);

        string GetSystemDimensionEntityPathFromGuid(Guid guid);
    }
}
