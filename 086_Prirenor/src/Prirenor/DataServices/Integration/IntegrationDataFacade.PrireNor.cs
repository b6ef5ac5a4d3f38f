using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.BusinessEntities.Forms;
using PrireNor.BusinessEntities.Organization;
using PrireNor.BusinessEntities.Rules;
using PrireNor.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Settings;
using Vision.Trace;
using PrireNor.BusinessEntities.Integration;
using InterfaceInstance = Prirenor.BusinessEntities.Integration.InterfaceInstance;
using InterfaceParameter = Prirenor.BusinessEntities.Integration.InterfaceParameter;
using Rule = PrireNor.BusinessEntities.Rules.Rule;
using Render = PrireNor.BusinessEntities.Forms.Render;
using InterfaceError = Prirenor.BusinessEntities.Integration.InterfaceError;
using EntitySchemaXSL = Prirenor.BusinessEntities.Integration.EntitySchemaXSL;
using EntitySchema = Prirenor.BusinessEntities.Integration.EntitySchema;

namespace PrireNor.DataServices.Integration
{
    /// <summary>
    /// Represents the Integration Data Facade
    /// </summary>
    public sealed class IntegrationDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Init an instance of the IntegrationDataFacade class
        /// </summary>
        /// <param name="persistenceManager">The persistence manager implementation</param>
        /// <param name="parentDataContext">The parent data context</param>
        internal IntegrationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Gets the interface instances that are not used.
        /// </summary>
        /// <returns>An empty interface instances list.</returns>        
        public List<InterfaceInstance> GetNotUsedInterfaceInstances()
        {
            // Always returns an empty list. No query is made.
            return new List<InterfaceInstance>();
        }

        /// <summary>
        /// Gets the interface instances many for a selected task.
        /// </summary>
        public List<InterfaceInstance> GetInterfaceInstancesByTask(int idTask)
        {
            // The id is an int, so formatting it into the clause yields only digits. For example,
            // 42 gives "IdTask = 42".
            return _persistenceManager.Query<InterfaceInstance>(String.Format("IdTask = {0}",
                idTask));
        }

        /// <summary>
        /// Gets a interface instance by its id
        /// </summary>
        public InterfaceInstance GetInterfaceInstance(int idInterfaceinstance)
        {
            return _persistenceManager.Load<InterfaceInstance>(idInterfaceinstance, false);
        }

        /// <summary>
        /// Gets the interface parameter associated to an interface.
        /// </summary>
        public List<InterfaceParameter> GetInterfaceParamsByIdInterface(int idInterface)
        {
            // Filters through the related instance, returning the parameters of every instance of
            // the interface rather than of a single instance.
            return _persistenceManager.Query<InterfaceParameter>(String.Format("InterfaceInstance.IdInterface = {0}",
                idInterface));
        }

        /// <summary>
        /// Retrieves the interface parameters for a given interface instance
        /// </summary>
        /// <param name="interfaceInstance">Interface instance</param>
        /// <returns>Interface parameters list</returns>
        private List<InterfaceParameter> GetInterfaceParameters(InterfaceInstance interfaceInstance)
        {
            // Reads interfaceInstance.Id, so a null instance throws here.
            return _persistenceManager.Query<InterfaceParameter>(String.Format("IdInterfaceInstance = {0}",
                interfaceInstance.Id));
        }

        /// <summary>
        /// Retrieves all the interface instances containing the given rule
        /// </summary>
        /// <param name="rule">Rule instance</param>
        /// <returns>List of interface instances</returns>
        public List<InterfaceInstance> GetInterfaceInstancesByRule(Rule rule)
        {
            return _persistenceManager.Query<InterfaceInstance>(String.Format("IdRuleToManageError = {0}",
                rule.IdRule));
        }

        /// <summary>
        /// Retrieves interface list by the clause specified
        /// </summary>
        /// <param name="query">Query to retrieve the interfaces</param>
        /// <returns>Interface list</returns>
        public List<PrireNor.BusinessEntities.Integration.Interface> GetInterface(string query)
        {
            return _persistenceManager.Query<PrireNor.BusinessEntities.Integration.Interface>(query);
        }

        /// <summary>
        /// After loading the interfaceInstance above, if the plugin that it is using needs the interface instance form
        /// it will be needed to update the interface instance form.
        /// </summary>
        /// <param name="idInterfaceInstance">The interface instance id</param>
        public void UpdateInterfaceInstanceForm(int idInterfaceInstance)
        {
            InterfaceInstance interfaceInstanceModified = _persistenceManager.Load<InterfaceInstance>(idInterfaceInstance);
            // Writes the entity back unchanged; any effect comes from what the persistence layer
            // does on update.
            _persistenceManager.Update(interfaceInstanceModified);
        }

