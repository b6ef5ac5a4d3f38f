/*
 * Helpers for entity actions and filters. Two methods narrow a list of entity actions to those
 * allowed for the user's stakeholders or for a process class. FiltersToString turns Filter objects
 * into a single AND-joined condition string: it passes each kept filter to FilterToString, which
 * rewrites the special operators, and FilterToString uses FormatValue to quote text and wrap
 * dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.DA.Defs;


namespace PrireNor.Web.Services.Rest.EntityHandler.Util
{
    public class Util
    {
        public bool IsNull(object value)
        {
            return Prirenor.UtilCommon.UtilCommons.IsEmpty(value);
        }

        public bool IsEmpty(object value)
        {
            return Prirenor.UtilCommon.UtilCommons.IsEmpty(value);
        }

        /// <summary>
        /// Keeps an action when its Who.Stakeholders list is empty, or when that list shares at
        /// least one GUID with the GuidEntity values of the given stakeholders. For example, an
        /// action limited to {A} is kept for stakeholders {A, B} and dropped for {C}. The input
        /// order is preserved.
        /// </summary>
        public List<Prirenor.Metadata.Entities.Actions.EntityAction> FilterEntityActionsByStakeholder(List<Prirenor.Metadata.Entities.Actions.EntityAction> entityActions, List<PrireNor.Defs.EntityManager.Entities.StakeholderAssociatedUser> stakeholders)
        {
            List<Prirenor.Metadata.Entities.Actions.EntityAction> result = new List<Prirenor.Metadata.Entities.Actions.EntityAction>();
            List<Guid> guidStakeHolder = GetGuidStakeHolder(stakeholders);

            foreach (var entityAction in entityActions)
            {
                if (!entityAction.Who.Stakeholders.Any())
                {
                    result.Add(entityAction);
                }
                else if (entityAction.Who.Stakeholders.Intersect(guidStakeHolder).Any())
                {
                    result.Add(entityAction);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps an action when no workflow class is given, when ShowInProcesses is false, when its
        /// process list is empty, or when that list contains wfClass, so only actions tied to other
        /// processes are dropped.
        /// </summary>
        public List<Prirenor.Metadata.Entities.Actions.EntityAction> FilterEntityActionsByProcess(List<Prirenor.Metadata.Entities.Actions.EntityAction> entityActions, int idCase, Guid? wfClass)
        {
            List<Prirenor.Metadata.Entities.Actions.EntityAction> result = new List<Prirenor.Metadata.Entities.Actions.EntityAction>();

            foreach (var entityAction in entityActions)
            {
                if (!wfClass.HasValue || !entityAction.When.ShowInProcesses || entityAction.When.Processes.Count <= 0 || entityAction.When.Processes.Contains(wfClass.Value))
                {
                    result.Add(entityAction);
                }
            }

            return result;
        }

        /// <summary>
        /// A null GUID becomes Guid.Empty.
        /// </summary>
        public static Guid ToGuid(Guid? guid)
        {
            return guid ?? System.Guid.Empty;
        }

        /// <summary>
        /// A filter is skipped when its Value is null, unless the operator is "is null" or "is not
        /// null". Single quotes in text values are doubled before quoting. AND is added only when
        /// text already exists, so skipped leading filters leave no dangling AND. For example, Name
        /// like O'Brien (VarChar), Age = null and Deleted is null give Name like '%O''Brien%' AND
        /// Deleted IS NULL. The filters in the list are modified in place.
        /// </summary>
        public string FiltersToString(List<Web.Interfaces.Rest.Filter> filters)
        {
            StringBuilder command = new StringBuilder();

            for (int i = 0; i < filters.Count; i++)
            {
                if (filters[i].Value != null || filters[i].Operator.ToLower().Trim().Equals("is null") || filters[i].Operator.ToLower().Trim().Equals("is not null"))
                {
                    if (filters[i].Value != null && filters[i].Value.ToString().Contains("'"))
                    {
                        if (filters[i].DataType == EDataType.VarChar || filters[i].DataType == EDataType.XML || filters[i].DataType == EDataType.LongText ||
                            filters[i].DataType == EDataType.XML_TEXT || filters[i].DataType == EDataType.VarChar || filters[i].DataType == EDataType.Xml)
                        {
                            filters[i].Value = filters[i].Value.ToString().Replace("'", "''");
                        }
                    }

                    if (i > 0 && command.Length > 0)
                    {
                        command.Append(" AND ");
                    }

                    command.Append(FilterToString(filters[i]));
                }
            }

            return command.ToString();
        }

        #region private method

        private List<Guid> GetGuidStakeHolder(List<PrireNor.Defs.EntityManager.Entities.StakeholderAssociatedUser> stakeholders)
        {
            return stakeholders.Select(stakeHolder => stakeHolder.GuidEntity).ToList();
        }

        private static string FilterToString(Interfaces.Rest.Filter filter)
        {
            // Operators are trimmed and matched case-insensitively. like wraps the value in %, and
            // the null tests become IS or IS NOT with the literal NULL and type Boolean, so
            // FormatValue leaves the value unquoted.
            switch (filter.Operator.ToLower().Trim())
            {
                case "like":
                    filter.Value = "%" + filter.Value + "%";
                    break;
                case "is null":
                    filter.Operator = "IS";
                    filter.Value = "NULL";
                    filter.DataType = EDataType.Boolean;
                    break;
                case "is not null":
                    filter.Operator = "IS NOT";
                    filter.Value = "NULL";
                    filter.DataType = EDataType.Boolean;
                    break;
            }

            return string.Format("{0} {1} {2}",
                                    filter.Field,
                                    filter.Operator,
                                    FormatValue(filter.Value, filter.DataType));
        }

        private static object FormatValue(object value, EDataType dataType)
        {
            // Text types are wrapped in single quotes, and dates in # using the current culture's
            // short date format. A null conversion result gives ##, and other types are returned
            // unchanged.
            switch (dataType)
            {
                case EDataType.VarChar:
                case EDataType.LongText:
                case EDataType.Xml:
                case EDataType.XML:
                case EDataType.XML_TEXT:
                    return string.Format("'{0}'", value);
                case EDataType.DateTime:
                    return string.Format("#{0}#", Interfaces.Rest.Util.DateConverter.ObjectToServerDate(value)?.ToShortDateString());
                case EDataType.DateTimeWithOutTime:
                    return string.Format("#{0}#", Interfaces.Rest.Util.DateConverter.ObjectOnlyDateToServerDate(value)?.ToShortDateString());
                default:
                    return value;
            }
        }
        #endregion

    }
}
