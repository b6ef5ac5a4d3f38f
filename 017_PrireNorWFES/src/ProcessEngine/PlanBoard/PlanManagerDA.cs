/*
 * Reads and writes plans, their activities, the transitions between activities and plan templates
 * in the WFPLAN, BAACTIVITY, BATRANSITIONPLAN and BAPLANTEMPLATE tables, and answers lookups that
 * tie plans to cases and work items. Most public methods follow one shape: build parameterized
 * SQL, get a fresh data provider for the default configuration, bind named parameters, run the
 * query, wrap any ProviderException in a DataAccessException, and dispose the provider in finally.
 * No provider or connection is kept between calls, and the only fields are a read-only query text
 * and a read-only operator set. Rows are turned into model objects by the private Construct
 * helpers. Some lookups chain: GetWorkItemPlan and GetSubPlan find a work item guid and then go
 * through GetChildPlan into GetPlans, and GetIdTaskWorkItemPlan climbs from work item to parent
 * work item by calling itself.
 */
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.Web.Interfaces.Plans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PrireNor.Web.Interfaces.Plans.Model;
using Prirenor.MD.Services;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using System.Diagnostics.CodeAnalysis;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    /// <summary>
    /// Class PlanManagerDA
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class PlanManagerDA : IPlanManagerDA
    {
        /// <summary>
        /// Create a new plan in DB
        /// </summary>
        /// <param name="plan"></param>
        public void CreatePlan(Plan plan)
        {
            // The provider starts as null so the finally block can tell whether the factory call
            // returned one before disposing it; the same pattern repeats in nearly every method
            // below.
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The column list and the VALUES list must stay in the same order, with one @name per
            // column, because each name is bound separately below; a column added on one side only
            // breaks the statement.
            query.Append("INSERT INTO WFPLAN (  guidPlan,  name,  description,  creationDate,  currentState,  parentWorkItem,  startDate,  dueDate,  idUserCreator,  waitForCompletion ");
            query.Append (",contextualized ");
            query.Append(")");
            query.Append("            VALUES ( @guidPlan, @name, @description, @creationDate, @currentState, @parentWorkItem, @startDate, @dueDate, @idUserCreator, @waitForCompletion ");
            query.Append (",@contextualized ");
            query.Append(")");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                // The plan's own Id is written as given, so the caller must assign the guid before
                // calling; nothing here generates a key.
                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, plan.Id);
                provider.AddParameter("@name", Prirenor.DA.Defs.EDataType.VarChar, 100, plan.Name);
                // Optional properties go through ?? (object)DBNull.Value: the cast to object lets
                // a string and DBNull share one type in the expression, and a null description is
                // stored as SQL NULL, which ConstructPlan later reads back as an empty string.
                provider.AddParameter("@description", Prirenor.DA.Defs.EDataType.VarChar, 8000, plan.Description ?? (object)DBNull.Value);
                provider.AddParameter("@creationDate", Prirenor.DA.Defs.EDataType.DateTime, 0, plan.CreationDate);
                // The PlanState enum is stored as its integer value; ConstructPlan casts the
                // integer back to PlanState, so the numeric values of the enum members are what
                // the table holds.
                provider.AddParameter("@currentState", Prirenor.DA.Defs.EDataType.Int, 0, (int)plan.CurrentState);
                provider.AddParameter("@parentWorkItem", Prirenor.DA.Defs.EDataType.Guid, 0, plan.ParentWorkItem ?? (object)DBNull.Value);
                provider.AddParameter("@startDate", Prirenor.DA.Defs.EDataType.DateTime, 0, plan.StartDate ?? (object)DBNull.Value);
                provider.AddParameter("@dueDate", Prirenor.DA.Defs.EDataType.DateTime, 0, plan.DueDate ?? (object)DBNull.Value);
                provider.AddParameter("@idUserCreator", Prirenor.DA.Defs.EDataType.Int, 0, plan.IdUserCreator);
                // The bool is turned into 0 or 1 by Convert.ToInt32 even though the parameter is
                // declared Boolean; ConstructPlan reads it back with Convert.ToBoolean, which
                // accepts either form.
                provider.AddParameter("@waitForCompletion", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(plan.WaitForCompletion));
                provider.AddParameter("@contextualized", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(plan.Contextualized));
                // The call is made without a table name and its return value is ignored, since an
                // INSERT yields no rows to map.
                provider.RunQuery(query.ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                // Only ProviderException is translated into DataAccessException with the
                // DASqlError code, keeping the message and the original as inner exception; any
                // other exception type leaves the method unchanged.
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                // The null check matters when the factory throws before provider is assigned;
                // disposing then would raise a NullReferenceException that hides the first error.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Create transitions of plan in DB
        /// </summary>
        /// <param name="transitionsPlan"></param>
        public void CreateTransitionPlan(List<ActivityTransition> transitionsPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            // The insert text is built once and reused for every transition in the list; only the
            // bound values change between rows.
            StringBuilder query = new StringBuilder();
            query.Append("INSERT INTO BATRANSITIONPLAN (  guidTransitionPlan,  guidActivityFrom,  guidActivityTo,  guidPlan )");
            query.Append("                    VALUES ( @guidTransitionPlan, @guidActivityFrom, @guidActivityTo, @guidPlan )");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                // An empty list runs no insert at all, though a provider is still created and
                // disposed; a null list throws NullReferenceException from foreach, which is not
                // wrapped because it is not a ProviderException.
                foreach (ActivityTransition transition in transitionsPlan)
                {
                    provider.AddParameter("@guidTransitionPlan", Prirenor.DA.Defs.EDataType.Guid, 0, transition.Id);
                    provider.AddParameter("@guidActivityFrom", Prirenor.DA.Defs.EDataType.Guid, 0, transition.IdActivityFrom);
                    provider.AddParameter("@guidActivityTo", Prirenor.DA.Defs.EDataType.Guid, 0, transition.IdActivityTo);
                    provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, transition.IdPlan);
                    provider.RunQuery(query.ToString());
                    // The same provider serves every row, so the parameters must be cleared after
                    // each insert; without this the next iteration would add a second
                    // @guidTransitionPlan and the other names again on top of the old ones.
                    provider.ClearParameters();
                }
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Create new Activity of Plan
        /// </summary>
        /// <param name="activity"></param>
        public void CreateActivityPlan(Activity activity)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // A null Items list is replaced on the passed activity object itself, so after this
            // call the caller's activity has a non-null empty list and the column receives the
            // JSON text of an empty array.
            if (activity.Items == null)
            {
                activity.Items = new List<ActivityItem>();
            }
            // DefaultValueHandling.Ignore leaves out item properties that hold their default
            // value, which keeps the stored text shorter. UpdateActivityPlan serializes with
            // default settings instead, so the same items can be stored as different JSON text
            // depending on which method wrote them; ConstructActivity deserializes both forms into
            // the same list.
            string stringItems = JsonConvert.SerializeObject(activity.Items, Formatting.None, new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Ignore
            });

            // Thirteen columns are written, each matched by position to a parameter in the VALUES
            // list below and bound by name afterwards.
            query.Append("INSERT INTO BAACTIVITY (  guidActivity,  guidPlan,  description,  name,  allowEdition,  idUser,  duration,  progress,  startDate,  finishDate, items, estimatedFinishDate, sendNotification )");
            query.Append("              VALUES ( @guidActivity, @guidPlan, @description, @name, @allowEdition, @idUser, @duration, @progress, @startDate, @finishDate, @items, @estimatedFinishDate, @sendNotification )");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, activity.Id);
                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, activity.IdPlan);
                provider.AddParameter("@description", Prirenor.DA.Defs.EDataType.VarChar, 8000, activity.Description ?? (object)DBNull.Value);
                // Unlike CreatePlan, a null activity name is allowed here and stored as SQL NULL;
                // ConstructActivity reads it back with ToString, which turns DBNull into an empty
                // string.
                provider.AddParameter("@name", Prirenor.DA.Defs.EDataType.VarChar, 100, activity.Name ?? (object)DBNull.Value);
                provider.AddParameter("@allowEdition", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(activity.AllowEdition));
                provider.AddParameter("@idUser", Prirenor.DA.Defs.EDataType.Int, 0, activity.UserAssigned);
                // Duration and Progress are nullable integers; null is stored as SQL NULL and
                // comes back as null through NullToNullableInt in ConstructActivity.
                provider.AddParameter("@duration", Prirenor.DA.Defs.EDataType.Int, 0, activity.Duration ?? (object)DBNull.Value);
                provider.AddParameter("@progress", Prirenor.DA.Defs.EDataType.Int, 0, activity.Progress ?? (object)DBNull.Value);
                provider.AddParameter("@startDate", Prirenor.DA.Defs.EDataType.DateTime, 0, activity.StartDate ?? (object)DBNull.Value);
                provider.AddParameter("@finishDate", Prirenor.DA.Defs.EDataType.DateTime, 0, activity.FinishDate ?? (object)DBNull.Value);
                // The serialized items go in as a Text parameter with size 100000, the same size
                // used by UpdateActivityItems and UpdateActivityPlan.
                provider.AddParameter("@items", Prirenor.DA.Defs.EDataType.Text, 100000, stringItems);
                provider.AddParameter("@estimatedFinishDate", Prirenor.DA.Defs.EDataType.DateTime, 0, activity.EstimatedFinishDate ?? (object)DBNull.Value);
                provider.AddParameter("@sendNotification", Prirenor.DA.Defs.EDataType.Int, 0, activity.SendNotification);
                provider.RunQuery(query.ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Update plan in DB
        /// </summary>
        /// <param name="plan"></param>
        public void UpdatePlan(Plan plan)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // Every column except guidPlan is overwritten, so the caller must pass a fully loaded
            // Plan; any optional property left null clears that column to NULL.
            query.Append("UPDATE WFPLAN SET ");
            query.Append("name = @name, description = @description, creationDate = @creationDate, ");
            query.Append("currentState = @currentState, parentWorkItem = @parentWorkItem, startDate = @startDate, dueDate = @dueDate, ");
            query.Append("idUserCreator = @idUserCreator, waitForCompletion = @waitForCompletion ");
            query.Append (",contextualized = @contextualized ");
            query.Append("WHERE guidPlan = @guidPlan");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                // guidPlan only selects the row; when no plan has this guid the statement changes
                // nothing, and nothing in this method checks the number of affected rows.
                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, plan.Id);
                provider.AddParameter("@name", Prirenor.DA.Defs.EDataType.VarChar, 100, plan.Name);
                provider.AddParameter("@description", Prirenor.DA.Defs.EDataType.VarChar, 8000, plan.Description ?? (object)DBNull.Value);
                provider.AddParameter("@creationDate", Prirenor.DA.Defs.EDataType.DateTime, 0, plan.CreationDate);
                provider.AddParameter("@currentState", Prirenor.DA.Defs.EDataType.Int, 0, (int)plan.CurrentState);
                provider.AddParameter("@parentWorkItem", Prirenor.DA.Defs.EDataType.Guid, 0, plan.ParentWorkItem ?? (object)DBNull.Value);
                provider.AddParameter("@startDate", Prirenor.DA.Defs.EDataType.DateTime, 0, plan.StartDate ?? (object)DBNull.Value);
                provider.AddParameter("@dueDate", Prirenor.DA.Defs.EDataType.DateTime, 0, plan.DueDate ?? (object)DBNull.Value);
                provider.AddParameter("@idUserCreator", Prirenor.DA.Defs.EDataType.Int, 0, plan.IdUserCreator);
                provider.AddParameter("@waitForCompletion", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(plan.WaitForCompletion));
                provider.AddParameter("@contextualized", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(plan.Contextualized));
                provider.RunQuery(query.ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Update activity plan in DB
        /// </summary>
        /// <param name="activity"></param>
        public void UpdateActivityPlan(Activity activity)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // Every column of the activity row is rewritten, guidPlan included, so the activity
            // can be moved to another plan by changing IdPlan; unset optional properties clear
            // their columns.
            query.Append("UPDATE BAACTIVITY SET ");
            query.Append("guidPlan = @guidPlan, description = @description, name = @name, ");
            query.Append("allowEdition = @allowEdition, idUser = @idUser, duration = @duration, progress = @progress, ");
            query.Append("startDate = @startDate, finishDate = @finishDate, items = @items , estimatedFinishDate = @estimatedFinishDate, sendNotification = @sendNotification ");
            query.Append("WHERE guidActivity = @guidActivity");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, activity.Id);
                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, activity.IdPlan);
                provider.AddParameter("@description", Prirenor.DA.Defs.EDataType.VarChar, 8000, activity.Description ?? (object)DBNull.Value);
                provider.AddParameter("@name", Prirenor.DA.Defs.EDataType.VarChar, 100, activity.Name ?? (object)DBNull.Value);
                provider.AddParameter("@allowEdition", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(activity.AllowEdition));
                // Parameters are bound by name, so their order here need not follow the SET clause
                // above.
                provider.AddParameter("@sendNotification", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(activity.SendNotification));
                provider.AddParameter("@idUser", Prirenor.DA.Defs.EDataType.Int, 0, activity.UserAssigned);
                provider.AddParameter("@duration", Prirenor.DA.Defs.EDataType.Int, 0, activity.Duration ?? (object)DBNull.Value);
                provider.AddParameter("@progress", Prirenor.DA.Defs.EDataType.Int, 0, activity.Progress ?? (object)DBNull.Value);
                provider.AddParameter("@startDate", Prirenor.DA.Defs.EDataType.DateTime, 0, activity.StartDate ?? (object)DBNull.Value);
                provider.AddParameter("@finishDate", Prirenor.DA.Defs.EDataType.DateTime, 0, activity.FinishDate ?? (object)DBNull.Value);
                provider.AddParameter("@estimatedFinishDate", Prirenor.DA.Defs.EDataType.DateTime, 0, activity.EstimatedFinishDate ?? (object)DBNull.Value);
                // A null Items list is stored as an empty JSON array without changing the activity
                // object, unlike CreateActivityPlan, and default JSON settings are used here.
                provider.AddParameter("@items", Prirenor.DA.Defs.EDataType.Text, 100000, JsonConvert.SerializeObject(activity.Items ?? new List<ActivityItem>()));
                provider.RunQuery(query.ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        ///  Update Items in DB
        /// </summary>
        /// <param name="idActivity"></param>
        /// <param name="items"></param>
        public void UpdateActivityItems(Guid idActivity, string items)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // Only the items column changes. The string is stored as given, so the caller must
            // pass JSON that deserializes into a list of ActivityItem; otherwise ConstructActivity
            // throws when the activity is next read.
            query.Append("UPDATE BAACTIVITY SET ");
            query.Append("ITEMS = @items ");
            query.Append("WHERE guidActivity = @guidActivity ");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, idActivity);
                provider.AddParameter("@items", Prirenor.DA.Defs.EDataType.Text, 100000, items);
                provider.RunQuery(query.ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                // The null-conditional call does the same job as the explicit null checks in the
                // other methods.
                provider?.Dispose();
            }
        }

        /// <summary>
        /// Update allowEdition v2 of activity
        /// </summary>
        /// <param name="guidActivity"></param>
        /// <param name="allowEdition"></param>
        public void UpdateAllowEditionActivity(Guid guidActivity, bool allowEdition)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // Only the allowEdition flag changes and every other column keeps its value; this is
            // the flag that GetActivitiesByActivityParentWhereAllowEditionTrue filters on.
            query.Append("UPDATE BAACTIVITY SET ");
            query.Append("allowEdition = @allowEdition ");
            query.Append("WHERE guidActivity = @guidActivity");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, guidActivity);
                provider.AddParameter("@allowEdition", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(allowEdition));
                provider.RunQuery(query.ToString());
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Change status of plan of DB
        /// </summary>
        /// <param name="idsPlan"></param>
        /// <param name="planState"></param>
        public void ChangePlanState(List<Guid> idsPlan, PlanState planState)
        {
            // A null or empty id list returns at once without opening a provider, which also
            // avoids producing an IN clause with nothing between its parentheses.
            if (idsPlan != null && idsPlan.Any())
            {
                StringBuilder query = new StringBuilder();
                query.Append("UPDATE WFPLAN SET ");
                query.Append("currentState = @currentState ");
                // The IN list is left open here; the loop below appends one placeholder per id and
                // the closing parenthesis.
                query.Append("WHERE guidPlan IN (");

                // The using block disposes the provider, and the try/catch sits inside it so the
                // exception is wrapped before the provider is disposed.
                using (Prirenor.DA.IDataProvider provider = Prirenor.DA.CDataServiceFactory
                   .getDatabaseFactory()
                   .createDataProvider(
                   Prirenor.DA.CConfiguration.DefaultConfiguration))
                {
                    try
                    {
                        // Each id gets its own parameter named by its index, which keeps the names
                        // unique. With two ids the text ends in "IN (@idsPlan0 , @idsPlan1 ) ",
                        // and both plans receive the same currentState in one statement; a guid
                        // repeated in the list just repeats a value in the IN list.
                        for (int i = 0; i < idsPlan.Count; i++)
                        {
                            string paramName = string.Format("@idsPlan{0}", i);
                            provider.AddParameter(paramName, Prirenor.DA.Defs.EDataType.Guid, 0, idsPlan[i]);
                            // Only the last placeholder closes the parenthesis; every earlier one
                            // is followed by a comma, so the list never ends with a stray
                            // separator.
                            if (i == idsPlan.Count - 1)
                            {
                                query.Append(paramName + " ) ");
                            }
                            else
                            {
                                query.Append(paramName + " , ");
                            }
                        }

                        // The state is bound after the loop; since parameters are matched by name,
                        // this order has no effect on the statement.
                        provider.AddParameter("@currentState", Prirenor.DA.Defs.EDataType.Int, 0, (int)planState);
                        provider.RunQuery(query.ToString());
                    }
                    catch (Prirenor.DA.Exceptions.ProviderException ex)
                    {
                        throw new DataAccessException(
                            BaseApplicationException.ENumberError.DASqlError, 
                            ex.Message, 
                            ex
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Delete activity of plan in DB
        /// </summary>
        /// <param name="idActivity"></param>
        /// <param name="idPlan"></param>
        public void DeleteActivityAll(Guid idActivity, Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                // Every transition row of the plan idPlan is deleted, not only the rows that name
                // idActivity, and this happens before the activity itself is removed, so no
                // transition of the plan still points at it once the activity is gone.
                string query = "DELETE FROM BATRANSITIONPLAN WHERE guidPlan = @guidPlan ";
                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                provider.RunQuery(query);

                query = "DELETE FROM BAACTIVITY WHERE guidActivity = @guidActivity";
                // Parameters are not cleared between the two statements, so @guidPlan is still
                // bound while the activity delete runs; that statement only uses @guidActivity.
                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, idActivity);
                provider.RunQuery(query);
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                if (provider != null)
                {
                    // On a provider failure the method asks the provider to roll back before
                    // wrapping and rethrowing the exception.
                    provider.Rollback(true);
                }

                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Delete transition plan of BD
        /// </summary>
        /// <param name="idTransitionPlan"></param>
        public void DeleteTransitionsPlan(Guid idTransitionPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                // The argument is compared with guidPlan, so the call removes every transition row
                // of the plan whose guid is passed.
                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idTransitionPlan);
                provider.RunQuery("DELETE FROM BATRANSITIONPLAN WHERE guidPlan = @guidPlan ");
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get one plan of DB by id
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public Plan GetPlan(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                // RunQuery with a table name returns a data set whose result table has that name,
                // and the same name is used to pull the table out of it.
                DataTable rdo = provider.RunQuery(@"SELECT * FROM WFPLAN WHERE guidPlan = @idPlan",
                    "PLAN").Tables["PLAN"];

                // Only the first row is mapped; an unknown guid gives null rather than an
                // exception.
                if (rdo.Rows.Count > 0)
                {
                    return ConstructPlan(rdo.Rows[0]);
                }
                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get one plan of DB by case id
        /// </summary>
        /// <param name="idCase">id case</param>
        /// <returns>
        /// Plan entity
        /// </returns>
        /// <exception cref="DataAccessException"></exception>
        public Plan GetPlan(int idCase)
        {
            Prirenor.DA.IDataProvider provider = null;

            // The plan is found in two steps on one provider: the case row gives the plan guid,
            // then WFPLAN is read by that guid.
            string query = " SELECT GuidPlan FROM WFCASE WHERE idCase = @idCase";

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, idCase);
                DataTable rdoCase = provider.RunQuery(query, "CASE").Tables["CASE"];
                // A missing case row and a case whose GuidPlan is NULL both leave idPlan empty, so
                // either one returns null before WFPLAN is queried.
                Guid? idPlan = rdoCase.Rows.Count > 0 ? UtilCommons.NullToNullableGuid(rdoCase.Rows[0]["GuidPlan"]) : null;

                if (!idPlan.HasValue)
                {
                    return null;
                }

                query = "SELECT * FROM WFPLAN WHERE guidPlan = @idPlan";
                // @idCase is still bound on the reused provider while the second query runs; that
                // query only uses @idPlan.
                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan.Value);
                DataTable rdo = provider.RunQuery(query, "PLAN").Tables["PLAN"];

                if (rdo.Rows.Count > 0)
                {
                    return ConstructPlan(rdo.Rows[0]);
                }
                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get all plan in DB
        /// </summary>
        /// <returns></returns>
        public List<Plan> GetPlans(List<PrireNor.Web.Interfaces.Rest.Filter> filters)
        {
            Prirenor.DA.IDataProvider provider = null;

            List<Plan> plans = new List<Plan>();
            StringBuilder query = new StringBuilder();
            // With no filters the query returns every plan. filters must not be null, because
            // Count is read without a check and the resulting NullReferenceException is not
            // wrapped.
            query.Append(" SELECT * FROM WFPLAN ");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );
               
                if (filters.Count > 0)
                {
                    query.Append(" WHERE ");
                    for (int i = 0; i < filters.Count; i++)
                    {
                        // Each filter is checked before its text is added to the SQL; one bad
                        // filter stops the whole call with an ArgumentException, which the
                        // ProviderException handler below does not catch.
                        if (!IsSafeFilter(filters[i]))
                        {
                            throw new ArgumentException("Invalid filter field or operator.", "filters");
                        }
                        // Field is written both as the column and as the parameter name, and the
                        // operator sits between them. For filters name = X and currentState <> 3
                        // the text becomes " WHERE  name = @name  AND  currentState <>
                        // @currentState ", with " AND " added only from the second filter on.
                        query.AppendFormat((i > 0 ? " AND " : "") + " {0} {1} @{0} ", filters[i].Field, filters[i].Operator);
                        // The two-argument AddParameter overload is used, so no explicit type or
                        // size is given for the filter value, unlike the other bindings in this
                        // class.
                        provider.AddParameter("@" + filters[i].Field, filters[i].Value);
                    }
                }
                DataTable rdo = provider.RunQuery(query.ToString(), 
                    "PLANS").Tables["PLANS"];

                // Rows are mapped in the order the database returns them, since the query has no
                // ORDER BY.
                plans.AddRange(
                    rdo.Rows.Cast<DataRow>().Select(row =>
                        ConstructPlan(row)
                    )
                );

                return plans;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get one plan by case id
        /// </summary>
        /// <param name="idCase">case id</param>
        /// <returns>
        /// Plan id
        /// </returns>
        public Guid GetIdPlan(int idCase)
        {
            Prirenor.DA.IDataProvider provider = null;
            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, idCase);

                // The WFCASE row gives the plan guid of the case.
                DataTable rdo = provider.RunQuery(@" SELECT GuidPlan FROM WFCASE WHERE idCase = @idCase",
                    "CASE").Tables["CASE"];

                // A missing case returns Guid.Empty, as does a case whose GuidPlan is NULL on the
                // next line, so a caller cannot tell these two cases apart from the result.
                if (rdo.Rows.Count <= 0)
                {
                    return Guid.Empty;
                }

                return UtilCommons.NullToNullableGuid(rdo.Rows[0]["GuidPlan"]) ?? Guid.Empty;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get all transition of a plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public List<ActivityTransition> GetTransitionsPlan(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;
            // The list starts empty, so a plan with no transitions yields an empty list rather
            // than null.
            List<ActivityTransition> transitions = new List<ActivityTransition>();

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(@" SELECT * FROM BATRANSITIONPLAN WHERE guidPlan = @idPlan",
                    "BATRANSITIONPLAN").Tables["BATRANSITIONPLAN"];

                transitions.AddRange(
                    rdo.Rows.Cast<DataRow>().Select(row =>
                        ConstructActivityTransition(row)
                    )
                );

                return transitions;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get all activities of a plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public List<Activity> GetActivitiesPlan(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;
            List<Activity> activities = new List<Activity>();

            try
            {
                StringBuilder query = new StringBuilder();
                // BAACTIVITY is left-joined to the work items of both WORKITEM and WORKITEMCL, so
                // an activity with no work item still appears, with a NULL idWorkItemState; an
                // activity matched in both tables gives one row per match because of UNION ALL.
                query.Append("SELECT A.*, B.idWorkItemState FROM BAACTIVITY A LEFT JOIN ");
                query.Append("(SELECT guidActivity, idWorkItemState FROM WORKITEM ");
                query.Append("UNION ALL SELECT guidActivity, idWorkItemState FROM WORKITEMCL) B on A.guidActivity = B.guidActivity ");
                query.Append("WHERE A.guidPlan = @idPlan");
                // Create data provider

                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "BAACTIVITY").Tables["BAACTIVITY"];

                activities.AddRange(
                    rdo.Rows.Cast<DataRow>().Select(row =>
                        ConstructActivity(row)
                    )
                );

                // The activities are sorted by Name in memory; OrderBy is stable, so activities
                // with equal names keep the order the database returned.
                return activities.OrderBy(w => w.Name).ToList();
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get one activity of plan by id
        /// </summary>
        /// <param name="idActivity"></param>
        /// <returns></returns>
        public Activity GetActivity(Guid idActivity)
        {
            Prirenor.DA.IDataProvider provider = null;

            try
            {
                StringBuilder query = new StringBuilder();
                query.Append("SELECT A.*, B.idWorkItemState FROM BAACTIVITY A LEFT JOIN ");
                query.Append("(SELECT guidActivity, idWorkItemState FROM WORKITEM ");
                query.Append("UNION ALL SELECT guidActivity, idWorkItemState FROM WORKITEMCL) B on A.guidActivity = B.guidActivity ");
                query.Append("WHERE A.guidActivity = @guidActivity");

                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, idActivity);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "BAACTIVITY").Tables["BAACTIVITY"];

                // Only the first joined row is mapped, so when the activity matches more than one
                // work item the state comes from whichever row the database returns first.
                return rdo.Rows.Count > 0 ? ConstructActivity(rdo.Rows[0]) : null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the rad number of the work item containing the parent plan.
        /// </summary>
        public string GetRadNumberParent(System.Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;
            var sqlGetRadNumberParent = new StringBuilder();
            // Starting from the plan, the query follows parentWorkItem to its WORKITEM row and
            // that row's idCase to WFCASE for the number; only WORKITEM is joined, so a parent
            // work item found only in WORKITEMCL gives an empty string.
            sqlGetRadNumberParent.Append("SELECT WC.radNumber FROM  WFPLAN WP");
            sqlGetRadNumberParent.Append(" INNER JOIN WORKITEM WI ON WP.parentWorkItem = WI.guidWorkitem");
            sqlGetRadNumberParent.Append(" INNER JOIN WFCASE WC ON WI.idCase = WC.idCase");
            sqlGetRadNumberParent.Append(" WHERE WP.guidPlan = @idPlan");

            try
            {
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory().createDataProvider(
                        Prirenor.DA.CConfiguration.DefaultConfiguration);
                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable dt = provider.RunQuery(sqlGetRadNumberParent.ToString(), "WORKITEM").Tables["WORKITEM"];

                if (dt.Rows.Count <= 0)
                    return string.Empty;

                // A NULL radNumber also becomes an empty string, because DBNull.ToString returns
                // an empty string.
                return dt.Rows[0]["radNumber"].ToString();
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                    provider.Dispose();
            }
        }

        /// <summary>
        /// Get all activities of a plan by parent activity where allowEdition == True
        /// </summary>
        /// <param name="idActivity"></param>
        /// <returns></returns>
        public List<Activity> GetActivitiesByActivityParentWhereAllowEditionTrue(Guid idActivity)
        {
            List<Activity> activities = new List<Activity>();


            // The query returns the activities of every plan whose parent work item belongs to the
            // given activity, limited to activities with AllowEdition = 1. The idWorkItemState
            // selected is the parent work item's state, so ConstructActivity gives each returned
            // activity that parent's state.
            StringBuilder query = new StringBuilder();
                query.Append(" SELECT BAACTIVITY.*, WORKITEM.idWorkItemState ");
                query.Append(" FROM WFPLAN ");
                query.Append(" INNER JOIN BAACTIVITY ");
                query.Append(" ON WFPLAN.guidPlan = BAACTIVITY.guidPlan ");
                query.Append(" INNER JOIN WORKITEM ");
                query.Append(" ON WFPLAN.parentWorkItem = WORKITEM.guidWorkitem ");
                query.Append(" WHERE BAACTIVITY.AllowEdition = 1 AND WORKITEM.guidActivity = @guidActivity");


            // Create data provider
            Prirenor.DA.IDataProvider provider = Prirenor.DA.CDataServiceFactory
                .getDatabaseFactory()
                .createDataProvider(
                Prirenor.DA.CConfiguration.DefaultConfiguration);

            // The provider is created before the try, and there is no catch: a ProviderException
            // leaves this method unwrapped, unlike the other queries here.
            try
            {
                provider.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, idActivity);

                DataTable rdo = provider.RunQuery(query.ToString(), 
                    "BAACTIVITY").Tables["BAACTIVITY"];

                // The activities are returned in database order; unlike GetActivitiesPlan they are
                // not sorted by name.
                foreach (DataRow dr in rdo.Rows)
                {
                    activities.Add(ConstructActivity(dr));
                }

                return activities;
            }
            finally
            {
                provider.Dispose();
            }
        }

        /// <summary>
        /// Check if the case is a part of a plan non contextualized by Id case
        /// </summary>
        /// <param name="idCase"></param>
        /// <returns></returns>
        public bool IsDecontextualizedPlanByIdCase(int idCase)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The case is joined to its plan so the contextualized flag can be read from the case
            // id alone.
            query.Append("SELECT WP.contextualized FROM WFCASE WC ");
            query.Append (" JOIN WFPLAN WP ON WC.guidPlan = WP.guidPlan");
            query.Append(" WHERE WC.idCase = @idCase");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, idCase);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "WFPLAN").Tables["WFPLAN"];

                // No matching case, a case without a plan and a NULL flag all count as not
                // decontextualized.
                if (rdo.Rows.Count <= 0 || rdo.Rows[0]["contextualized"] == DBNull.Value)
                {
                    return false;
                }

                // The stored flag is inverted: the method returns true only when contextualized
                // holds false.
                return !Convert.ToBoolean(rdo.Rows[0]["contextualized"]);
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// recupera el Form del parentWorkItem definido en el Plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public Guid GetIdFormParentWorkItem(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The form is read through the parent work item's task, looked up in WORKITEM and in
            // WORKITEMCL; UNION removes duplicate form ids, and if the two halves give different
            // forms the first row returned is used.
            query.Append("SELECT T.idForm FROM WFPLAN WP INNER JOIN WORKITEM WI ");
            query.Append("ON WP.parentWorkItem = WI.guidWorkitem INNER JOIN ");
            query.Append("TASK T ON WI.idTask = T.idTask WHERE WP.guidPlan = @idPlan ");
            query.Append("UNION ");
            query.Append("SELECT T.idForm FROM WFPLAN WP INNER JOIN WORKITEMCL WI ");
            query.Append("ON WP.parentWorkItem = WI.guidWorkitem INNER JOIN ");
            query.Append("TASK T ON WI.idTask = T.idTask WHERE WP.guidPlan = @idPlan");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "TASK").Tables["TASK"];

                if (rdo.Rows.Count <= 0)
                {
                    return Guid.Empty;
                }

                if (rdo.Rows[0]["idForm"] == DBNull.Value)
                {
                    return Guid.Empty;
                }

                // The idForm value is parsed from its text form; Guid.Empty also stands for "no
                // row" and for a NULL form id.
                return Guid.Parse(rdo.Rows[0]["idForm"].ToString());
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// recupera el guidplan de los planes que tiene ese padre
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public List<Guid> GetIdChildPlan(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;
            List<Guid> lstChilds = new List<Guid>();
            StringBuilder query = new StringBuilder();
            // The inner query collects the work items of the case linked to idPlan; the outer
            // query returns the plans parented by any of those work items, leaving out plans in
            // the DELETED state.
            query.Append("SELECT guidPlan FROM WFPLAN WPP WHERE WPP.parentWorkItem IN (SELECT  guidWorkitem FROM WFPLAN WP ");
            query.Append("LEFT JOIN WFCASE WC ON WP.guidPlan = WC.guidPlan ");
            query.Append("LEFT JOIN WORKITEM WI ON WC.idCase = WI.idCase ");
            query.Append("WHERE WP.guidPlan = @idPlan) ");
            query.Append("AND WPP.currentState <> @currentStateDeleted ");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                provider.AddParameter("@currentStateDeleted", Prirenor.DA.Defs.EDataType.Int, 0, (int)PlanState.DELETED);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "PLAN").Tables["PLAN"];

                // No child plans gives null, not an empty list, so callers must check for null
                // before iterating.
                if (rdo.Rows.Count <= 0)
                {
                    return null;
                }

                lstChilds.AddRange(
                    rdo.Rows.Cast<DataRow>().Select(row =>
                    Guid.Parse(row["GuidPlan"].ToString()))
                );

                return lstChilds;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get Plan of a WorkItem
        /// </summary>
        /// <param name="idWorkitem"></param>
        /// <returns></returns>
        public Plan GetWorkItemPlan(long idWorkitem)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The numeric work item id is looked up in both WORKITEM and WORKITEMCL, so plans are
            // also found for work items stored in the second table.
            query.Append("SELECT guidWorkitem FROM WORKITEM WHERE idWorkitem = @idWorkItem ");
            query.Append(" UNION ");
            query.Append("SELECT guidWorkitem FROM WORKITEMCL WHERE idWorkitem = @idWorkItem");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idWorkItem", Prirenor.DA.Defs.EDataType.BigInt, 0, idWorkitem);

                DataTable rdo = provider.RunQuery(query.ToString(),
                        "WORKITEM").Tables["WORKITEM"];

                if (rdo.Rows.Count <= 0)
                {
                    return null;
                }
                // The work item guid is passed as text to GetChildPlan, which runs GetPlans and
                // opens its own provider while this one is still open.
                return GetChildPlan(rdo.Rows[0]["guidWorkitem"].ToString());
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Obtiene los subplanes de un plan
        /// </summary>
        /// <param name="parentPlan"></param>
        /// <returns></returns>
        public Plan GetSubPlan(Guid parentPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The query takes work items from WORKITEM whose activity belongs to the given plan;
            // with no ORDER BY, the first row is whichever one the database returns.
            query.Append("SELECT guidWorkitem FROM workitem wi INNER JOIN baactivity act on wi.guidActivity = act.guidActivity INNER JOIN wfplan p on act.guidPlan = p.guidPlan WHERE p.guidPlan = @parentPlan");
            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@parentPlan", Prirenor.DA.Defs.EDataType.Guid, 0, parentPlan);
                DataTable rdo = provider.RunQuery(query.ToString(),
                        "WORKITEM").Tables["WORKITEM"];

                if (rdo.Rows.Count > 0)
                {
                    // The plan parented by that work item is returned, so the result is one child
                    // plan of the given plan, not a list of them.
                    return GetChildPlan(rdo.Rows[0]["guidWorkitem"].ToString());
                }

                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get parent Plan of a WorkItem
        /// </summary>
        /// <param name="idWorkitem"></param>
        /// <returns></returns>
        public Plan GetActivePlan(long idWorkitem)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            query.Append("SELECT guidWorkitem FROM WORKITEM WHERE idWorkitem = @idWorkItem ");
            query.Append(" UNION ");
            query.Append("SELECT guidWorkitem FROM WORKITEMCL WHERE idWorkitem = @idWorkItem");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idWorkItem", Prirenor.DA.Defs.EDataType.BigInt, 0, idWorkitem);

                DataTable rdo = provider.RunQuery(query.ToString(),
                        "WORKITEM").Tables["WORKITEM"];

                if (rdo.Rows.Count <= 0)
                {
                    return null;
                }
                // This builds the same single parentWorkItem filter that GetChildPlan builds and
                // takes the first plan found, so its result matches GetWorkItemPlan for the same
                // id.
                var filters = new List<PrireNor.Web.Interfaces.Rest.Filter>();
                filters.Add(new PrireNor.Web.Interfaces.Rest.Filter
                {
                    Field = "parentWorkItem",
                    Value = rdo.Rows[0]["guidWorkitem"].ToString()
                });
                List<Plan> plans = GetPlans(filters);

                return plans.Count > 0 ? plans[0] : null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Obtiene el task del workitem asociado a un plan
        /// </summary>
        /// <param name="guidWorkitem"></param>
        /// <returns>
        /// Id del task del workitem
        /// </returns>
        public int GetIdTaskWorkItemPlan(Guid guidWorkitem)
        {
            // The task is read from the work item itself first; a result of 0 means no row, a NULL
            // idTask or a task id of 0, and only then is the parent chain searched.
            int idTaskWorkitem = GetIdTaskWorkItem(guidWorkitem);

            if (idTaskWorkitem == 0)
            {
                // The second lookup gives both the work item's own idTask and the parentWorkItem
                // of the plan that holds the work item's activity.
                DataTable rdo = GetTaskOrParentWorkitemByWorkitem(guidWorkitem);

                if (rdo.Rows.Count > 0)
                {
                    if (rdo.Rows[0]["idTask"] == DBNull.Value && rdo.Rows[0]["parentWorkItem"] == DBNull.Value)
                    {
                        idTaskWorkitem = 0;
                    }
                    else if (rdo.Rows[0]["idTask"] != DBNull.Value)
                    {
                        idTaskWorkitem = int.Parse(rdo.Rows[0]["idTask"].ToString());
                    }
                    else if (rdo.Rows[0]["parentWorkItem"] != DBNull.Value)
                    {
                        // With no task on this work item, the search moves up to the parent work
                        // item of the owning plan. For example, W1 has no task, its activity's
                        // plan has parent W0, and W0 has idTask 42: the first call reads 0, finds
                        // W0 and returns 42 from the recursive call.
                        idTaskWorkitem = GetIdTaskWorkItemPlan(Guid.Parse(rdo.Rows[0]["parentWorkItem"].ToString()));
                    }
                }
            }
            // 0 comes back when neither a task nor a parent work item can be found anywhere up the
            // chain.
            return idTaskWorkitem;
        }

        /// <summary>
        /// Obtiene el task del workitem asociado a un plan
        /// </summary>
        /// <param name="guidWorkitem"></param>
        /// <returns>
        /// Id del task
        /// </returns>
        private int GetIdTaskWorkItem(Guid guidWorkitem)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // Only WORKITEM is read here, so a work item found only in WORKITEMCL gives 0.
            query.Append("SELECT idTask FROM WORKITEM WHERE guidWorkitem = @guidWorkitem ");

            try
            {
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);

                provider.AddParameter("@guidWorkitem", Prirenor.DA.Defs.EDataType.Guid, 0, guidWorkitem);

                DataTable rdo = provider.RunQuery(query.ToString(),
                        "WORKITEM").Tables["WORKITEM"];

                if (rdo.Rows.Count <= 0)
                {
                    return 0;
                }

                if (rdo.Rows[0]["idTask"] == DBNull.Value)
                {
                    return 0;
                }
                return int.Parse(rdo.Rows[0]["idTask"].ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Obtiene el id scope del plan padre
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public long GetPlanScope(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The parent work item of the plan is read from WORKITEM or WORKITEMCL, together with
            // its own scope and the case's BASCOPE row whose speScopeType is 0.
            query.Append("SELECT  WI.idWorkItemState,WI.idWorkItemScope , BS.idScope FROM WFPLAN WP ");
            query.Append("INNER JOIN WORKITEM WI ON WP.parentWorkItem = WI.guidWorkitem ");
            query.Append("INNER JOIN BASCOPE BS ON WI.idCase = BS.idCase AND BS.speScopeType = 0 ");
            query.Append("WHERE wp.guidPlan = @idPlan ");
            query.Append("UNION ");
            query.Append("SELECT  WI.idWorkItemState,WI.idWorkItemScope , BS.idScope FROM WFPLAN WP ");
            query.Append("INNER JOIN WORKITEMCL WI ON WP.parentWorkItem = WI.guidWorkitem ");
            query.Append("INNER JOIN BASCOPE BS ON WI.idCase = BS.idCase AND BS.speScopeType = 0 ");
            query.Append("WHERE wp.guidPlan = @idPlan ");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(query.ToString(), "SCOPE").Tables["SCOPE"];

                // A plan with no parent work item, or one whose case has no matching scope row,
                // gives 0.
                if (rdo.Rows.Count <= 0)
                {
                    return 0;
                }

                // For a parent work item in the NotAssigned state the case scope is returned; in
                // any other state the work item's own scope is returned. Only the first row counts
                // when both tables match.
                if (Convert.ToInt32(rdo.Rows[0]["idWorkItemState"]) == (int)EWorkItemState.NotAssigned)
                {
                    return Convert.ToInt64(rdo.Rows[0]["idScope"]);
                }

                return Convert.ToInt64(rdo.Rows[0]["idWorkItemScope"]);
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Obtiene el caso que esta asociado a un plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public int GetIdCasePlan(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;
            try
            {
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);

                DataTable rdo = provider.RunQuery(@" SELECT idCase FROM WFCASE WHERE guidPlan = @idPlan", "WFCASE").Tables["WFCASE"];

                // No case linked to the plan gives 0; otherwise the first case row's id is parsed
                // from its text.
                return rdo.Rows.Count <= 0 ? 0 : int.Parse(rdo.Rows[0]["idCase"].ToString());
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Save a template plan
        /// </summary>
        /// <param name="idPlanTemplate"></param>
        /// <param name="namePlan"></param>
        /// <param name="jsonTemplate"></param>
        /// <param name="idtask"></param>
        /// <param name="isContextualized">Whether the template is contextualized</param>
        public void SavePlanTemplate(Guid idPlanTemplate, string namePlan, string jsonTemplate, Guid? idtask, bool isContextualized, string descriptionTemplate)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The template JSON is stored as given in objectPlan; ConstructPlanTemplate later
            // deserializes it into a Plan.
            query.Append("INSERT INTO BAPLANTEMPLATE ( idPlanTemplate,  name,      objectPlan,    idTask,  isContextualized,  description)");
            query.Append("                    VALUES ( @idPlanTemplate, @namePlan, @jsonTemplate, @idtask, @isContextualized, @description)");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlanTemplate", Prirenor.DA.Defs.EDataType.Guid, 0, idPlanTemplate);
                // A null description or a null task id is stored as SQL NULL; a template without a
                // task can only be found by GetPlansTemplate when its isContextualized value is 0.
                provider.AddParameter("@description", Prirenor.DA.Defs.EDataType.VarChar, 8000, descriptionTemplate ?? (object)DBNull.Value);
                provider.AddParameter("@namePlan", Prirenor.DA.Defs.EDataType.VarChar, 100, namePlan);
                provider.AddParameter("@jsonTemplate", Prirenor.DA.Defs.EDataType.Text, 100000, jsonTemplate);
                provider.AddParameter("@idtask", Prirenor.DA.Defs.EDataType.Guid, 0, idtask ?? (object)DBNull.Value);
                provider.AddParameter("@isContextualized", Prirenor.DA.Defs.EDataType.Boolean, 0, Convert.ToInt32(isContextualized));
                provider.RunQuery(query.ToString());

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get Parent info from a plan
        /// </summary>
        /// <param name="idPlan"></param>
        public ParentCaseInfo GetParentCaseInfo(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The plan's parent work item is joined from WORKITEM only. The left joins add the
            // activity holding that work item and the plan owning that activity (its name as
            // planName), plus the task when there is one; the guidPlan test sits in the join
            // condition of the first JOIN.
            query.Append("SELECT C.idCase, C.radNumber, C.idWorkflow, WI.idWorkItem, WI.idTask, T.tskName, T.tskDisplayName, WI.guidActivity, A.name,WI.wiClosed, PP.name AS planName ");
            query.Append(" FROM WFPLAN P ");
            query.Append(" JOIN WORKITEM WI ON (P.parentWorkItem = WI.guidWorkitem AND P.guidPlan = @guidPlan)");
            query.Append(" LEFT JOIN BAACTIVITY A ON (A.guidActivity = WI.guidActivity)");
            query.Append(" LEFT JOIN WFPLAN PP ON (A.guidPlan = PP.guidPlan)");
            query.Append(" JOIN WFCASE C ON (WI.idCase = C.idCase)");
            query.Append(" LEFT JOIN TASK T ON (T.idTask = WI.idTask)");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "PARENTINFO").Tables["PARENTINFO"];

                if (rdo.Rows.Count > 0)
                {
                    // A plan whose parent work item is not in WORKITEM, or has no case, gives no
                    // row and so null.
                    return ConstructParentCaseInfo(rdo.Rows[0]);
                }

                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get info from first case started
        /// </summary>
        /// <param name="idPlan"></param>
        public ParentCaseInfo GetInfoFirstCase(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            StringBuilder query = new StringBuilder();
            // The SQL and the row mapping are the same as in GetParentCaseInfo, so for the same
            // plan both methods return equal results.
            query.Append("SELECT C.idCase, C.radNumber, C.idWorkflow, WI.idWorkItem, WI.idTask, T.tskName, T.tskDisplayName, WI.guidActivity, A.name, WI.wiClosed, PP.name AS planName ");
            query.Append(" FROM WFPLAN P ");
            query.Append(" JOIN WORKITEM WI ON (P.parentWorkItem = WI.guidWorkitem AND P.guidPlan = @guidPlan)");
            query.Append(" LEFT JOIN BAACTIVITY A ON (A.guidActivity = WI.guidActivity)");
            query.Append(" LEFT JOIN WFPLAN PP ON (A.guidPlan = PP.guidPlan)");
            query.Append(" JOIN WFCASE C ON (WI.idCase = C.idCase)");
            query.Append(" LEFT JOIN TASK T ON (T.idTask = WI.idTask)");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@guidPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "PARENTINFO").Tables["PARENTINFO"];

                if (rdo.Rows.Count > 0)
                {
                    return ConstructParentCaseInfo(rdo.Rows[0]);
                }

                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Method to get a Plan Template in DB
        /// </summary>
        /// <param name="idPlanTemplate"></param>
        /// <returns></returns>
        public PlanTemplate GetPlanTemplate(Guid idPlanTemplate)
        {
            Prirenor.DA.IDataProvider provider = null;

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlanTemplate", Prirenor.DA.Defs.EDataType.Guid, 0, idPlanTemplate);
                // The whole template row is read; ConstructPlanTemplate deserializes the stored
                // plan JSON.
                DataTable rdo = provider.RunQuery(@"SELECT * FROM BAPLANTEMPLATE WHERE idPlanTemplate = @idPlanTemplate",
                    "BAPLANTEMPLATE").Tables["BAPLANTEMPLATE"];

                if (rdo.Rows.Count > 0)
                {
                    return ConstructPlanTemplate(rdo.Rows[0]);
                }

                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        ///  Method to get all plan templates of DB
        /// </summary>
        /// <returns></returns>
        public List<PlanTemplate> GetPlansTemplate(Guid? idTask)
        {
            Prirenor.DA.IDataProvider provider = null;

            // Without a usable task id (null or Guid.Empty) only templates with isContextualized =
            // 0 are returned; with one, every template tied to that task is returned,
            // contextualized or not.
            string query = idTask == null || idTask == Guid.Empty
                ? "SELECT * FROM BAPLANTEMPLATE WHERE isContextualized = 0 " 
                : "SELECT * FROM BAPLANTEMPLATE WHERE idTask = @idTask";
            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                if (idTask != null)
                {
                    provider.AddParameter("@idTask", Prirenor.DA.Defs.EDataType.Guid, 0, idTask);
                }
                DataTable rdo = provider.RunQuery(query,
                    "BAPLANTEMPLATE").Tables["BAPLANTEMPLATE"];

                if (rdo.Rows.Count > 0)
                {
                    // Each row is mapped by ConstructPlanTemplate in database order.
                    return rdo.Rows.Cast<DataRow>().Select(row => ConstructPlanTemplate(row)).ToList();
                }
                // No matching templates gives null, not an empty list.
                return null;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets parent plan of plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public Guid GetPlanParent(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;
                        
           StringBuilder query = new StringBuilder();
            // The parent work item is looked up in three combinations (WORKITEM with WFCASE,
            // WORKITEMCL with WFCASE, WORKITEMCL with WFCASECL), and the guid of the plan that
            // owns that work item's case is returned.
            query.Append("SELECT WC.guidPlan FROM WFPLAN WP ");
            query.Append("INNER JOIN WORKITEM WI ON WP.parentWorkItem = WI.guidWorkitem ");
            query.Append("INNER JOIN WFCASE WC ON WI.idCase = WC.idCase ");
            query.Append("WHERE wp.guidPlan = @idPlan ");
            query.Append("UNION ");
            query.Append ("SELECT WC.guidPlan FROM WFPLAN WP ");
            query.Append("INNER JOIN WORKITEMCL WI ON WP.parentWorkItem = WI.guidWorkitem ");
            query.Append("INNER JOIN WFCASE WC ON WI.idCase = WC.idCase ");
            query.Append("WHERE wp.guidPlan =  @idPlan ");
            query.Append("UNION ");
            query.Append("SELECT WC.guidPlan FROM WFPLAN WP ");
            query.Append("INNER JOIN WORKITEMCL WI ON WP.parentWorkItem = WI.guidWorkitem ");
            query.Append("INNER JOIN WFCASECL WC ON WI.idCase = WC.idCase ");
            query.Append("WHERE wp.guidPlan =  @idPlan ");

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);
                DataTable rdo = provider.RunQuery(query.ToString(),
                    "PLAN").Tables["PLAN"];

                if (rdo.Rows.Count <= 0)
                {
                    return Guid.Empty;
                }

                // A case with no plan also gives Guid.Empty, the same value as when no row is
                // found.
                if (rdo.Rows[0]["guidPlan"] == DBNull.Value)
                {
                    return Guid.Empty;
                }

                return Guid.Parse(rdo.Rows[0]["guidPlan"].ToString());
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {

                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets a guid from id element (id workitem, id activity, etc)
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnIdName"></param>
        /// <param name="columnGuidName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Guid GetGuidFromId(string tableName, string columnIdName, string columnGuidName, int id)
        {
            // The lookup is handed to Util.GetObjectID with the table and column names exactly as
            // the caller gives them; this method opens no provider of its own.
            return Prirenor.MD.Services.Util.GetObjectID(Vision.DA.CConfiguration.DefaultConfiguration, 
                                                    tableName, columnIdName, columnGuidName, id);
        }


        /// <summary>
        /// Gets the workitem case id
        /// </summary>
        /// <param name="idPlan">id plan</param>
        /// <returns>
        /// Id case
        /// </returns>
        public int GetIdCase(Guid idPlan)
        {
            Prirenor.DA.IDataProvider provider = null;

            // The same lookup as GetIdCasePlan, except that NULL idCase values are handled through
            // NullToNullableInt.
            string query = " SELECT idCase FROM WFCASE WHERE GuidPlan = @idPlan";

            try
            {
                // Create data provider
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(
                    Prirenor.DA.CConfiguration.DefaultConfiguration
                    );

                provider.AddParameter("@idPlan", Prirenor.DA.Defs.EDataType.Guid, 0, idPlan);

                DataTable rdo = provider.RunQuery(query, "CASE").Tables["CASE"];
                if (rdo.Rows.Count <= 0)
                {
                    return 0;
                }

                // A NULL idCase becomes a null int and is then reported as 0, the same as a
                // missing row.
                int? idCase = UtilCommons.NullToNullableInt(rdo.Rows[0]["idCase"]);

                if (!idCase.HasValue)
                {
                    return 0;
                }

                return idCase.Value;
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Obtiene las actividades asociadas a un workitem
        /// </summary>
        /// <param name="parentWorkItem"></param>
        /// <returns></returns>
        public DataTable GetActivityByParentWorkitem(Guid parentWorkItem)
        {
            Prirenor.DA.IDataProvider provider = null;
            try
            {
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory()
                    .createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);

                provider.AddParameter("@parentWorkItem", Prirenor.DA.Defs.EDataType.Guid, 0, parentWorkItem);
                // The raw table is returned, keeping its parentWorkItem and idTask columns; the
                // DataTable stays usable after the provider is disposed in finally.
                return provider.RunQuery(GET_PARENT_INFO_PLAN, "PLANTASK").Tables["PLANTASK"];

            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Obtiene el task asociado al guidworkitem dado
        /// </summary>
        /// <param name="parentWorkItem"></param>
        /// <returns></returns>
        public DataTable GetTaskOrParentWorkitemByWorkitem(Guid parentWorkItem)
        {
            Prirenor.DA.IDataProvider provider = null;

            // The left joins keep a row for a work item with no activity or plan, with
            // parentWorkItem NULL; GetIdTaskWorkItemPlan relies on that to stop climbing.
            string query = @"  SELECT P.parentWorkItem , W.idTask
                                    FROM WORKITEM W
                                    LEFT OUTER JOIN BAACTIVITY B ON B.guidActivity = W.guidActivity
                                    LEFT OUTER JOIN WFPLAN P ON B.guidPlan = P.guidPlan
                                    WHERE W.guidWorkitem = @parentWorkItem";

            try
            {
                provider = Prirenor.DA.CDataServiceFactory
                    .getDatabaseFactory().createDataProvider(
                        Prirenor.DA.CConfiguration.DefaultConfiguration);

                provider.AddParameter("@parentWorkItem", Prirenor.DA.Defs.EDataType.Guid, 0, parentWorkItem);
                // Only WORKITEM is searched, so a work item found only in WORKITEMCL gives an
                // empty table.
                return provider.RunQuery(query, "PLANTASK").Tables["PLANTASK"];
            }
            catch (Prirenor.DA.Exceptions.ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DASqlError, ex.Message, ex);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }


        /// <summary>
        /// Get first child plan
        /// </summary>
        /// <param name="guidParentWorkitem"></param>
        /// <returns></returns>
        private Plan GetChildPlan(string guidParentWorkitem)
        {
            // A single filter on parentWorkItem, with no operator set, selects the plans whose
            // parent is the given work item.
            var filters = new List<PrireNor.Web.Interfaces.Rest.Filter>();
            filters.Add(new PrireNor.Web.Interfaces.Rest.Filter
            {
                Field = "parentWorkItem",
                Value = guidParentWorkitem
            });

            List<Plan> plans = GetPlans(filters);

            // No plan has this work item as parent, so null is returned.
            if (plans.Count <= 0)
            {
                return null;
            }

            // When several plans share the parent, the first row returned by GetPlans is used;
            // GetPlans applies no ordering.
            return plans[0];
        }

        /// <summary>
        /// Checks that a filter only names a plain column and a known comparison operator
        /// </summary>
        private static bool IsSafeFilter(PrireNor.Web.Interfaces.Rest.Filter filter)
        {
            // The field may hold only letters, digits and underscores, because it is copied into
            // the SQL text as both column name and parameter name; "name desc" fails on the space.
            // A null or empty field passes this check.
            string field = Convert.ToString(filter.Field);
            if (!string.IsNullOrEmpty(field) && !field.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                return false;
            }

            // The operator is read as an object; a value that is not a string gives null from the
            // as cast and is treated like a blank operator.
            object operatorValue = filter.Operator;
            string operatorText = operatorValue as string;
            // Blank operators pass; other operators are trimmed and then looked up without regard
            // to case, so " like " is accepted as LIKE.
            return string.IsNullOrWhiteSpace(operatorText) || AllowedFilterOperators.Contains(operatorText.Trim());
        }

        /// <summary>
        /// The only comparison operators GetPlans will write into SQL text; the comparer ignores
        /// case, so "like" and "LIKE" are the same entry, and any operator added here becomes
        /// writable through filters.
        /// </summary>
        private static readonly HashSet<string> AllowedFilterOperators = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "NOT LIKE"
        };

        /// <summary>
        /// Construct plan of DataRow
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        private static Plan ConstructPlan(DataRow dataRow)
        {
            // guidPlan, creationDate, currentState, waitForCompletion, idUserCreator and
            // contextualized must be non-NULL, or the conversions throw; name uses ToString, so a
            // NULL name becomes an empty string, while description, parentWorkItem and the two
            // dates go through the NullTo helpers.
            return new Plan()
            {
                Id = Guid.Parse(dataRow["guidPlan"].ToString()),
                Name = dataRow["name"].ToString(),
                Description = UtilCommons.NullToString(dataRow["description"], ""),
                CreationDate = Convert.ToDateTime(dataRow["creationDate"]),
                CurrentState = (PlanState)Convert.ToInt32(dataRow["currentState"]),
                ParentWorkItem = UtilCommons.NullToNullableGuid(dataRow["parentWorkItem"]),
                WaitForCompletion = Convert.ToBoolean(dataRow["waitForCompletion"]),
                IdUserCreator = Convert.ToInt32(dataRow["idUserCreator"]),
                StartDate = UtilCommons.NullToNullableDateTime(dataRow["startDate"]),
                DueDate = UtilCommons.NullToNullableDateTime(dataRow["dueDate"]),
                Contextualized = Convert.ToBoolean(dataRow["contextualized"])
            };
        }

        /// <summary>
        /// Construct ActivityTransition of dataRow
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        private static ActivityTransition ConstructActivityTransition(DataRow dataRow)
        {
            // All four guid columns are parsed from their text, so a NULL in any of them makes
            // Guid.Parse throw.
            return new ActivityTransition
            {
                Id = Guid.Parse(dataRow["guidTransitionPlan"].ToString()),
                IdActivityFrom = Guid.Parse(dataRow["guidActivityFrom"].ToString()),
                IdActivityTo = Guid.Parse(dataRow["guidActivityTo"].ToString()),
                IdPlan = Guid.Parse(dataRow["guidPlan"].ToString())
            };
        }

        /// <summary>
        /// Construct Activity of DataRow
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        private static Activity ConstructActivity(DataRow dataRow)
        {
            // Every query that feeds this method also selects idWorkItemState, which is read
            // below; a row from BAACTIVITY alone would lack that column.
            Activity activity = new Activity()
            {
                Id = Guid.Parse(dataRow["guidActivity"].ToString()),
                IdPlan = Guid.Parse(dataRow["guidPlan"].ToString()),
                Description = UtilCommons.NullToString(dataRow["description"], ""),
                Name = dataRow["name"].ToString(),
                AllowEdition = Convert.ToBoolean(dataRow["allowEdition"]),
                SendNotification = Convert.ToBoolean(dataRow["sendNotification"]),
                UserAssigned = Convert.ToInt32(dataRow["idUser"]),
                Duration = UtilCommons.NullToNullableInt(dataRow["duration"]),
                Progress = UtilCommons.NullToNullableInt(dataRow["progress"]),
                StartDate = UtilCommons.NullToNullableDateTime(dataRow["startDate"]),
                FinishDate = UtilCommons.NullToNullableDateTime(dataRow["finishDate"]),
                EstimatedFinishDate = UtilCommons.NullToNullableDateTime(dataRow["estimatedFinishDate"]),
            };
            // A NULL items column gives an empty list, so Items is never null on a loaded
            // activity; stored text is parsed as a JSON list of ActivityItem.
            activity.Items = dataRow["items"] == DBNull.Value ? new List<ActivityItem>() : JsonConvert.DeserializeObject<List<ActivityItem>>(dataRow["items"].ToString());
            // A NULL state, for example an activity without a matching work item in the left join,
            // leaves WorkItemState null instead of a default enum value.
            activity.WorkItemState = dataRow["idWorkItemState"] == DBNull.Value ? (EWorkItemState?)null : (EWorkItemState)Convert.ToInt32(dataRow["idWorkItemState"]);

            return activity;
        }

        /// <summary>
        /// Gets a PlanTemplate object from a datarow
        /// </summary>
        private static PlanTemplate ConstructPlanTemplate(DataRow dataRow)
        {
            // Name and description fall back to empty strings when NULL.
            PlanTemplate planTemplate = new PlanTemplate()
            {
                Id = Guid.Parse(dataRow["idPlanTemplate"].ToString()),
                Name = UtilCommons.NullToString(dataRow["name"], ""),
                Description = UtilCommons.NullToString(dataRow["description"], "")
            };

            string stringObject = UtilCommons.NullToString(dataRow["objectPlan"], "");
            Plan plan = new Plan();
            // An empty or NULL objectPlan leaves a new blank Plan, so planTemplate.Plan is never
            // null here.
            if (stringObject != string.Empty)
            {
                plan = JsonConvert.DeserializeObject<Plan>(stringObject);
            }
            planTemplate.Plan = plan;
            planTemplate.IdTask = UtilCommons.NullToNullableGuid(dataRow["idTask"]);
            planTemplate.IsContextualized = Convert.ToBoolean(dataRow["isContextualized"]);

            return planTemplate;
        }

        /// <summary>
        /// Creates a parent case info based on a data row object
        /// </summary>
        private static ParentCaseInfo ConstructParentCaseInfo(DataRow dataRow)
        {
            // idCase, idWorkItem and wiClosed come from inner joins and must be non-NULL; a NULL
            // planName, when the work item has no owning plan, becomes an empty string through
            // ToString.
            ParentCaseInfo parentCaseInfo = new ParentCaseInfo()
            {
                IdCase = Convert.ToInt32(dataRow["idCase"]),
                IdWorkitem = Convert.ToInt64(dataRow["idWorkItem"]),
                IsWorkitemClosed = Convert.ToBoolean(dataRow["wiClosed"]),
                RadNumber = dataRow["radNumber"].ToString(),
                PlanName = dataRow["planName"].ToString()
            };
            // En caso de ser una tarea
            if (dataRow["guidActivity"] != DBNull.Value)
            {
                // For a work item that belongs to an activity, the display name is the activity's
                // name, and the task and workflow ids stay unset.
                parentCaseInfo.DisplayName = dataRow["name"].ToString();
                parentCaseInfo.GuidActivity = dataRow["guidActivity"].ToString();
            }
            else
            {
                // In this branch idTask and idWorkflow must be non-NULL, or Convert.ToInt32 throws
                // on DBNull.
                parentCaseInfo.IdTask = new int?(Convert.ToInt32(dataRow["idTask"]));
                parentCaseInfo.IdWorkflow = new int?(Convert.ToInt32(dataRow["idWorkflow"]));
                // The task's display name is used when present; otherwise the task name is used.
                parentCaseInfo.DisplayName = dataRow["tskDisplayName"] != DBNull.Value ? dataRow["tskDisplayName"].ToString() : dataRow["tskName"].ToString();
            }

            return parentCaseInfo;
        }

        /// <summary>
        /// For contextualized plans parented by the given work item, the query returns the task of
        /// that work item and the parentWorkItem of the plan that owns the work item's activity,
        /// searched in both WORKITEM and WORKITEMCL. UNION ALL keeps duplicates, so several
        /// contextualized plans sharing that parent give repeated rows.
        /// </summary>
        private readonly string GET_PARENT_INFO_PLAN = @"SELECT P2.parentWorkItem, W.idTask
                                                        FROM WFPLAN P
                                                        INNER JOIN WORKITEM W ON P.parentWorkItem = W.guidWorkitem
                                                        LEFT OUTER JOIN BAACTIVITY A ON W.guidActivity = A.guidActivity
                                                        LEFT OUTER JOIN WFPLAN P2 ON A.guidPlan = P2.guidPlan
                                                        WHERE P.parentWorkItem = @parentWorkItem
                                                        AND P.contextualized = 1
                                                        UNION ALL
                                                        SELECT P2.parentWorkItem, W.idTask
                                                        FROM WFPLAN P
                                                        INNER JOIN WORKITEMCL W ON P.parentWorkItem = W.guidWorkitem
                                                        LEFT OUTER JOIN BAACTIVITY A ON W.guidActivity = A.guidActivity
                                                        LEFT OUTER JOIN WFPLAN P2 ON A.guidPlan = P2.guidPlan
                                                        WHERE P.parentWorkItem = @parentWorkItem
                                                        AND P.contextualized = 1";

    }
}
