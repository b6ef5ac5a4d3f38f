/*
 * Reads and writes interface instances and the rows that depend on them: parameters, parameter
 * errors, XSL transforms and entity schemas. Lookups build a filter string with String.Format from
 * the given id, or pass the caller's text through unchanged, and hand it to the persistence
 * manager's Query or Load. The two content updates load one instance and set each text field to
 * its UTF-8 bytes, or to null when the text is null or empty. They then save all fields with a
 * single Update. Deletions remove dependent rows before the instance itself, and the detach path
 * may first unlink a render or stop altogether.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.BusinessEntities.Integration;
using Prirenor.Persistence;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Rules;

namespace Prirenor.DataServices.Integration
{
    /// <summary>
    /// DataFacade for Integration 
    /// </summary>
    public sealed class IntegrationDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Internal, so instances come only from inside this assembly. Both arguments go to the
        /// base class, which supplies the _persistenceManager used by the queries below.
        /// </summary>
        internal IntegrationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {

        }

        /// <summary>
        /// Returns an empty list of interface instances
        /// </summary>
        /// <returns>List of interface instances</returns>
        public List<InterfaceInstance> GetNotUsedInterfaceInstances()
        {
            // No query is run; each call returns a new empty list.
            return new List<InterfaceInstance>();
        }

        public List<InterfaceInstance> GetInterfaceInstancesByTask(int idTask)
        {
            // The task id is formatted straight into the filter, e.g. 42 gives "IdTask = 42".
            return this._persistenceManager.Query<InterfaceInstance>(String.Format("IdTask = {0}", idTask));
        }

        public InterfaceInstance GetInterfaceInstance(int idInterfaceinstance)
        {
            return this._persistenceManager.Load<InterfaceInstance>(idInterfaceinstance, false);
        }

        /// <summary>
        /// Gets interface instance parameters by interface id
        /// </summary>
        /// <param name="idInterface"></param>
        /// <returns>Interface instace parameters</returns>
        public List<InterfaceParameter> GetInterfaceParamsByIdInterface(int idInterface)
        {
            // Filters through the parameter's InterfaceInstance relation. If interface 7 has two
            // instances, the parameters of both are returned together.
            return _persistenceManager.Query<InterfaceParameter>(string.Format("InterfaceInstance.IdInterface = {0}", idInterface));
        }

        /// <summary>
        /// Gets interface parameters from an interface instance
        /// </summary>
        /// <param name="interfaceInstance">Interface instance</param>
        /// <returns>Interface instace parameters</returns>
        private List<InterfaceParameter> GetInterfaceParameters(InterfaceInstance interfaceInstance)
        {
            // Private helper for DeleteInterfaceRelated; it reads interfaceInstance.Id, so the
            // argument must not be null.
            return _persistenceManager.Query<InterfaceParameter>(String.Format("IdInterfaceInstance = {0}", interfaceInstance.Id));
        }

        /// <summary>
        /// Gets interface instances by rule
        /// </summary>
        /// <param name="rule">Rule</param>
        /// <returns>List of interface instance entities</returns>
        public List<InterfaceInstance> GetInterfaceInstancesByRule(Rule rule)
        {
            // Matches instances whose error-handling rule GUID equals rule.Guid. The rule is
            // dereferenced, so it must not be null.
            return _persistenceManager.Query<InterfaceInstance>(String.Format("GuidRuleToManageError = {0}", rule.Guid));
        }

        /// <summary>
        /// Gets interface  by query
        /// </summary>
        /// <param name="query">Query filter</param>
        /// <returns>List of interface entities</returns>
        public List<BusinessEntities.Integration.Interface> GetInterface(string query)
        {
            // The caller's filter text is passed to Query unchanged.
            return _persistenceManager.Query<BusinessEntities.Integration.Interface>(query);
        }

        public void UpdateInterfaceInstanceForm(int idInterfaceInstance)
        {
            // Loads the instance and saves it back with no field changed in between.
            InterfaceInstance interfaceInstance = _persistenceManager.Load<InterfaceInstance>(idInterfaceInstance);
            _persistenceManager.Update(interfaceInstance);
        }

        /// <summary>
        /// Update a custom table shcemas for an interface
        /// </summary>
        /// <param name="idInterfaceInstance">Interface instance Id</param>
        /// <param name="inputCustomTable">Schema for input table</param>
        /// <param name="outputCustomTable">Schema for output table</param>
        public void UpdateCustomTablesSchemas(int idInterfaceInstance, string inputCustomTable, string outputCustomTable)
        {
            InterfaceInstance interfaceInstance = _persistenceManager.Load<InterfaceInstance>(idInterfaceInstance);
            // Null and empty text are treated alike and clear the column. For example, "" stores
            // null, while "<t/>" stores its UTF-8 bytes.
            if (!string.IsNullOrEmpty(inputCustomTable))
            {
                interfaceInstance.InputCustomTable = UTF8Encoding.UTF8.GetBytes(inputCustomTable);
            }
            else
            {
                interfaceInstance.InputCustomTable = null;
            }

            if (!string.IsNullOrEmpty(outputCustomTable))
            {
                interfaceInstance.OutputCustomTable = UTF8Encoding.UTF8.GetBytes(outputCustomTable);
            }
            else
            {
                interfaceInstance.OutputCustomTable = null;
            }

            // Both schema columns are saved together in one Update after each has been set.
            _persistenceManager.Update(interfaceInstance);   
        }

        /// <summary>
        /// Update mapping and wsdl for an interface instance
        /// </summary>
        /// <param name="idInterfaceInstance">Interface instance Id</param>
        /// <param name="inputMapping">Input mapping xml</param>
        /// <param name="outputMapping">Output mapping xml</param>
        /// <param name="queryParamMapping">Query mapping xml</param>
        /// <param name="WSDL">Xml description of a web service</param>
        public void UpdateMappingAndWSDL(int idInterfaceInstance, string inputMapping, string outputMapping, string queryParamMapping, string WSDL)
        {
            InterfaceInstance interfaceInstance = _persistenceManager.Load<InterfaceInstance>(idInterfaceInstance);

            // Same null-or-empty test as above, written out explicitly. Each of the four blobs
            // below is handled independently, so one argument can be cleared while others are
            // replaced.
            if (outputMapping != null && outputMapping!= String.Empty)
            {
                interfaceInstance.OutputMapping = UTF8Encoding.UTF8.GetBytes(outputMapping);
            }else
            {
                interfaceInstance.OutputMapping = null;
            }

            if (inputMapping != null && inputMapping != String.Empty)
            {
                interfaceInstance.InputMapping = UTF8Encoding.UTF8.GetBytes(inputMapping);
            }
            else
            {
                interfaceInstance.InputMapping = null;
            }

            if (queryParamMapping != null && queryParamMapping != String.Empty)
            {
                interfaceInstance.QueryParamsMapping = UTF8Encoding.UTF8.GetBytes(queryParamMapping);
            }
            else
            {
                interfaceInstance.QueryParamsMapping = null;
            }

            if (WSDL != null && WSDL != String.Empty)
            {
                interfaceInstance.WSDL = UTF8Encoding.UTF8.GetBytes(WSDL);
            }
            else
            {
                interfaceInstance.WSDL = null;
            }


            // One Update persists all four fields at once.
            _persistenceManager.Update(interfaceInstance);
        }

        /// <summary>
        /// Deletes all records related with interface
        /// </summary>
        /// <param name="idInterfaceInstance">Interface instance identifier</param>
        /// <param name="isDetach">Wether it is going to be detach or not , in case it's detach, it will drop relation om render too</param>
        public void DeleteInterfaceInstance(Guid idInterfaceInstance, bool isDetach)
        {
            // Only the detach path looks for renders whose button points at this instance.
            if(isDetach)
            {
                var renders = this._persistenceManager.Query<Render>(String.Format("GuidButtonInterface = {0}", idInterfaceInstance));
                // With exactly one render, its button link is cleared and saved before the
                // deletions below run.
                if (renders.Count == 1)
                {
                    Render render = renders[0];
                    render.IdButtonInterface = null;
                    this._persistenceManager.Update(render);
                }
                // Multiple renders use the interface
                else if (renders.Count > 1)
                {
                    // With more than one render, the method leaves without unlinking or deleting
                    // anything. With no render, it falls through to the deletions.
                    return;
                }
            }

            // Errors are selected through their parameter's instance id, so they are removed
            // before the parameters they hang off. The XSL and schema rows follow, and the
            // instance itself comes last.
            this._persistenceManager.Delete<InterfaceError>(String.Format("InterfaceParameter.IdInterfaceInstance = {0}", idInterfaceInstance));
            this._persistenceManager.Delete<InterfaceParameter>(String.Format("IdInterfaceInstance = {0}", idInterfaceInstance));
            this._persistenceManager.Delete<EntitySchemaXSL>(String.Format("RelatedOutputParameters.IdInterfaceInstance = {0}", idInterfaceInstance));
            this._persistenceManager.Delete<EntitySchemaXSL>(String.Format("RelatedInputParameters.IdInterfaceInstance = {0}", idInterfaceInstance));
            this._persistenceManager.Delete<EntitySchema>(String.Format("RelatedInterfaceParameters.IdInterfaceInstance = {0}", idInterfaceInstance));
            // The instance row is deleted only after all of its dependent rows.
            this._persistenceManager.Delete<InterfaceInstance>(idInterfaceInstance);
        }

        /// <summary>
        /// Removes each parameter of the instance together with its errors and linked XSL and
        /// schema rows. The instance row itself is not deleted here.
        /// </summary>
        public void DeleteInterfaceRelated(InterfaceInstance interfaceInstance)
        {
            foreach (var parameter in this.GetInterfaceParameters(interfaceInstance))
            {
                // Errors for this parameter are deleted before the parameter itself.
                this._persistenceManager.Delete<InterfaceError>(String.Format("IdInterfaceParameter = {0}", parameter.Id));
                this._persistenceManager.Delete(parameter);
                // Each linked row is deleted only when its id is set. A parameter with no input
                // XSL, output XSL or schema skips the matching delete.
                if (parameter.IdEntitySchemaXslIn != null)
                {
                    this._persistenceManager.Delete<EntitySchemaXSL>(String.Format("Id = {0}", parameter.IdEntitySchemaXslIn));
                }
                if (parameter.IdEntitySchemaXslOut != null)
                {
                    this._persistenceManager.Delete<EntitySchemaXSL>(String.Format("Id = {0}", parameter.IdEntitySchemaXslOut));
                }
                if (parameter.IdEntitySchema != null)
                {
                    this._persistenceManager.Delete<EntitySchema>(String.Format("Id = {0}", parameter.IdEntitySchema));
                }
            }
        }
    }
}
