/*
 * Models a process whose AdHoc flag is always true and adds an ordering mode and an optional
 * completion condition to the state inherited from Process. Copying goes through CopyFrom: the
 * base copy runs first, then the two ad-hoc fields are taken only when the source is also an
 * AdHocProcess, so a plain Process source leaves them as they were. Clone creates a fresh
 * AdHocProcess and fills it through CopyFrom.
 */
using System;
using AdHocOrdering = PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN{
    #region Class

    /// <summary>
    /// Ad-hoc process.
    /// </summary>
    [Serializable]
    public class AdHocProcess : Process {
        #region Attributes

        /// <summary>
        /// Parallel until it is set or copied from another ad-hoc process.
        /// </summary>
        private AdHocOrdering adHocOrdering = AdHocOrdering.Parallel;

        private Expression adHocCompletionConditon;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ad hoc ordering.
        /// </summary>
        public AdHocOrdering AdHocOrdering {
            get { return adHocOrdering; }
            set { adHocOrdering = value; }
        }

        /// <summary>
        /// Gets or sets the ad hoc completion conditon.
        /// </summary>
        public Expression AdHocCompletionConditon {
            get { return adHocCompletionConditon; }
            set { adHocCompletionConditon = value; }
        }

        /// <summary>
        /// Overrides the base value, which is false for plain processes, so callers can test AdHoc
        /// instead of checking the runtime type.
        /// </summary>
        public override bool AdHoc {
            get { return true; }
        }

        #endregion

        #region ICopiable implementation

        public override void CopyFrom(object obj) {
            base.CopyFrom(obj);
            AdHocProcess source = obj as AdHocProcess;
            if (source != null) {
                adHocOrdering = source.adHocOrdering;
                // A null source condition leaves this instance's own condition in place rather
                // than clearing it.
                if (source.adHocCompletionConditon != null) {
                    adHocCompletionConditon = (Expression) source.adHocCompletionConditon.Clone();
                }
            }
        }

        /// <summary>
        /// Creates an AdHocProcess rather than a base Process so that the ordering and condition
        /// are kept in the copy.
        /// </summary>
        public override object Clone() {
            AdHocProcess process = new AdHocProcess();
            process.CopyFrom(this);
            return process;
        }
        #endregion
    }

    #endregion
}
