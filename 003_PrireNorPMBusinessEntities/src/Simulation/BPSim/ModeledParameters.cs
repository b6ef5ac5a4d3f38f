using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using PrireNor.PM.BusinessEntities.Common;

    /// <summary>
    /// A set of time parameters which can be applied to Task Profiles, Behavior Profiles,
    /// and Organization Profiles.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class TimeParameters
    {

        /// <summary>
        /// A parameter which models the amount of time something has to wait until it can ask
        /// for a resource. Time needed for work to get from one resource to another can
        /// be delayed by a number of factors. One common example is when the output from
        /// a task is accumulated into a batch, and the task waits for the next batch to be
        /// completed before being transferred in a single operation. For example, a letter
        /// may have to wait until a full tray of 30 letters is ready, and then transferred
        /// to the mailroom as one delivery of 30 letters.
        /// </summary>
        [Cloneable]
        [XmlElement("TransferTime")]
        public Parameter TransferTime { get; set; }

        /// <summary>
        /// A parameter which models the amount of time something has to wait in a queue
        /// before work can ask for a resource (after it has already transferred). This parameter
        /// should be used for work which is not the result of a message passed through
        /// a Sequence Flow of the form 'Gateway => Task', where there is no other Task
        /// that is performed between that gateway and the given task (a gateway may occur
        /// more than once, as long as no Task is being performed each time). For example,
        /// a worker may perform a series of tasks by taking the topmost item from a desk,
        /// performing the indicated tasks, filling out a response, leaving the response on the
        /// desk, and taking the next one from the desk, if there is one. Each time the worker
        /// finished one response, the next may have to sit in a queue before he can pick it
        /// up.
        /// </summary>
        [Cloneable]
        [XmlElement("QueueTime")]
        public Parameter QueueTime { get; set; }

        /// <summary>
        /// A parameter which models the amount of time something has to wait in a queue
        /// before work can ask for a resource (after it has already transferred) when the
        /// entering node is a Gateway. This parameter should be used for work which is
        /// being started directly from <see cref="Gateway"/> which was on a
        /// Flow ArcElement passed between two Tasks. For example, in a photo sweepstakes
        /// entries are passed to Judges from a judging administrator according to different
        /// rules. One of these sends submissions to exactly one judge at a time, and when
        /// that judge finishes the next one starts judging, until the judge gets through
        /// all the submissions in the queue, after which the administrator passes him another
        /// round of judging.
        /// </summary>
        [Cloneable]
        [XmlElement("WaitTime")]
        public Parameter WaitTime { get; set; }

        /// <summary>
        /// A parameter which models the amount of time required by a resource setting
        /// up to work on any element which requires it. The set-up process does not require
        /// the work performed for that element, only the Resource needed to perform it.
        /// For example, <see cref="Task"/> may set up a production line by filling the
        /// machinery with ink; this must only be done once per batch of products printed.
        /// </summary>
        [Cloneable]
        [XmlElement("SetUpTime")]
        public Parameter SetUpTime { get; set; }

        /// <summary>
        /// A parameter which models the amount of time required by a resource to perform
        /// some initial processing on an item, prior to being able to process all the items.
        /// The set-up process does not require the work performed for the element, only
        /// the Resource needed to perform it. A common example is that when a resource
        /// transfers to another activity with a batch of work, there is pre-processing required
        /// for handling the batch. For example, to dispose of a set of letters, the letters
        /// are taken from a desk to a sorting area in the mailroom, where they are sorted
        /// prior to actually starting the mail run.
        /// </summary>
        [Cloneable]
        [XmlElement("ProcessingTime")]
        public Parameter ProcessingTime { get; set; }

        /// <summary>
        /// A parameter which models the amount of time it takes to process an element once
        /// (if displayed in a hierarchy, this is the time required for everything below it
        /// to finish once). The processing time does not include any time spent determining
        /// whether a given item is acceptable before the processing is completed. Validation
        /// time is handled separately from this item. For example, a Task which contains a
        /// number of sub-activities or a Sub-Process. Each activity should have its own processing
        /// time element.
        /// </summary>
        [Cloneable]
        [XmlElement("ValidationTime")]
        public Parameter ValidationTime { get; set; }

        /// <summary>
        /// A parameter which models the amount of time it takes to recover and do processing
        /// again if incorrect processing has been performed. This time is in addition to the
        /// processing time for the element. The set-up process does not require the work performed
        /// for that element, only the Resource needed to perform it. For example, a Task
        /// that inspects a paper may find mistakes and have to return it to the appropriate
        /// resource to be corrected.
        /// </summary>
        [Cloneable]
        [XmlElement("ReworkTime")]
        public Parameter ReworkTime { get; set;}

    }

    /// <summary>
    /// Scenario parameters include all of the following: time values, number of replications, seed,
    /// time models and both properties and formulae
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class ScenarioParameters 
    {

        ///<summary>
        /// A parameter which models when during a simulation run to begin accepting work
        /// into the activity. Currently, we constrain this element to models with a single Instance.
        /// The work which is entering the given element at that time is still processed, although
        /// it started before the start time might be had it been available. No work leaves an
        /// activity until after the simulation time.
        /// </summary>
        [XmlElement("Start")]
        [Cloneable]
        public Parameter Start { get; set; }

        /// <summary>
        /// A parameter which indicates how long the simulation run should continue. The start
        /// time is counted from the start parameter, but this could have been measured in any
        /// well-defined time-unit. Currently, we constrain this element to models with a single
        /// Instance.
        ///</summary>
        [Cloneable]
        [XmlElement("Duration")]
        public Parameter Duration { get; set; }

        /// <summary>
        /// Collection of Property elements associated with the simulated model. Properties are used to
        /// associate additional information with elements being simulated. A property allows the name of
        /// the information and its type to be specified. By default, a property with a numeric value
        /// is associated with a Parameter, but since Properties can be applied to any element, including
        /// Scenario, Activity or Flow Element, this can also be overridden for any item. This allows non-numeric
        /// properties to be specified and iteration to be performed (discussed below) upon the property
        /// values.
        /// </summary>
        [XmlArrayItem("Property", IsNullable = false)]
        [Cloneable(CloneType.CollectionCloneItems)]
        public List<PropertyParameters> PropertyParameters { get; set; }

        /// <summary>
        ///A non-negative integer which indicates how many runs of this simulation should be
        ///performed. The requested simulation will be performed the number of times indicated
        ///by this parameter for each distinct set of Control parameters times the number of
        ///independent replications requested.
        /// </summary>
        [XmlAttribute("replication")]
        public int Replication { get; set; }
        /// <summary>
        /// The XML serializer writes the replication attribute only when this is true; it must be
        /// set along with Replication.
        /// </summary>
        [XmlIgnore]
        public bool ReplicationSpecified { get; set; }
        /// <summary>
        /// A random seed value. The int range is sufficient to preserve all seeds. This
        /// simulation must use this specified seed if a seed is given. The values of any
        /// control variables changes should not change the seed values of this simulation.
        /// </summary>
        [XmlAttribute("seed")]
        public long Seed { get; set; }
        /// <summary>
        /// The seed attribute is written only when this is true, so a seed of zero can still be
        /// sent on purpose.
        /// </summary>
        [XmlIgnore]
        public bool SeedSpecified { get; set; }
        /// <summary>
        ///An enumeration which indicates the most-specific kind of time duration that will be
        ///used in any time expression in this model. This informs the tool how to resolve
        ///ambiguities in the model's time used. The enumeration is based on the Java enumeration,
        ///two of whose members are missing, as indicated in the description of the type.
        /// </summary>
        [XmlAttribute("baseTimeUnit")]
        public TimeUnit BaseTimeUnit
        {
            get;
            set;
        }
        /// <summary>
        /// BaseTimeUnit is omitted from the XML unless this flag is true.
        /// </summary>
        [XmlIgnore]
        public bool BaseTimeUnitSpecified { get; set; }
        /// <summary>
        ///A currency identifier for this simulation model. In physics, a unit of measure is more
        ///general than a currency, since it can include measures which are not currency (for
        ///example mass or length). Here, we use a String to hold an arbitrary currency. Tools
        ///are not expected to perform currency conversions, although they may do this if fixed
        ///conversion rates are pre-supplied along with the model to a specific tool.
        /// </summary>
        [XmlAttribute("baseCurrencyUnit")]
        public string BaseCurrencyUnit
        {
            get;
            set;
        }

    }
}
