/*
 * Maps between a BPMN 1.2 embedded subprocess flagged as a transaction and a BPMN 2.0 Transaction.
 * Only the transaction kind is carried across, since both methods return new objects with no other
 * fields set.
 */
using System;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN.SubProcessType;
using Transaction = PrireNor.PM.BusinessEntities.BPMN20.Transaction;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses
{
    class TransactionSubProcessMapper : IConcreteEmbeddedSubProcessMapper
    {
        public BusinessEntities.BPMN20.SubProcess ToBpmn20(BusinessEntities.BPMN.SubProcess bpmn12SubProcess)
        {
            if (bpmn12SubProcess == null) throw new ArgumentNullException("bpmn12SubProcess");

            // Rejects, with ArgumentException, any subprocess that is not embedded or not marked
            // IsATransaction. Only transactions reach the return.
            if (bpmn12SubProcess.SubProcessType != SubProcessType.Embedded)
                throw new ArgumentException();

            var embeddedSubProcess = bpmn12SubProcess.CastTo<EmbeddedSubProcess>();

            if (!embeddedSubProcess.IsATransaction)
                throw new ArgumentException();

            return new Transaction();
        }

        /// <summary>
        /// The result is always marked IsATransaction. CastTo requires the argument to be usable as
        /// a Transaction.
        /// </summary>
        public EmbeddedSubProcess ToBpmn12(BusinessEntities.BPMN20.SubProcess bpmn20SubProcess)
        {
            if (bpmn20SubProcess == null) throw new ArgumentNullException("bpmn20SubProcess");

            var transaction = bpmn20SubProcess.CastTo<Transaction>();

            var bpmn12EmbeddedSubProcess = new EmbeddedSubProcess();

            bpmn12EmbeddedSubProcess.IsATransaction = true;

            return bpmn12EmbeddedSubProcess;
        }
    }
}
