using System;
using System.Xml;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN.SubProcessType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses
{
    /// <summary>
    /// Concrete mapper for the BPMN 2.0 Call Activity element to its
    /// BPMN 1.2 counterpart.
    /// 
    /// BPMN 1.2 element name is: ReusableSubProcess
    /// BPMN 2.0 element name is: Call Activity
    /// </summary>
    internal class ReusableSubProcessMapper : IConcreteSubProcessMapper
    {
        /// <summary>
        /// Key under which ToBpmn12 stores the called element's Id in References, so later 1.2
        /// processing can resolve the reusable target.
        /// </summary>
        internal const string ReusableReferenceKey = "ReusableRefKey";

        /// <summary>
        /// Transforms a BPMN 1.2 element into its BPMN 2.0 counterpart. 
        /// </summary>
        /// <param name="bpmn12SubProcess">
        /// The element to be mapped.
        /// </param>
        /// <returns>
        /// BPMN 2.0 Activity object.
        /// </returns>
        public BusinessEntities.BPMN20.Activity ToBpmn20(BusinessEntities.BPMN.SubProcess bpmn12SubProcess)
        {
            if( bpmn12SubProcess == null )
            {
                throw new ArgumentNullException("bpmn12SubProcess");
            }

            // Checked before CastTo so that only reusable subprocesses reach the cast.
            if (bpmn12SubProcess.SubProcessType != SubProcessType.ReusableSubProcess)
            {
                throw new ArgumentException();
            }

            var bpmn12ReusableSubProcess =
                UtilCommon.CastTo<ReusableSubProcess>(bpmn12SubProcess);
            
            var bpmn20ReusableSubProcess = new BusinessEntities.BPMN20.CallActivity();

            if (bpmn12ReusableSubProcess.ProcessRef != null)
            {
                // An explicit ProcessRef takes priority over the diagram's pools.
                bpmn20ReusableSubProcess.CalledElement = 
                    new XmlQualifiedName(bpmn12ReusableSubProcess.ProcessRef.Id.ToString());
            }
            else
            {
                // Getting the Process Ref
                if (bpmn12ReusableSubProcess.DiagramRef != null)
                {
                    // Fallback: the first pool whose process has at least one graphical element
                    // becomes the called element; pools with empty processes are skipped, and
                    // CalledElement stays unset if none qualify.
                    foreach (var pool in bpmn12ReusableSubProcess.DiagramRef.Pools)
                    {
                        // Assumes every pool has a non-null ProcessRef.
                        if (pool.ProcessRef.GraphicalElements.Count > 0)
                        {
                            bpmn20ReusableSubProcess.CalledElement =
                                new XmlQualifiedName(pool.ProcessRef.Id.ToString());
                            break;
                        }
                    }
                }
            }

            return bpmn20ReusableSubProcess;            
        }

        /// <summary>
        /// Transforms a BPMN 2.0 element into its BPMN 1.2 counterpart. 
        /// </summary>
        /// <param name="bpmn20Activity">
        /// The element to be mapped.
        /// </param>
        /// <returns>
        /// BPMN 1.2 ReusableSubProcess object.
        /// </returns>
        public BusinessEntities.BPMN.SubProcess ToBpmn12(BusinessEntities.BPMN20.Activity bpmn20Activity)
        {
            if (bpmn20Activity == null)
            {
                throw new ArgumentNullException("bpmn20Activity");
            }

            // Validate data

            var bpmn20ReusableSubProcess =
                UtilCommon.CastTo<BusinessEntities.BPMN20.CallActivity>(bpmn20Activity);

            BusinessEntities.BPMN.ReusableSubProcess bpmn12ReusableSubProcess = new BusinessEntities.BPMN.ReusableSubProcess();

            // Reads CalledElementRef, not the CalledElement name that ToBpmn20 writes, so a call
            // activity whose reference is unresolved maps with no reference key.
            if( bpmn20ReusableSubProcess.CalledElementRef != null)
            {
                bpmn12ReusableSubProcess.References[ReusableReferenceKey] =
                    bpmn20ReusableSubProcess.CalledElementRef.Id.ToString();
            }

            return bpmn12ReusableSubProcess;
        }
    }
}
