using System;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses
{
    /// <summary>
    /// Maps ad-hoc embedded subprocesses. Only ordering and completion condition cross over.
    /// </summary>
    internal class AdHocSubProcessMapper : IConcreteEmbeddedSubProcessMapper
    {
        /// <summary>
        /// <see cref="CommonElements.ConversionExpressionMapper"/>
        /// </summary>
        private readonly IExpressionMapper _expressionMapper;

        /// <summary>
        /// <see cref="CommonElements.ConversionExpressionMapper"/>
        /// </summary>
        public AdHocSubProcessMapper(IExpressionMapper expressionMapper)
        {
            // The expression mapper is stored unchecked; it is used only when a completion
            // condition exists.
            _expressionMapper = expressionMapper;
        }

        /// <summary>
        /// Returns a BPMN 2.0 AdHoc Sub-process, based on a BPMN 1.2 embedded sub-process
        /// </summary>
        /// <param name="bpmn12SubProcess"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException" />
        public BusinessEntities.BPMN20.SubProcess ToBpmn20(BusinessEntities.BPMN.SubProcess bpmn12SubProcess)
        {
            //If the parameter is null
            if (bpmn12SubProcess == null)
            {
                // The null check comes first because the next check reads SubProcessType.
                throw new ArgumentNullException("bpmn12SubProcess");
            }
            //if it isn't an embedded sub-process, throw exception
            if (bpmn12SubProcess.SubProcessType != BusinessEntities.BPMN.SubProcessType.EmbeddedSubProcess)
            {
                // Only embedded subprocesses can be ad-hoc, so any other kind is rejected before
                // the cast.
                throw new ArgumentException();
            }

            //we obtain the sub process to be mapped
            BusinessEntities.BPMN.EmbeddedSubProcess bpmn12EmbeddedSubProcess =
                UtilCommon.CastTo<BusinessEntities.BPMN.EmbeddedSubProcess>(bpmn12SubProcess);

            //if the sub process is a transaction, or not adhoc, throw exceptions
            if (bpmn12EmbeddedSubProcess.IsATransaction || !bpmn12EmbeddedSubProcess.AdHoc)
            {
                // Transactions and non-ad-hoc subprocesses belong to other mappers and are
                // rejected here.
                throw new ArgumentException();
            }
            
            //we create the sub-process to persist the information
            AdHocSubProcess bpmn20AdHocSubProcess = new AdHocSubProcess();

            //now we set the information in the sub process into the output item.
            bpmn20AdHocSubProcess.Ordering = UtilCommon.ParseEnum<BusinessEntities.BPMN20.AdHocOrdering>(bpmn12EmbeddedSubProcess.AdHocOrdering.ToString());
            // Ordering is always marked as specified, so the value is written even when it is the
            // default.
            bpmn20AdHocSubProcess.OrderingSpecified = true;
            // A missing completion condition stays null rather than being sent to the expression
            // mapper.
            if (bpmn12EmbeddedSubProcess.AdHocCompletionConditon != null)
            {
                bpmn20AdHocSubProcess.CompletionCondition = _expressionMapper.ToBpmn20(bpmn12EmbeddedSubProcess.AdHocCompletionConditon);
            }

            //the sub-process is complete
            return bpmn20AdHocSubProcess;
        }

        /// <summary>
        /// Returns a BPMN 1.2 embedded sub-process, based on a BPMN 2.0 AdHoc Sub-process
        /// </summary>
        /// <param name="bpmn20SubProcess"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException" />
        public BusinessEntities.BPMN.EmbeddedSubProcess ToBpmn12(BusinessEntities.BPMN20.SubProcess bpmn20SubProcess)
        {
            //If the parameter is null
            if (bpmn20SubProcess == null)
            {
                throw new ArgumentNullException("bpmn20SubProcess");
            }

            //we obtain the sub-process to be mapped
            BusinessEntities.BPMN20.AdHocSubProcess bpmn20AdHocSubProcess =
                UtilCommon.CastTo<BusinessEntities.BPMN20.AdHocSubProcess>(bpmn20SubProcess);

            //we create the new sub-process to persist the information
            BusinessEntities.BPMN.EmbeddedSubProcess bpmn12SubProcess =
                new BusinessEntities.BPMN.EmbeddedSubProcess();

            //now we set the information in the sub-process into the output item.
            bpmn12SubProcess.AdHocOrdering = UtilCommon.ParseEnum<BusinessEntities.BPMN20.AdHocOrdering>(bpmn20AdHocSubProcess.Ordering.ToString());
            // AdHoc is set because the input is always ad-hoc; the transaction flag keeps its
            // default.
            bpmn12SubProcess.AdHoc = true;
            // A missing condition stays null, mirroring the other direction.
            if (bpmn20AdHocSubProcess.CompletionCondition != null)
            {
                bpmn12SubProcess.AdHocCompletionConditon = _expressionMapper.ToBpmn12(bpmn20AdHocSubProcess.CompletionCondition);
            }
            //the sub-process is complete
            return bpmn12SubProcess;
        }
    }

}