        /// <summary>
        /// Update the schemas of the custom tables
        /// </summary>
        /// <param name="idInterfaceInstance">The interface instance id</param>
        /// <param name="inputCustomTable">The input custom table</param>
        /// <param name="outputCustomTable">The output custom table</param>
        public void UpdateCustomTablesSchemas(int idInterfaceInstance, string inputCustomTable, string outputCustomTable)
        {
            InterfaceInstance interfaceInstanceModified = _persistenceManager.Load<InterfaceInstance>(idInterfaceInstance);

            // A null or empty string clears the stored schema instead of storing an empty byte
            // array, so readers see null for "no schema".
            if (!string.IsNullOrEmpty(inputCustomTable))
            {
                interfaceInstanceModified.InputCustomTable = System.Text.Encoding.UTF8.GetBytes(inputCustomTable);
            }
            else
            {
                interfaceInstanceModified.InputCustomTable = null;
            }

            if (!string.IsNullOrEmpty(outputCustomTable))
            {
                interfaceInstanceModified.OutputCustomTable = System.Text.Encoding.UTF8.GetBytes(outputCustomTable);
            }
            else
            {
                interfaceInstanceModified.OutputCustomTable = null;
            }

            _persistenceManager.Update(interfaceInstanceModified);
        }

        /// <summary>
        /// After loading the interfaceInstance above, it will be needed to update the interface instance with the new 
        /// input and output mappings and the new WSDL
        /// </summary>
        /// <param name="idInterfaceInstance">The interface instance id</param>
        /// <param name="inputMapping">The new input mapping</param>
        /// <param name="outputMapping">The new output mapping</param>
        /// <param name="queryParamMapping">The new query parameter mapping</param>
        /// <param name="WSDL">The new WSDL</param>
        public void UpdateMappingAndWSDL(int idInterfaceInstance, string inputMapping, string outputMapping, string queryParamMapping, string WSDL)
        {
            InterfaceInstance interfaceInstanceModified = _persistenceManager.Load<InterfaceInstance>(idInterfaceInstance);

            // Each of the four fields follows the same rule: non-empty text is stored as UTF-8
            // bytes, and null or empty text clears the field.
            if (outputMapping != null && outputMapping != string.Empty)
            {
                interfaceInstanceModified.OutputMapping = System.Text.Encoding.UTF8.GetBytes(outputMapping);
            }
            else
            {
                interfaceInstanceModified.OutputMapping = null;
            }

            if (inputMapping != null && inputMapping != string.Empty)
            {
                interfaceInstanceModified.InputMapping = System.Text.Encoding.UTF8.GetBytes(inputMapping);
            }
            else
            {
                interfaceInstanceModified.InputMapping = null;
            }

            if (queryParamMapping != null && queryParamMapping != string.Empty)
            {
                interfaceInstanceModified.QueryParamsMapping = System.Text.Encoding.UTF8.GetBytes(queryParamMapping);
            }
            else
            {
                interfaceInstanceModified.QueryParamsMapping = null;
            }

            if (WSDL != null && WSDL != string.Empty)
            {
                interfaceInstanceModified.WSDL = System.Text.Encoding.UTF8.GetBytes(WSDL);
            }
            else
            {
                interfaceInstanceModified.WSDL = null;
            }

            // All four fields are written in one update, so passing null for one mapping erases it
            // even when only another mapping was meant to change.
            _persistenceManager.Update(interfaceInstanceModified);
        }

        /// <summary>
        /// With isDetach, the render button linked to the instance is unlinked first. When more
        /// than one render points at the instance, nothing is unlinked or deleted.
        /// </summary>
        public void DeleteInterfaceInstance(int idInterfaceInstance, bool isDetach)
        {
            if (isDetach)
            {
                List<Render> renders = _persistenceManager.Query<Render>(String.Format("IdButtonInterface = {0}", idInterfaceInstance));
                // Exactly one linked render is unlinked. When none are linked, deletion simply
                // goes ahead.
                if (renders.Count == 1)
                {
                    Render render = renders[0];
                    render.IdButtonInterface = null;
                    _persistenceManager.Update(render);
                }
                else if (renders.Count > 1)
                {
                    return;
                }
            }

            // Dependents go before their parents: each parameter goes after its errors and before
            // the XSL and schema rows it names, and the instance itself is deleted last.
            DeleteInterfaceRelated(new InterfaceInstance { Id = idInterfaceInstance });
            _persistenceManager.Delete<InterfaceInstance>(idInterfaceInstance);
        }

        public void DeleteInterfaceRelated(InterfaceInstance interfaceInstance)
        {
            // Unlike DeleteInterfaceInstance, this keeps the instance itself and removes only its
            // parameters and their dependents.
            List<InterfaceParameter> interfaceParameters = GetInterfaceParameters(interfaceInstance);
            foreach (InterfaceParameter interfaceParameter in interfaceParameters)
            {
                // The parameter's errors are deleted before the parameter. The XSL and schema rows
                // are deleted afterwards using ids still held in memory.
                _persistenceManager.Delete<InterfaceError>(String.Format("IdInterfaceParameter = {0}", interfaceParameter.Id));
                _persistenceManager.Delete(interfaceParameter);

                // A null id means no such record exists, so no delete is issued.
                if (interfaceParameter.IdEntitySchemaXslIn != null)
                {
                    _persistenceManager.Delete<EntitySchemaXSL>(String.Format("Id = {0}", interfaceParameter.IdEntitySchemaXslIn));
                }

                if (interfaceParameter.IdEntitySchemaXslOut != null)
                {
                    _persistenceManager.Delete<EntitySchemaXSL>(String.Format("Id = {0}", interfaceParameter.IdEntitySchemaXslOut));
                }

                if (interfaceParameter.IdEntitySchema != null)
                {
                    _persistenceManager.Delete<EntitySchema>(String.Format("Id = {0}", interfaceParameter.IdEntitySchema));
                }
            }
        }
    }
}
