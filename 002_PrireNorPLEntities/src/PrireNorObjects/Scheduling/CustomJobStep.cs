using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
    /// <summary>
    /// CustomJobStep:
    /// </summary>
    [Table("CustomJobStep", TableContentType.Metadata)]
    public abstract class CustomJobStep
    {
        //Persistent properties
        /// <summary>
        /// idJobStep: PK in CustomJobStep. 
        /// </summary>
        [Column("idJobStep", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobStep { get; set;}

        /// <summary>
        /// idJob: FK to CustomJob from CustomJobStep
        /// </summary>
        [Column("idJob", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract CustomJob idJob { get; set;}

        /// <summary>
        /// jsOrder: Represent the order in the step
        /// </summary>
        [Column("jsOrder", CanBeNull = false)]
        public abstract int jsOrder { get; set;}

        /// <summary>
        /// jsName: Represent the name for the step
        /// </summary>
        [Column("jsName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string jsName { get; set;}

        /// <summary>
        /// jsDescription: Represent the description for the step
        /// </summary>
        [Column("jsDescription")]
        public abstract string jsDescription { get; set;}

        /// <summary>
        /// idRule: FK to Rule from CustomJobStep
        /// </summary>
        [Column("idRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule idRule { get; set; }

        /// <summary>
        /// jsCode: Property used to run a block code if the JOB type is application or rule
        /// </summary>
        [Column("jsCode")]
        public abstract string jsCode { get; set;}

        /// <summary>
        /// idRunAsUser: Represent the user to run the step
        /// </summary>
        [Column("idRunAsUser")]
        public abstract Nullable<int> idRunAsUser { get; set;}

        /// <summary>
        /// OnStepSuccess:  FK to OnEndStep from CustomJobStep
        /// </summary>
        [Column("OnStepSuccess", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract OnEndStep OnStepSuccess { get; set; }

        /// <summary>
        /// OnStepFailure:  FK to OnEndStep from CustomJobStep
        /// </summary>
        [Column("OnStepFailure", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract OnEndStep OnStepFailure { get; set; }

        /// <summary>
        /// guidJobStep: PK job step unique identifier
        /// </summary>
        [Column("guidJobStep", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidJobStep { get; set; }

        /// <summary>
        /// deployment date
        /// </summary>
        [Column("dplyJobStep", CanBeNull = false)]
        public abstract int dplyJobStep { get; set; }

    }
}
