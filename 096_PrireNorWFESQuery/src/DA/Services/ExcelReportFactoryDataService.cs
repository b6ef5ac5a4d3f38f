/*
 * Picks the Excel report data service for a database provider type.
 */
using System;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Services
{
    internal static class ExcelReportFactoryDataService
    {
        internal static ExcelReportDataService GetService(EProviderType type)
        {
            // The lambdas defer construction, so only the service for the matching type is
            // created.
            return BuildService(
                type,
                () => new OracleDataService(),
                () => new SqlDataService());
        }

        private static ExcelReportDataService BuildService(
            EProviderType type,
            Func<ExcelReportDataService> oracleInstanceProvider,
            Func<ExcelReportDataService> sqlServerInstanceProvider)
        {
            switch (type)
            {
                case EProviderType.SqlServer:
                    return sqlServerInstanceProvider();
                case EProviderType.Oracle:
                    return oracleInstanceProvider();
            }
            // Any provider type other than SqlServer or Oracle returns null.
            return null;
        }
    }
}
