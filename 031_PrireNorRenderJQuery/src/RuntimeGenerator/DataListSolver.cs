/*
 * Builds the text of a list expression from a control's "data" settings, for use as a metavalue.
 * GetEntityName turns the control's "xpath" property into an entity through the entity manager,
 * and that entity's Name and DisplayAttrib fill the list namespace and display column.
 * SolveMetavalue then wraps entity-list in optional localize and sort calls and always finishes
 * with a columns call on 'Id' and the display attribute. The three flags sort-attribute, filter
 * and localizable select one of eight fixed string shapes.
 */
using System;


using PrireNor.EntityManager;

using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.Cache;
using Prirenor.Settings;
using PrireNor.Util;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities;

using System.Web.UI.WebControls;
using System.Web;

using Prirenor.Trace;



namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Resolves data-list-metavalue
    /// </summary>
    public class DataListSolver : MetavalueSolver
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of DataListSolver
        /// </summary>
        /// <param name="decisionTable"></param>
        public DataListSolver(DecisionTableDefinition decisionTable)
            : base(decisionTable)
        {
        }
        #endregion Constructors
        /// <summary>
        /// Splits the xpath at its first dot: the part before names the root entity and the rest is
        /// passed on as a name path, so "Order.Customer" looks up "Order" and then resolves
        /// "Customer" within it. An xpath with no dot makes Substring throw, and that, like any
        /// other exception here, yields null.
        /// </summary>
        private CEntity GetEntityName(string xpath)
        {
            try
            {
                int i = xpath.IndexOf('.');
                CEntity entity = CEntityManager.GetEntity(xpath.Substring(0, i));
                string namepath = xpath.Substring(i + 1, xpath.Length-i-1);
                // A missing root entity returns null before the name path is resolved.
                if(entity == null)
                {
                    return null;
                }
                return PrireNor.PAL.Util.BACEntityManagerUtil.GetEMEntityXPath(entity, namepath);
            }
            catch
            {
                return null;
            }
        } 

        #region Methods

        /// <summary>
        /// Resolves metavalue for this provider
        /// </summary>
        /// <param name="jsonRender"></param>
        /// <param name="renderSolution"></param>
        /// <param name="metaValue"></param>
        /// <returns></returns>
        public override string SolveMetavalue(Prirenor.UtilCommon.JSON.JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            Prirenor.UtilCommon.JSON.JSONObject jsonprops = jsonRender.getJSONObject("properties");

            Prirenor.UtilCommon.JSON.JSONObject listProperties = jsonprops.getJSONObject("data");
            CEntity xpath = GetEntityName(jsonprops.getString("xpath"));
            // Placeholder texts stand in when the entity cannot be found, so the expression is
            // still produced instead of failing.
            string listNameSpace = "MissingEntiy";
            if(xpath != null)
            {
                listNameSpace = xpath.Name;
            }
            string displayAttr = "MissingDisplayAttrib";
            if (xpath != null)
            {
                displayAttr = xpath.DisplayAttrib;
            }

            // Only the presence of each key matters for localizable; its value is never read. Sort
            // and filter values are inserted verbatim between single quotes.
            if (listProperties.has("sort-attribute"))
            {
                string sortAttribute = listProperties.getString("sort-attribute");

                if (listProperties.has("filter"))
                {
                    string filter = listProperties.getString("filter");
                    if(listProperties.has("localizable"))
                    {
                        // Example: namespace "Item", filter "F", sort "Code" and display "Label"
                        // give columns(sort(localize(entity-list('Item', 'F')), 'Code'), 'Id',
                        // 'Label').
                        return "columns(sort(localize(entity-list('" + listNameSpace + "', '" + filter + "')), '" + sortAttribute + "'), 'Id', '"+displayAttr+"')";
                    }
                    else
                    {
                        return "columns(sort(entity-list('" + listNameSpace + "', '" + filter + "'), '" + sortAttribute + "'), 'Id', '" + displayAttr + "')";
                    }
                }
                else
                {
                    if (listProperties.has("localizable"))
                    {
                        return "columns(sort(localize(entity-list('" + listNameSpace + "')), '" + sortAttribute + "'), 'Id', '" + displayAttr + "')";
                    }
                    else
                    {
                        return "columns(sort(entity-list('" + listNameSpace + "'), '" + sortAttribute + "'), 'Id', '" + displayAttr + "')";
                    }
                }
            }
            else
            {
                if (listProperties.has("filter"))
                {
                    string filter = listProperties.getString("filter");
                    if(listProperties.has("localizable"))
                    {
                        return "columns(localize(entity-list('" + listNameSpace + "', '" + filter + "')), 'Id', '" + displayAttr + "')";
                    }
                    else
                    {
                        return "columns(entity-list('" + listNameSpace + "', '" + filter + "'), 'Id', '" + displayAttr + "')";
                    }
                }
                else
                {
                    if(listProperties.has("localizable"))
                    {
                        return "columns(localize(entity-list('" + listNameSpace + "')), 'Id', '" + displayAttr + "')";
                    }
                    else
                    {
                        // With no flags the result is just columns(entity-list('Item'), 'Id',
                        // 'Label').
                        return "columns(entity-list('" + listNameSpace + "'), 'Id', '" + displayAttr + "')";
                    }
                }
            }
        }
        #endregion
    }
}
