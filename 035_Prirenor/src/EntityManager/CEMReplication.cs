/*
 * Runs data replication jobs entity by entity. It loads the replication jobs from metadata and
 * pairs each with its next run time from a data set. For a job it picks either all of its entities
 * or one entity plus the entities that entity references, orders them so referenced entities come
 * first, and replicates them one at a time. Each entity replication runs inside its own registered
 * operation cache and external transaction, which is committed on success and rolled back on
 * failure. The public entry points log each job's outcome through the injected log service, commit
 * any open log transaction, and rethrow failures.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.EntityManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;

    using PrireNor.Cache;
    using PrireNor.Defs;
    using PrireNor.EntityManager.Replication;
    using PrireNor.Log;

    using Prirenor.Injection;
    using Prirenor.Metadata;
    using Prirenor.Trace;

    using DA;

    /// <summary>
    /// Implements the CEMReplication class
    /// </summary>
    public class CEMReplication
    {
        #region "Private properties"

        /// <summary>
        /// These fields are static, so both tracers are shared by all instances and fetched only
        /// once, on first access through the properties below.
        /// </summary>
        private static Tracer m_SchedulerTracer;
        private static Tracer m_ReplicationTracer;

        /// <summary>
        /// Scheduler Tracer.
        /// </summary>
        private static Tracer SchedulerTracer
        {
            get
            {
                if (m_SchedulerTracer == null)
                {
                    m_SchedulerTracer = TraceManager.GetTrace(PrireNorTraces.Scheduler);
                }

                return m_SchedulerTracer;
            }
        }

        /// <summary>
        /// Replication tracer.
        /// </summary>
        private static Tracer ReplicationTracer
        {
            get
            {
                if (m_ReplicationTracer == null)
                {
                    m_ReplicationTracer = TraceManager.GetTrace(PrireNorTraces.Replication);
                }

                return m_ReplicationTracer;
            }
        }

        #endregion

        /// <summary>
        /// Clean or not, the operational cache.
        /// </summary>
        private bool _cleanOperationalCache;
        /// <summary>
        /// Receives one success or failure entry for each job run by ReplicateEntity(int) or
        /// ReplicateAll; RunReplication itself writes nothing here.
        /// </summary>
        private readonly IReplicationLogServices _logService;

        /// <summary>
        /// Leaves the cache flag false, so replicated entities are not refreshed in the entity
        /// cache afterwards.
        /// </summary>
        public CEMReplication(IReplicationLogServices logServices)
        {
            this._logService = logServices;
        }

        public CEMReplication(IReplicationLogServices logServices, bool cleanOperationalCache)
            : this(logServices)
        {
            // When true, each entity is passed to CEntityManager.UpdateCache right after it has
            // been replicated.
            this._cleanOperationalCache = cleanOperationalCache;
        }

        /// <summary>
        /// Perform the replication for one entity
        /// </summary>
        /// <param name="idEntity">Entity id</param>
        public void ReplicateEntity(int idEntity)
        {
            // Uses the first configured job whose entity list contains this id; only that job
            // runs, limited to this entity and the entities it references.
            CReplication oRep = this.GetReplicationForEntity(idEntity);

            if (oRep == null)
            {
                throw new ReplicationConfigurationNotFoundException();
            }

            try
            {
                this.RunReplication(oRep, idEntity);
                this._logService.AddToExecutionLog(oRep.Job.Id.Value);
            }
            catch (Exception ex)
            {
                // The job id is logged together with the exception, and the original exception is
                // then rethrown to the caller.
                this._logService.AddToExecutionLog(oRep.Job.Id.Value, ex);
                throw;
            }
            finally
            {
                //Close transaction if open
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction();
                }
            }
        }
        
        /// <summary>
        /// Perform the replication for all configurations
        /// </summary>
        public void ReplicateAll()
        {
            try
            {
                //Get all replications
                CReplication[] arReps = this.GetAllReplications();

                //Execute each Replication process
                if (arReps != null)
                {
                    foreach (CReplication oRep in arReps)
                    {
                        try
                        {
                            this.RunReplication(oRep, -1);
                            this._logService.AddToExecutionLog(oRep.Job.Id.Value);
                        }
                        catch (Exception ex)
                        {
                            this._logService.AddToExecutionLog(oRep.Job.Id.Value, ex);
                            // With -1 every entity of the job runs; rethrowing here leaves the
                            // remaining jobs unrun, but the finally block below still commits the
                            // log transaction.
                            throw;
                        }
                    }
                }
            }
            finally
            {
                //Close transaction if open
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction();
                }
            }
        }

        /// <summary>
        /// Runs a replication
        /// </summary>
        /// <param name="oRep"></param>
        public void RunReplication(IReplication oRep)
        {
            // GetEntitiesToReplicate treats any id of zero or below as "all", so this replicates
            // every entity configured for the job.
            this.RunReplication(oRep, -1);
        }

        /// <summary>
        /// Runs a replication taking into account the priority order of replications 
        /// by entities
        /// </summary>
        /// <param name="configReplication"></param>
        /// <param name="idEntityTo">Entity to run a replication. if value is less than zero execute all the replication entities</param>
        public void RunReplication(IReplication configReplication, int idEntityTo) 
        {
            try 
            {
                //Gets all entities to replication
                CReplicationAdapterDA objReplicationAdapterDa = new CReplicationAdapterDA();
                // Each row's idEnt is an entity configured for the job; selection, dependency
                // sorting and execution below all work from this list.
                DataTable sourceAllEntitiesFromSchema = objReplicationAdapterDa.GetRepEntities(configReplication.Job.Id.Value);
                ArrayList entitiesToReplicate = new ArrayList(sourceAllEntitiesFromSchema.Rows.Count);

                //Find a entities to replicate
                GetEntitiesToReplicate(idEntityTo, sourceAllEntitiesFromSchema, entitiesToReplicate);

                //sort entities by sequence
                ArrayList entitiesSorted = SortEntitiesToReplicate(entitiesToReplicate);

                //Execute in order all entities
                ExcecuteEntitiesToReplicate(configReplication, entitiesSorted);
            } 
            catch (Exception e) 
            {
                // Only the message goes to the scheduler trace; the exception is rethrown
                // unchanged.
                SchedulerTracer.TraceInformation("Run Replication Error: " + e.Message.ToString());
                throw;
            }
        }

        #region Auxiliar Methods

        /// <summary>
        /// Fills entitiesToReplicate. For an id above zero, that entity comes first, followed by
        /// every entity it reaches through related-entity attributes within the job's schema. The
        /// requested id is added even if the schema rows do not list it. For zero or a negative id,
        /// all schema entities are added in row order.
        /// </summary>
        private static void GetEntitiesToReplicate(int idEntityToReplicate, DataTable sourceAllEntitiesFromSchema, ArrayList entitiesToReplicate)
        {
            ArrayList allEntitiesFromSchema = new ArrayList();
            foreach (DataRow currentRow in sourceAllEntitiesFromSchema.Rows)
            {
                allEntitiesFromSchema.Add(Convert.ToInt32(currentRow["idEnt"].ToString()));
            }

            //Found childs to replicate
            if (idEntityToReplicate > 0)
            {
                entitiesToReplicate.Add(idEntityToReplicate);
                FindEntitiesToReplicate(idEntityToReplicate, entitiesToReplicate, allEntitiesFromSchema);
            }
            else
            {
                entitiesToReplicate.AddRange(allEntitiesFromSchema);
            }
        }

        /// <summary>
        /// Orders the selected entities so that each comes after the entities of this run that it
        /// references. Example: with [A, B, C], A referencing B and B referencing C, the first pass
        /// skips A and B and places C, the second pass places B, and the third places A, giving [C,
        /// B, A].
        /// </summary>
        private static ArrayList SortEntitiesToReplicate(ArrayList arrRepEnts)
        {
            ArrayList arrSortedEntities = new ArrayList(arrRepEnts.Count);

            int indexEntity = 0;
            bool dependent = true;
            // Each pass places at most one entity and then restarts the scan from the start of the
            // list. The loop ends once the number placed equals the number of entries.
            while (indexEntity < arrRepEnts.Count)
            {
                foreach (int idEnt in arrRepEnts)
                {
                    if (arrSortedEntities.Contains(idEnt))
                    {
                        continue;
                    }

                    dependent = true;
                    foreach (CAttribute oAtt in CEntityManager.GetEntity(idEnt).Attributes.Values)
                    {
                        // An entity waits while it has a non-excluded attribute pointing at
                        // another entity of this run that is not yet placed. Self references and
                        // references to entities outside the run never hold it back.
                        if (oAtt.IdRelatedEntity > 0 && arrRepEnts.Contains(oAtt.IdRelatedEntity) && !arrSortedEntities.Contains(oAtt.IdRelatedEntity) &&
                            !oAtt.ExcludeFromExternalSource && oAtt.IdRelatedEntity != idEnt)
                        {
                            dependent = false;
                            break;
                        }
                    }

                    if (dependent)
                    {
                        arrSortedEntities.Add(idEnt);
                        indexEntity++;
                        break;
                    }
                }
            }

            return arrSortedEntities;
        }

        /// <summary>
        /// Runs the entities strictly in sorted order, one at a time, each with parameters freshly
        /// built from the default configuration and the job.
        /// </summary>
        private void ExcecuteEntitiesToReplicate(IReplication oRep, ArrayList entitiesSorted)
        {
            SchedulerTracer.TraceInformation("Count Replicate Entities: " + entitiesSorted.Count);

            foreach (int idEnt in entitiesSorted)
            {
                SchedulerTracer.TraceInformation("Start Replicating entity: " + idEnt);
                //Init Stopwatch
                var timeWatcher = new Stopwatch();
                timeWatcher.Start();
                ReplicationTracer.TraceInformation("Start Replicating entity: " + idEnt);

                //Create parameters
                ReplicationEntityParameters oParams = ReplicationEntityParameters.BuildInstance(Prirenor.DA.CConfiguration.DefaultConfiguration, oRep.Job);

                //Replicate
                ReplicateEntity(idEnt, oParams);

                //Trace results
                SchedulerTracer.TraceInformation("End Replicating entity: " + idEnt);
                timeWatcher.Stop();
                // Integer division truncates, so 2500 ms is reported as 2 seconds and anything
                // under 1000 ms as 0.
                ReplicationTracer.TraceInformation("End Replicating entity: " + idEnt + ". Duration: " + timeWatcher.ElapsedMilliseconds / 1000 + " seconds");

                if (this._cleanOperationalCache)
                {
                    CEntityManager.UpdateCache(CEntityManager.GetEntity(idEnt));
                }
            }
        }

        /// <summary>
        /// Walks related-entity attributes depth first: each referenced entity that belongs to the
        /// schema and is not yet listed is added and then explored in turn. The Contains check
        /// keeps cycles finite. If 5 references 7 and 7 references 5, the call for 5 adds 7, and
        /// the call for 7 finds 5 already listed.
        /// </summary>
        private static void FindEntitiesToReplicate(int idEntityToReplicate, ArrayList entitiesToReplicate, ArrayList allEntitiesFromSchema)
        {
            foreach (CAttribute oAtt in CEntityManager.GetEntity(idEntityToReplicate).Attributes.Values)
            {
                if (oAtt.IdRelatedEntity > 0 && allEntitiesFromSchema.Contains(oAtt.IdRelatedEntity) && !entitiesToReplicate.Contains(oAtt.IdRelatedEntity))
                {
                    entitiesToReplicate.Add(oAtt.IdRelatedEntity);
                    FindEntitiesToReplicate(oAtt.IdRelatedEntity, entitiesToReplicate, allEntitiesFromSchema);
                }
            }
        }

        #endregion
        
        #region "Private"

        /// <summary>
        /// Builds the "instances" of replication objects
        /// </summary>
        /// <param name="dsReplications"></param>
        /// <returns></returns>
        public CReplication[] BuildReplicationInstances(DataSet dsReplications)
        {
            // Loads every replication job from metadata with a full load and keeps only those
            // whose job type is Replication. The returned array has one slot per kept job, in this
            // list's order.
            List<Prirenor.Metadata.Scheduler.Replication.Job> data = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service
                                            .GetAll<Prirenor.Metadata.Scheduler.Replication.Job>(LoadType.FullLoad)
                                            .FindAll(x => ((Prirenor.Metadata.Scheduler.Job)x).JobType == Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType.Replication);
            CReplication[] arrRep = new CReplication[data.Count];

            int index = 0;

            foreach (Prirenor.Metadata.Scheduler.Replication.Job oJob in data)
            {
                // A job with no matching row in the data set, or with a null time, gets
                // DateTime.MinValue.
                DateTime nextRunTime = buscarRepNextRunTime(oJob.Id, dsReplications);

                ReplicationJob replicationJob = new ReplicationJob(oJob, nextRunTime);

                arrRep[index] = CReplicationAdapterDA.MapBusinessToExecutionObject(replicationJob);
                index++;
            }

            return arrRep;
        }

        /// <summary>
        /// Scans the first table row by row, parsing guidReplication and comparing it with the job
        /// id. The first match wins, and a DBNull repNextRunTime becomes DateTime.MinValue.
        /// </summary>
        private DateTime buscarRepNextRunTime(Guid? guid, DataSet dsReplications)
        {
            for (int i = 0; i < dsReplications.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dsReplications.Tables[0].Rows[i];
                if (Guid.Parse(dr["guidReplication"].ToString()) == guid.Value)
                {
                    if (dr["repNextRunTime"] == DBNull.Value)
                        return DateTime.MinValue;
                    return (DateTime)dr["repNextRunTime"];
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Replicate and entity, by id
        /// </summary>
        private static void ReplicateEntity(int idEnt, ReplicationEntityParameters replicationParameters)
        {
            // Declared outside the try so the catch can tell whether the entity was loaded and the
            // finally can dispose it.
            CEntity oEnt = null;

            try
            {
                //Register operation cache
                CCacheManager.RegisterOperationCache();

                oEnt = CEntityManager.GetEntity(idEnt);

                ServiceLocator.GlobalLazyComponentForLegacyCode<IReplicationServices>.Service.ReplicateEntity(oEnt, replicationParameters);

                // Cached instances and the cached "ET" entry are dropped after the data has been
                // replicated, so later reads load them again. This happens before the commit, so a
                // failure here also rolls back the external transactions.
                DeleteEntityInstancesFromCache(idEnt);
                CCacheManager.GlobalCache.Remove("ET", oEnt.Id.ToString());

                CEntityManager.CommitExternalTransactions();
            }
            catch (Exception ex)
            {
                // Any failure in the try, including one during cache removal, rolls back external
                // transactions. It is then rethrown as EXTERNAL_ENTITY_RETREIVE carrying the inner
                // message and inner exception.
                CEntityManager.RollbackExternalTransactions();
                // If GetEntity throws, oEnt is still null at this point, so the message uses the
                // entity id instead.
                throw new CEntityManagerException(BaseApplicationException.ENumberError.EXTERNAL_ENTITY_RETREIVE, (oEnt != null ? "For Entity: '" + oEnt.Name + "' SurrogateKey: '" + oEnt.SurrogateKey + "' " : "For Entity: '" + idEnt + "' ") + ex.Message + " " + ex.InnerException);
            }
            finally
            {
                //Unregister operation cache
                CCacheManager.UnregisterOperationCache();

                if (oEnt != null)
                {
                    oEnt.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets all replications configurations to execute
        /// </summary>
        /// <returns></returns>
        private CReplication[] GetAllReplications()
        {
            CReplication[] arrReplications;
            CReplicationAdapterDA objReplicationAdapterDA = new CReplicationAdapterDA();
            try
            {
                //Get data
                DataSet sourceAllReplications = objReplicationAdapterDA.GetAllReps();

                //Create entities execution    
                arrReplications = this.BuildReplicationInstances(sourceAllReplications);
            }
            finally
            {
                // Disposed even when loading or building fails; the array is returned only on
                // success.
                objReplicationAdapterDA.Dispose();
            }

            return arrReplications;
        }

        /// <summary>
        /// Gets the replication executions for a specific entity
        /// </summary>
        /// <param name="idEntity"></param>
        /// <returns></returns>
        private CReplication GetReplicationForEntity(int idEntity)
        {
            // Stays null when no job lists the entity; ReplicateEntity(int) then throws
            // ReplicationConfigurationNotFoundException.
            CReplication oRep = null;
            CReplicationAdapterDA objReplicationAdapterDa = new CReplicationAdapterDA();
            try
            {
                //Get data
                DataSet sourceAllRepEntities = objReplicationAdapterDa.GetAllReps();

                //Create entities execution    
                CReplication[] arrReplications = this.BuildReplicationInstances(sourceAllRepEntities);
                // Each job's entity list is queried separately through the same adapter before the
                // finally block disposes it.
                foreach (CReplication it in arrReplications)
                {
                    //Try Find entity in this replication
                    foreach (DataRow entityRow in objReplicationAdapterDa.GetRepEntities(it.Job.Id.Value).Rows)
                    {
                        int idRepEnt = Convert.ToInt32(entityRow["idEnt"].ToString());
                        if (idRepEnt == idEntity)
                        {
                            //Found the configuration
                            oRep = it;
                            // This exits only the row loop; the check below then ends the job
                            // loop, so the earliest matching job in BuildReplicationInstances
                            // order wins.
                            break;
                        }
                    }

                    if (oRep != null)
                    {
                        break;
                    }
                }
            }
            finally
            {
                objReplicationAdapterDa.Dispose();
            }

            return oRep;
        }

        /// <summary>
        /// Deletes all entity instances from operational cache
        /// </summary>
        /// <param name="idEntity"></param>
        private static void DeleteEntityInstancesFromCache(int idEntity)
        {
            //Get Entities and delete it from cache first
            foreach (CEntity entInstance in CEntityManager.GetEntity(idEntity).GetEntityList(string.Empty, string.Empty, string.Empty, string.Empty))
            {
                // Each instance of the entity is removed from both the operation cache and the
                // global cache, under the EI key built from its id and surrogate key value.
                CCacheManager.OperationCache.Remove("EI", CEMUtil.GetEntityInstanceCacheKey(entInstance.Id, entInstance.SurrogateKeyValue));
                CCacheManager.GlobalCache.Remove("EI", CEMUtil.GetEntityInstanceCacheKey(entInstance.Id, entInstance.SurrogateKeyValue));
            }
        }

        #endregion
    }
}
