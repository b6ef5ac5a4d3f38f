/*
 * Polls an Automation Anywhere queue work item until it reaches a final status or the retry budget
 * runs out. It then passes the last item it fetched, along with the stored scope and ids, to the
 * Callback delegate. All properties must be set before Execute is called, and Execute blocks the
 * calling thread while it waits.
 */
namespace PrireNor.Interop.Rpa.AutomationAnywhere
{
    using Prirenor.Commons.Clients.RPA.AAE;
    using Prirenor.Commons.Clients.RPA.AAE.Model;
    using System;
    using System.Threading;

    internal class RpaAaeResponseMonitorQueue
    {
        internal RpaAaeResponseMonitorQueueCompleted Callback { get; set; }
        internal PrireNor.PAL.IScopeable Scope { get; set; }
        internal AaeService Service { get; set; }
        internal string Token { get; set; }
        internal int QueueItemId { get; set; }
        internal int WorkItemId { get; set; }
        internal Guid? AppEntityGuid { get; set; }
        internal int Retries { get; set; }
        internal int Interval { get; set; }
        internal Guid IdProcessInstance { get; set; }
        internal long idWorkItem { get; set; }

        internal void Execute()
        {
            QueueWorkItem queueWorkItem = null;
            // Retries caps the number of polls and Interval is in seconds. With 3 and 5 there are
            // at most three calls and 15 s asleep, since a sleep follows even the last non-final
            // poll. With Retries at zero or less no call is made and Callback receives null.
            int n = this.Retries;
            while (n > 0)
            {
                queueWorkItem = this.Service.GetQueueWorkItem(this.Token, this.QueueItemId, this.WorkItemId);
                if (queueWorkItem.Status.Equals("COMPLETED") || queueWorkItem.Status.Equals("ERROR"))
                {
                    break;
                }
                n--;
                Thread.Sleep(this.Interval*1000);
            }
            this.Callback(queueWorkItem, this.Scope, this.AppEntityGuid, this.IdProcessInstance, this.idWorkItem);
        }
    }
}
