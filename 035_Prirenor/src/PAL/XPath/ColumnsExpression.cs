using System;
using System.Collections;
using System.Linq;
using Prirenor.Injection;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Log;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// ColumnsExpresion is used to evaluate one ArrayList containing Entities,
    /// if any of the expression is not evaluated as an Entity we'll just say that,
    /// we can´t extract the information.
    /// </summary>
    public class ColumnsExpression : AbstractXPathExpression
    {
        /// <summary>
        /// Holds null, an ArrayList or a single IBaseEntity; eval replaces a single entity with a
        /// one-item list on first call.
        /// </summary>
        private object collection;
        private System.Collections.ArrayList columns;

        /// <summary>
        /// Constructor for this expression, element has to be the result of the Evaluation
        /// of another expression before.
        /// BC-XPA-ONT- MULTI-ENTITY Changes for accept a Entity
        /// </summary>
        public ColumnsExpression(object element, object[] columns)
        {
            constructor(element, columns);
        }

        /// <summary>
        /// Constructor for this expression, element has to be the result of the Evaluation
        /// of another expression before.
        /// </summary>
        public ColumnsExpression(object element, System.Collections.ArrayList columns)
        {
            // The list is copied to an array, so later changes to the caller's ArrayList do not
            // reach this expression.
            constructor(element, columns.ToArray());
        }

        /// <summary>
        /// Constructor for this expression, element has to be the result of the Evaluation
        /// of another expression before.
        /// </summary>
        private void constructor(object element, System.Collections.Generic.IEnumerable<object> _columns)
        {
            collection = element;
            // Null is accepted and makes eval return an empty list; any other type than a list or
            // an entity is rejected here rather than at eval.
            if (element != null && !(element is ArrayList) && !(element is IBaseEntity))
            {
                throw new Exception("Invalid argument");
            }

            System.Collections.ArrayList excolumns = new System.Collections.ArrayList();
            foreach (object ocolumn in _columns)
            {
                string column = ocolumn as string;
                if (column != null)
                {
                    // Only a column wrapped in matching quotes on both ends is unquoted; a string
                    // with a quote on one side only is kept as written.
                    if ((column.StartsWith("\"", StringComparison.Ordinal) && column.EndsWith("\"", StringComparison.Ordinal)) ||
                        (column.StartsWith("'", StringComparison.Ordinal) && column.EndsWith("'", StringComparison.Ordinal)))
                    {
                        excolumns.Add(XPathUtil.removeQuotes(column));
                    }
                    else
                    {
                        excolumns.Add(column);
                    }
                }
                else
                {
                    // Non-string columns are kept as they are and eval copies them into every row
                    // unchanged.
                    excolumns.Add(ocolumn);
                }
            }

            columns = excolumns;
        }

        /// <summary>
        /// Evaluates the expression
        /// </summary>
        public override object eval()
        {
            if (collection == null)
            {
                // A null source yields an empty list, not an exception, so callers can always
                // iterate the result.
                return new ArrayList();
            }

            if (collection is IBaseEntity)
            {
                ArrayList newCollection = new ArrayList();
                newCollection.Add(collection);
                // The wrapped list is stored back into the field, so a repeated eval goes straight
                // down the list path.
                collection = newCollection;
            }
            ArrayList result;
            if ((result = collection as ArrayList) != null)
            {
                System.Collections.ArrayList executionResult = new System.Collections.ArrayList();
                // Each input record becomes one row list, with one value per non-empty column in
                // column order.
                foreach (object varResult in result)
                {
                    System.Collections.ArrayList coldata = new System.Collections.ArrayList();
                    foreach (object ocolumn in columns)
                    {
                        object varData;
                        string column = ocolumn as string;
                        if (column != null)
                        {
                            // Empty column names are skipped without a placeholder, so a row can
                            // hold fewer values than there are columns.
                            if (string.IsNullOrEmpty(column))
                                continue;

                            // Escaped quotes are turned back into plain quotes before the column
                            // is used as a path, e.g. \'a\' becomes 'a'.
                            column = column.Replace("\\'", "'");
                            column = column.Replace("\\\"", "\"");
                            if (NeedsBusinessKeyVO(varResult, column))
                            {
                                // New grid traversal, we don't want to entiteis, we want a businesskey instead because the calling framework is not able to
                                // handle the load for us so we create a miniature businesskey representation
                                varData = GetBusinessKeyVO(varResult);
                            }
                            else if (column.Contains("<columnLabel-xpath-column:"))
                            {
                                // A label column yields its literal text:
                                // "<columnLabel-xpath-column:Name>" gives "Name". Every ">" is
                                // removed, including any inside the label.
                                varData = column.Replace("<columnLabel-xpath-column:", "").Replace(">", "");
                            }
                            else
                            {
                                // The cast requires every record in the list to implement
                                // IXPathable; any other record makes this throw.
                                varData = XPathUtil.evaluateXPath((IXPathable)varResult, column);
                                if (varData is IBaseEntity)
                                {
                                    // Related entities are reduced to their id so that rows hold
                                    // plain values, not entity objects.
                                    varData = ((IBaseEntity)varData).getId();
                                }
                            }

                            // This runs after any of the branches above, so a task's displayName
                            // is rewritten whichever way it was produced.
                            if ((varResult is IBaseEntity) && IsEntityTask((IBaseEntity)varResult) && IsDisplayNameColumn(column))
                            {
                                varData = UpdateTaskDisplayNameWithFormattedValue((IBaseEntity)varResult, varData);
                            }
                        }
                        else
                        {
                            varData = ocolumn;
                        }
                        coldata.Add(varData);
                    }
                    executionResult.Add(coldata);
                }
                return executionResult;
            }
            else
            {
                // Unreachable after the conversion above while the field only holds null, a list
                // or an entity, as the constructor requires.
                throw new Exception("Invalid argument");
            }
        }

        /// <summary>
        /// Checks if the grid needs to return the bk vo (it return an special dto m) or if it can return the regular entity
        /// </summary>
        /// <param name="row">The row in the grid that will be analyzed</param>
        /// <param name="colName">The column in the grid that is being analyzed</param>
        /// <returns></returns>
        private static bool NeedsBusinessKeyVO(object row, string colName)
        {
            IBaseEntity entity = row as IBaseEntity;
            // Rows that are not entities never need the business-key form.
            if (entity == null)
                return false;

            // We'll only need to create a businesskey vo when colName is equals to the virtual entity surrogate key
            // this is because we don't want to generate labels for relationships when such records are loaded
            return entity.isVirtualEntity() &&
                (
                    string.Equals(colName, entity.getSurrogateKey(), StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(colName, "id", StringComparison.OrdinalIgnoreCase)
                );
        }
        /// <summary>
        /// Gets the appropiate VO representation of this object
        /// when you want to return only a surrogate key from a virtual entity, we need to add extra information like
        /// the entityname and the firstcolumn and secondcolumn so the engine is able to create a label based on each record
        /// the businesskeyvo will be sent back to the framework but the framework will be unable to load it because it contains
        /// some extra information in the vobusiness key like DISTINCT1 and others fields necessary for query metadata
        /// </summary>
        /// <param name="row">The entity that represents a row in our grid</param>
        /// <returns>The appropiate VO representation, either an entity, a string(id of the entity)
        /// or a DTO respresenting a businesskey vo
        /// </returns>
        private static object GetBusinessKeyVO(object row)
        {
            IBaseEntity entity = row as IBaseEntity;
            if (entity == null)
                return row;

            // Non-virtual entities fall back to their plain id.
            if (entity.isVirtualEntity())
            {
                var businessKey = new BusinessKeyWithIdVO();
                businessKey.BusinessKeys = entity.getVirtualBusinessKey();
                businessKey.IdEntity = entity.getIdEnt();
                businessKey.Id = entity.getId();
                return businessKey;
            }
            else
            {
                return entity.getId();
            }
        }

        /// <summary>
        /// Determines if the provided entity is a task or not.
        /// </summary>
        private static bool IsEntityTask(IBaseEntity entity)
        {
            // Exact, case-sensitive match on the entity name.
            return entity.getEntityName().Equals("GenericMetadataEntityTask");
        }

        /// <summary>
        /// Determines if the provided column has a name equals to displayName or not.
        /// </summary>
        private static bool IsDisplayNameColumn(string colName)
        {
            // Case-sensitive, so "DisplayName" is not treated as the display name column.
            return colName.Equals("displayName");
        }

        /// <summary>
        /// Updates the original task displayname using the provided value
        /// </summary>
        private static object UpdateTaskDisplayNameWithFormattedValue(IBaseEntity taskEntity, object valCell)
        {
            // Each Guid property must hold a parseable Guid, and every property read below must be
            // non-null, or this throws and the whole column evaluation fails.
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
         

            // Each catalog lookup gets the stored value as its fallback, so a missing translation
            // still shows the record's own text.
            var taskDbValue = resourceCatalog.GetStringMetadata(Guid.Parse(taskEntity.GetPropertyValue("Guid").ToString()), "DisplayName", valCell.ToString()); 
            var appDbValue = resourceCatalog.GetStringMetadata(Guid.Parse(taskEntity.GetPropertyValue("GuidApplication").ToString()), "DisplayName", taskEntity.GetPropertyValue("AppDisplayName").ToString());
            var classDbValue = resourceCatalog.GetStringMetadata(Guid.Parse(taskEntity.GetPropertyValue("GuidWfClass").ToString()), "DisplayName", taskEntity.GetPropertyValue("WfclsDisplayName").ToString());
            var version = taskEntity.GetPropertyValue("WfVersion").ToString();
            //{appDisplayName} - {pluralDisplay} - {taskDisplayName} (v{version})
            return string.Format("{0} - {1} - {2} (v{3})", appDbValue, classDbValue, taskDbValue, version);
        }
    }
}
