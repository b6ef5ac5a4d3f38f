/*
 * Decides which BPMN 1.2 subprocesses may become a plain BPMN 2.0 SubProcess, and the reverse.
 * Each direction only checks the kind of input and returns a new, empty target object; nothing is
 * copied from the source here. Input that is not of a plain kind throws ArgumentException.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses;
using PrireNor.Commons;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses
{
    /// <summary>
    /// Converts Bpmn 1.2 Sub Process to Bpmn 2.0 and viceversa
    /// </summary>
    internal class AbstractSubProcessMapper : IConcreteEmbeddedSubProcessMapper
    {
        #region IConcreteEmbeddedSubProcessMapper Members

        /// <summary>
        /// Converts Bpmn 1.2 Sub Process to Bpmn 2.0
        /// Not concrete -> error
        /// </summary>
        /// <param name="bpmn12SubProcess">Bpmn 1.2 SubProcess</param>
        /// <returns>Bpmn 2.0 SubProcess</returns>
        public PrireNor.PM.BusinessEntities.BPMN20.SubProcess ToBpmn20(
            PrireNor.PM.BusinessEntities.BPMN.SubProcess bpmn12SubProcess)
        {
            if (bpmn12SubProcess == null)
            {
                throw new ArgumentNullException("bpmn12SubProcess");
            }

            // Assigned on every branch that does not throw.
            PrireNor.PM.BusinessEntities.BPMN20.SubProcess bpmn20SubProcess;
            //The subprocess must be an abstract sub process
            if (bpmn12SubProcess.SubProcessType == PrireNor.PM.BusinessEntities.BPMN.SubProcessType.Reference)
            {
                //ReferenceSubProcess -> SubProcess
                var bpmn12ReferenceSubProcess = bpmn12SubProcess.CastTo<PrireNor.PM.BusinessEntities.BPMN.ReferenceSubProcess>();

                // A reference subprocess maps to a plain BPMN 2.0 SubProcess.
                bpmn20SubProcess = new PrireNor.PM.BusinessEntities.BPMN20.SubProcess();
            }
            else if (bpmn12SubProcess.SubProcessType == PrireNor.PM.BusinessEntities.BPMN.SubProcessType.Embedded)
            {
                //EmbeddedSubProcess -> SubProcess
                var bpmn12EmbeddedSubProcess = bpmn12SubProcess.CastTo<PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess>();

                // Transaction and ad hoc embedded subprocesses are rejected. For example,
                // IsATransaction true throws even when AdHoc is false.
                if (bpmn12EmbeddedSubProcess.IsATransaction
                    || bpmn12EmbeddedSubProcess.AdHoc)
                {
                    throw new ArgumentException();
                }

                bpmn20SubProcess = new PrireNor.PM.BusinessEntities.BPMN20.SubProcess();
            }
            else
            {
                // Any other SubProcessType value throws.
                throw new ArgumentException();
            }

            return bpmn20SubProcess;
        }

        /// <summary>
        /// Converts Bpmn 2.0 Sub Process to Bpmn 1.2
        /// Not concrete -> error
        /// </summary>
        /// <param name="bpmn20SubProcess">Bpmn 2.0 SubProcess</param>
        /// <returns>Bpmn 1.2 SubProcess</returns>
        public PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess ToBpmn12(
            BusinessEntities.BPMN20.SubProcess bpmn20SubProcess)
        {
            // Null throws ArgumentNullException, unlike the type checks below, which throw
            // ArgumentException.
            if (bpmn20SubProcess == null)
            {
                throw new ArgumentNullException("bpmn20SubProcess");
            }

            //S20 -> E12: Only a pure SubProcess is allowed.
            if (bpmn20SubProcess.GetType() != typeof(BusinessEntities.BPMN20.SubProcess))
            {
                // Compares the exact runtime type, so every subclass of the BPMN 2.0 SubProcess is
                // rejected even though it is a SubProcess.
                throw new ArgumentException();
            }

            // This direction always yields an embedded subprocess; it never produces a reference
            // subprocess.
            var bpmn12SubProcess = new PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess();

            return bpmn12SubProcess;
        }

        #endregion IConcreteEmbeddedSubProcessMapper Members
    }
}
