/*
 * Turns a customized column into a SELECT item with its alias, in the syntax of the configured
 * database provider. The attribute type, found by walking the column's path through related
 * entities, decides whether the value is converted to text first.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using System.Collections.Generic;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports.Services.CustomColums
{
    public static class CustomColumnExtension
    {

        /// <summary>
        /// Lists the attribute types that are converted to text before being selected; only XML
        /// documents are listed.
        /// </summary>
        private static readonly List<EAttributeType> _typesNotComparables = new List<EAttributeType> { EAttributeType.TypeXmlDocument };


        /// <summary>
        /// Oracle quotes the alias in double quotes, and other providers use single quotes. For a
        /// column x aliased Title on a non-Oracle provider, a plain type gives x AS 'Title', while
        /// an XML document gives CAST (x AS NVARCHAR(MAX)) AS 'Title'. A new ConfigurationService
        /// is created on each call to read the provider.
        /// </summary>
        internal static string BuildColumnClause(this CustomColumn column, string columnAlias)
        {
            ConfigurationService configuration = new ConfigurationService();
            IDataProvider dataProvider = configuration.GetDataProvider();

            EAttributeType columnTypeAtribute = GetTypeAtributeColumn(column);

            string formatCastBySqlOracle = string.Empty;

            if (dataProvider.ProviderType == EProviderType.Oracle)
            {
                formatCastBySqlOracle = "{0} AS \"{1}\"";

                if (_typesNotComparables.Contains(columnTypeAtribute))
                {
                    formatCastBySqlOracle = "utl_raw.cast_to_varchar2(dbms_lob.substr({0})) AS \"{1}\"";
                }
            }
            else
            {
                formatCastBySqlOracle = "{0} AS '{1}'";

                if (_typesNotComparables.Contains(columnTypeAtribute))
                {
                    formatCastBySqlOracle = "CAST ({0} AS NVARCHAR(MAX)) AS '{1}'";
                }
            }

            return string.Format(CultureInfo.InvariantCulture, formatCastBySqlOracle, column.ColumnName, columnAlias);
        }

        /// <summary>
        /// Follows ColumnPath segment by segment from the context entity. A segment with a related
        /// entity moves to that entity, and the first segment with IdRelatedEntity 0 supplies the
        /// type. Segments that are not found are skipped. When AnalysisPath is null or no such
        /// segment is found, the enum's default value is returned.
        /// </summary>
        private static EAttributeType GetTypeAtributeColumn(CustomColumn custom)
        {

            EAttributeType columnTypeAtributeColumn = default(EAttributeType);

            if (custom.AnalysisPath != null)
            {
                CEntity contextEntity = CEntityManager.GetEntity(custom.ContextEntity.Value);

                string[] pathAtributes = custom.ColumnPath.Split('.');

                foreach (string path in pathAtributes)
                {
                    if (contextEntity.Attributes.Contains(path))
                    {
                        CAttribute attribute = contextEntity.Attributes[path];
                        if (attribute.IdRelatedEntity == 0)
                        {
                            columnTypeAtributeColumn = attribute.AttributeType.AttributeType;
                            break;
                        }
                        contextEntity = attribute.RelatedEntity;
                    }

                }
            }


            return columnTypeAtributeColumn;


        }


    }
}
