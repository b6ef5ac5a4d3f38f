/*
 * Chooses which work-item cache service the engine uses and supplies a pass-through one. The
 * choice is computed on the first call and kept in a static field for the rest of the process: a
 * nonzero PF_WorkItemCacheServiceInstance setting wins, otherwise scheduler processing gets the
 * null service and everything else the default cache. NullWorkItemCacheService calls the given
 * getter on every lookup that takes one, reports nothing as cached and ignores every write or
 * removal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Prirenor.Injection;

using PrireNor.Web.Interfaces.WorkflowEngine;

namespace PrireNor.WFES
{
    using Prirenor.Settings;

    class WorkItemCacheFactory
    {
        internal static IWorkItemCacheService GetInstance()
        {
            // Any unrecognised value, such as 5 from the setting, falls back to the default cache
            // at index 0.
            switch (GetServiceType())
            {
                case EServiceType.DefaultService:
                    return _services[0];
				case EServiceType.NullService:
					return _services[1];
                default:
                    return _services[0];
            }
        }

        private static EServiceType GetServiceType()
        {
            // By the enum's order, a setting value of 1 selects the default service and 2 the null
            // service, while 0, the default, means no override. Once a value is stored, later
            // changes to the setting or to the scheduler flag are not seen.
            if (!_serviceType.HasValue)
            {
                bool isProcessingOnScheduler = WFEExecutionContext.IsProcessingOnScheduler;

                //si el valor se esta parcheando por web.config toma el valor definido
                EServiceType patchedValue = (EServiceType)CSettingsFactory.Settings.GetValue<int>("PF_WorkItemCacheServiceInstance", 0);

                //no hay patch definido
                if (patchedValue == EServiceType.None)
                {
                    //se esta ejecuntado en scheduler se uliza un servicio nulo
                    if (isProcessingOnScheduler)
                    {
                        _serviceType = EServiceType.NullService;
                    }
					//sino es default
					else
					{
						_serviceType = EServiceType.DefaultService;
					}
                }
                else
                {
                    _serviceType = patchedValue;
                }   
            }

            return _serviceType.Value;
        }

        /// <summary>
        /// The index order must match GetInstance: 0 is the caching service and 1 the null service;
        /// both are created once and shared.
        /// </summary>
        static IWorkItemCacheService[] _services = {
                                                       new WorkItemCacheService(),
													   new NullWorkItemCacheService()
                                                   };
        static EServiceType? _serviceType = null; 

        private enum EServiceType
        {
            None,
            DefaultService,
            NullService
        }
    }

    class NullWorkItemCacheService : IWorkItemCacheService
    {
        /// <summary>
        /// Reads through on each call and ignores addToCache: it returns the first row of the
        /// returned table, or null when the table has no rows.
        /// </summary>
        System.Data.DataRow IWorkItemCacheService.AddOrGetWorkItemById(long idWorkitem, bool addToCache, Func<long, System.Data.DataTable> getterFunc)
        {
            DataTable table = getterFunc(idWorkitem);
            if (table.Rows.Count > 0)
            {
                return table.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// FoundOnCache is always false here; the rows are exposed as a lazily cast sequence over
        /// the table.
        /// </summary>
        AddOrGetReturn<IEnumerable<DataRow>> IWorkItemCacheService.AddOrGetWorkItemList(int idCase, bool forceUpdate, Func<int, DataTable> getterFunc)
        {
            var dataTable = getterFunc(idCase);
            return new AddOrGetReturn<IEnumerable<DataRow>>
                       {
                           FoundOnCache = false,
                           ReturnObject = dataTable.Rows.Cast<DataRow>()
                       };
        }

        IEnumerable<DataRow> IWorkItemCacheService.AddOrGetWorkItemList(int idCase, int idTask, bool forceUpdate, Func<int, int, DataTable> getterFunc)
        {
            var dataTable = getterFunc(idCase, idTask);
            return dataTable.Rows.Cast<DataRow>();
        }

        AddOrGetReturn<DataTable> IWorkItemCacheService.AddOrGetWorkItemTable(int idCase, bool forceUpdate, Func<int, DataTable> getterFunc)
        {
            var dataTable = getterFunc(idCase);
            return new AddOrGetReturn<DataTable>
                       {
                           FoundOnCache = false,
                           ReturnObject = dataTable
                       };
        }

        void IWorkItemCacheService.AddOrUpdateWorkItem(CWorkItem workItem)
        {
        }

        /// <summary>
        /// Nothing is cached, so filters, id lookups and TryGetWorkItem always report no match.
        /// </summary>
        IEnumerable<DataRow> IWorkItemCacheService.FilterWorkItems(string filter)
        {
            return new DataRow[] { };
        }

        long? IWorkItemCacheService.GetWorkItemId(int idCase, int idTask)
        {
            return null;
        }

        void IWorkItemCacheService.RemoveAllWorkItemsForProcess(int idCase)
        {
        }

        void IWorkItemCacheService.RemoveWorkItem(long iWorkItemId)
        {
        }

        Tuple<bool, DataRow> IWorkItemCacheService.TryGetWorkItem(int idCase, int idTask)
        {
            return new Tuple<bool, DataRow>(false, null);
        }

        void IWorkItemCacheService.UpdateScope(long idWorkitem, long idNewScope)
        {
        }

        void IWorkItemCacheService.UpdateWorkItem(CWorkItem workItem)
        {
        }
    }
}
