/*
 * Polls UiPath until a job or a queue item reaches the Successful or Error state, or until the
 * retry count runs out, then hands the last response to a callback. Each monitor carries what its
 * callback needs: scope, entity and process instance ids, the work item id, and the UiPath service
 * instance whose token is used for every poll. Execute blocks its thread with Thread.Sleep between
 * polls.
 */
using Prirenor.Commons;
using Prirenor.Commons.Clients.RPA.UiPath;
using PrireNor.PAL;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.Rpa
{


    internal class RpaResponseMonitorJob
    {
        internal string JobId { get; set; }
        internal Guid? AppEntityGuid { get; set; }
        internal int Retries { get; set; }
        internal int Interval { get; set; }
        internal Guid IdProcessInstance { get; set; }
        internal long IdWorkItem { get; set; }
        internal RpaResponseMonitorJobCompleted Callback { get; set; }
        internal IScopeable Scope { get; set; }
        internal UiPath.Models.UiPathServiceInstance UipathServiceInstance { get; set; }

        /// <summary>
        /// With Retries 3 and Interval 5, at most three polls run and up to fifteen seconds pass in
        /// sleeps, one of them after the last unfinished poll. If Retries is zero or less, no poll
        /// runs and the callback gets a null job.
        /// </summary>
        internal void Execute()
        {
            Job result = null;
            var retries = Retries;

            while (retries > 0)
            {
                result = UipathServiceInstance.UiPathService.GetJob(UipathServiceInstance.Token, JobId);

                if (result.State.Equals("Successful") || result.State.Equals("Error"))
                {
                    break;
                }


                retries--;
                System.Threading.Thread.Sleep(Interval * 1000);
            }

            Callback(result, Scope, AppEntityGuid, IdProcessInstance, IdWorkItem, UipathServiceInstance);
        }
    }

    internal class RpaResponseMonitorTask
    {
        internal string QueueItemId { get; set; }
        internal Guid? AppEntityGuid { get; set; }
        internal int Retries { get; set; }
        internal int Interval { get; set; }
        internal Guid IdProcessInstance { get; set; }
        internal long IdWorkItem { get; set; }
        internal RpaResponseMonitorTaskCompleted Callback { get; set; }
        internal IScopeable Scope { get; set; }
        internal UiPath.Models.UiPathServiceInstance UiPathServiceInstance { get; set; }
        internal void Execute()
        {
            // Same loop as the job monitor but reading the queue item's Status; the callback
            // additionally receives QueueItemId.
            QueueItemResponse<Dictionary<string, dynamic>> result = null;
            var retries = Retries;

            while (retries > 0)
            {
                result = UiPathServiceInstance.UiPathService.GetQueueItemResponse(UiPathServiceInstance.Token, QueueItemId);

                if (result.Status.Equals("Successful") || result.Status.Equals("Error"))
                {
                    break;
                }

                retries--;
                System.Threading.Thread.Sleep(Interval * 1000);
            }

            Callback(result, Scope, AppEntityGuid, IdProcessInstance, IdWorkItem, QueueItemId, UiPathServiceInstance);
        }
    }

}
