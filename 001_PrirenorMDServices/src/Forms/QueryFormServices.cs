/*
 * Reads every query form straight from the relational database and returns it as a QueryForm. The
 * query joins QUERYFORM through FORM and FORMCLASS to ENTITY, so each form also carries the
 * identifier of the entity that owns it.
 */
using System.Collections.Generic;
using System.Data;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Vision.DA;
using Prirenor.Injection.Attributes;
using System;

namespace Prirenor.MD.Services.Forms
{
    using QueryForm = Prirenor.MD.BusinessEntities.Forms.QueryForm;
    /// <summary>
    /// The attribute points callers to the replacement service, while
    /// DefaultInterfaceImplementation still registers this class as a singleton.
    /// </summary>
    [Obsolete("QueryFormServices is deprecated, please use Prirenor.MD.Services.QueryForms.QueryFormService instead.")]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryFormServices : ServiceBase<QueryForm>, IQueryFormServices
    {
        public QueryFormServices(ICatalogServices catalogServices)
            :base(catalogServices)
        {
        }

        /// <summary>
        /// Gets all persisted QueryForm
        /// </summary>
        /// <returns></returns>
        public List<QueryForm> GetAll()
        {
            // Created before the query runs, so an empty result still returns an empty list rather
            // than null.
            var queryForms = new List<QueryForm>();

            // The using block disposes the provider once the rows have been read.
            using (IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Inner joins leave out any query form whose form, form class or entity row is
                // missing.
                var query = "SELECT guidQueryForm, qfName, qfDisplayName, guidEnt, guidForm " +
                    "FROM QUERYFORM " +
                    "INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm " +
                    "INNER JOIN FORMCLASS ON FORMCLASS.idFormClass = FORM.idFormClass " +
                    "INNER JOIN ENTITY ON FORMCLASS.idEnt = ENTITY.idEnt";
                // Only the first table of the returned data set is read.
                DataTable dt = dp.RunQuery(query, "QUERYFORM").Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string qfName = Convert.ToString(dr["qfName"]);
                        string qfDisplayName = Convert.ToString(dr["qfDisplayName"]);
                        // Convert.ToString turns DBNull into an empty string, and the Guid
                        // constructor throws FormatException for that or for any malformed text,
                        // which aborts the whole load.
                        System.Guid guidQueryForm = new System.Guid(Convert.ToString(dr["guidQueryForm"]));
                        System.Guid guidEnt = new System.Guid(Convert.ToString(dr["guidEnt"]));
                        System.Guid guidForm = new System.Guid(Convert.ToString(dr["guidForm"]));
                        QueryForm queryForm = new QueryForm(guidQueryForm, qfName, qfDisplayName, guidForm);
                        // ParentId links the form to its owning entity through the joined ENTITY
                        // row.
                        queryForm.ParentId = guidEnt;

                        queryForms.Add(queryForm);
                    }
                }
            }

            return queryForms;
        }
    }
}
