#region

using System;
using System.Collections.Generic;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents the rule context where the rule belongs
    /// </summary>
    public class RuleContext
    {
        /// <summary>
        /// Gets or sets Me.
        /// </summary>
        /// <value>
        /// The identifier of the rule Me.
        /// </value>
        /// <remarks>
        /// the Me makes reference to the entity or library which defines it.
        /// </remarks>
        public Guid? Me { get; set; }

        /// <summary>
        /// Gets or sets the MeContext.
        /// </summary>
        /// <value>
        /// The identifier of the rule MeContext.
        /// </value>
        /// <remarks>
        /// the MeContext must be provided if ""Me"" is not defined in a library
        /// </remarks>
        public Guid? MeContext { get; set; }

        /// <summary>
        /// Gets or sets the entity.
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public Guid? Entity { get; set; }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>
        /// The scope.
        /// </value>
        public Guid? Scope { get; set; }

        /// <summary>
        /// Gets or sets the workflow.
        /// </summary>
        /// <value>
        /// The workflow.
        /// </value>
        public Guid? Workflow { get; set; }

        /// <summary>
        /// Gets or sets the parent task associated scope guids.
        /// </summary>
        /// <value>
        /// The AssociatedTaskScopeGuids.
        /// </value>
        public List<Guid> AssociatedTaskScopeGuids { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the rule, these parameters should be defined in the analyzed rule
        /// </summary>
        /// <remarks>
        /// The first element of the rule parameters, is what will become in the "Me" context
        /// </remarks>
        public List<string> RuleParams { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only Entity, Scope and Workflow are shown. Note the missing colon after w, as in
            // "[e:..;s:..;w...]".
            return $"[e:{Entity};s:{Scope};w{Workflow}]";
        }
    }
}
