using Prirenor.Commons.Clients.RPA.UiPath;
using Prirenor.Commons.Clients.RPA.UiPath.Model;
using PrireNor.PAL;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.Rpa.UiPath.Services
{
    /// <summary>
    /// Client wrapper for RPA orchestration. InitializeServiceInstance takes the process instance
    /// Guid and sets up credentials and robots, so it is meant to run before the robot, job and
    /// queue calls. Jobs can be started with a strategy, robot ids and a robot count, with or
    /// without an input-arguments string. Queue items can be added with inputs alone or with a map
    /// of system parameters. GetQueueItemResponse and GetJob fetch state later by the string ids
    /// those calls return. GetQueueitemHistory starts from an initial queue item id, and
    /// SetHistoryLog writes that history against the given scope.
    /// </summary>
    public interface IUiPathServiceManager
    {
        /// <summary>
        /// Intializes the service with the credentials and robots mentioned in process instance
        /// </summary>
        /// <param name="idProcessInstance"></param>
        void InitializeServiceInstance(Guid idProcessInstance);

        /// <summary>
        /// Gets the robots.
        /// </summary>
        /// <returns></returns>
        global::Prirenor.Commons.Clients.RPA.UiPath.Model.Robots[] GetRobots();

        /// <summary>
        /// Gets the queue item response.
        /// </summary>
        /// <param name="queueItemId">The queue item identifier.</param>
        /// <returns>QueueItemResponse<Dictionary<string, object>></returns>
        QueueItemResponse<Dictionary<string, object>> GetQueueItemResponse(string queueItemId);

        /// <summary>
        /// Starts the job with strategy.
        /// </summary>
        /// <param name="releaseId">The release identifier.</param>
        /// <param name="strategy">The strategy.</param>
        /// <param name="robotIds">The robot ids.</param>
        /// <param name="noOfRobots">The no of robots.</param>
        /// <returns></returns>
        global::Prirenor.Commons.Clients.RPA.UiPath.Job StartJobWithStrategy(string releaseId, string strategy, int[] robotIds, int noOfRobots);

        /// <summary>
        /// Starts the job with strategyArguments.
        /// </summary>
        /// <param name="releaseId">The release identifier.</param>
        /// <param name="inputsArguments">The inputs.</param>
        /// <param name="strategy">The strategy.</param>
        /// <param name="robotIds">The robot ids.</param>
        /// <param name="noOfRobots">The no of robots.</param>
        /// <returns></returns>
        Job StartJobWithStrategyArguments(string releaseId, string inputsArguments, string strategy, int[] robotIds, int noOfRobots);

        /// <summary>
        /// Adds the queue items.
        /// </summary>
        /// <param name="queueId">The queue identifier.</param>
        /// <param name="inputs">The inputs.</param>
        /// <returns></returns>
        QueueItemResponse<Dictionary<string, object>> AddQueueItem(string queueId, Dictionary<string, object> inputs);

        /// <summary>
        /// Adds the queue item with system parameters. System parameters are :
        ///   SpecificContent - Defines the content of a "SpecificContent" field on an item which overrides other field values.
        ///   Name- Defines the "Name" field on an item
        ///   Priority - Defines the "Priority" field on an item
        ///   Reference- Defines the "Reference" field on an item
        ///   DueDate- Defines the "DueDate" field on an item(YYYY-MM-DD)
        ///   RiskSlaDate- Defines the "Risky SLA Date" field on an item(YYYY-MM-DD)
        ///   Progress- Defines the "Progress" field on an item
        ///   CreatorUserKey- Defines the "CreatorUserKey" field on an item specifying the user who creates the item.  Leaving it blank in the request will generate an associated hosting robot/service account for the item
        ///  CallbackUri - Defines the post back URI for the Async UiPath Orchestrator response
        /// </summary>
        /// <param name="queueId">The queue identifier.</param>
        /// <param name="inputs">The inputs.</param>
        /// <param name="systemParameters">The system parameters.</param>
        /// <returns></returns>
        QueueItemResponse<Dictionary<string, object>> AddQueueItemWithSystemParameters(string queueId, Dictionary<string, object> inputs, Dictionary<string, string> systemParameters);

        /// <summary>
        /// Gets the job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <returns></returns>
        global::Prirenor.Commons.Clients.RPA.UiPath.Job GetJob(string jobId);

        /// <summary>
        /// Gets the queueitem history.
        /// </summary>
        /// <param name="initialQueueitemId">The initial queueitem identifier.</param>
        /// <returns></returns>
        QueueitemHistory[] GetQueueitemHistory(string initialQueueitemId);

        /// <summary>
        /// Sets the log of queue item history.
        /// </summary>
        /// <param name="scope">The scope.</param>
        void SetHistoryLog(IScopeable scope);
    }
}
