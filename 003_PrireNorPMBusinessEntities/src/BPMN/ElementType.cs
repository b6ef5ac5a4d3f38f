using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the element types.
	/// </summary>
    public enum ElementType
    {
		/// <summary>
		/// Diagram element (root BPMN element).
		/// </summary>
		Diagram,
		/// <summary>
		/// Pool.
		/// </summary>
		Pool,
		/// <summary>
		/// Lane.
		/// </summary>
		Lane,
		/// <summary>
		/// Milestone
		/// </summary>
		Milestone,
		/// <summary>
		/// None task.
		/// </summary>
		NoneTask,
		/// <summary>
		/// User Task.
		/// </summary>
		UserTask,
		/// <summary>
		/// Service Task.
		/// </summary>
		ServiceTask,
		/// <summary>
		/// Receive Task
		/// </summary>
		ReceiveTask,
		/// <summary>
		/// Send Task
		/// </summary>
		SendTask,
		/// <summary>
		/// Script Task
		/// </summary>
		ScriptTask,
		/// <summary>
		/// Manual Task.
		/// </summary>
		ManualTask,
		/// <summary>
		/// Reference (Call Activity) Task.
		/// </summary>
		ReferenceTask,
		/// <summary>
		/// Embedded Sub-Process.
		/// </summary>
		EmbeddedSubProcess,
		/// <summary>
		/// Reusable Sub-Process.
		/// </summary>
		ReusableSubProcess,
		/// <summary>
		/// Reference (Call Activity) Sub-Process.
		/// </summary>
		ReferenceSubProcess,
		/// <summary>
		/// Data Based (XOR) Gateway.
		/// </summary>
        DataBasedGateway,
		/// <summary>
		/// Event Based (OR) Gateway.
		/// </summary>
        EventBasedGateway,
		/// <summary>
		/// Inclusive (OR) Gateway.
		/// </summary>
        InclusiveGateway ,
		/// <summary>
		/// Complex Gateway
		/// </summary>
		ComplexGateway,
		/// <summary>
		/// Parallel Gateway
		/// </summary>
        ParallelGateway,
		//=======================================
		//Start and end events
		/// <summary>
		/// None start.
		/// </summary>
        NoneStart,
		/// <summary>
		/// Message start.
		/// </summary>
        MessageStart,
		/// <summary>
		/// Timer start.
		/// </summary>
        TimerStart,
		/// <summary>
		/// Conditional start.
		/// </summary>
        ConditionalStart,
		/// <summary>
		/// Signal start.
		/// </summary>
        SignalStart,
		/// <summary>
		/// Multiple start.
		/// </summary>
        MultipleStart,
		/// <summary>
		/// None end.
		/// </summary>
        NoneEnd,
		/// <summary>
		/// Message end.
		/// </summary>
        MessageEnd,
		/// <summary>
		/// Error end.
		/// </summary>
        ErrorEnd,
		/// <summary>
		/// Cancel end.
		/// </summary>
        CancelEnd,
		/// <summary>
		/// Compensate end.
		/// </summary>
        CompensateEnd,
		/// <summary>
		/// Signal end.
		/// </summary>
        SignalEnd,
		/// <summary>
		/// Terminate end.
		/// </summary>
        TerminateEnd,
		/// <summary>
		/// Multiple end.
		/// </summary>
        MultipleEnd,
		//=======================================
		//Intermediate Events
		/// <summary>
		/// None.
		/// </summary>
        NoneIntermediate,
		/// <summary>
		/// Message.
		/// </summary>
        MessageIntermediate,
		/// <summary>
		/// Timer.
		/// </summary>
        TimerIntermediate,
		/// <summary>
		/// Compensate.
		/// </summary>
        CompensateIntermediate,
		/// <summary>
		/// Conditional.
		/// </summary>
        ConditionalIntermediate,
		/// <summary>
		/// Link.
		/// </summary>
        LinkIntermediate,
		/// <summary>
		/// Signal.
		/// </summary>
        SignalIntermediate,
		/// <summary>
		/// Error.
		/// </summary>
        ErrorIntermediate,
		/// <summary>
		/// Cancel.
		/// </summary>
        CancelIntermediate,
		/// <summary>
		/// Multiple.
		/// </summary>
        MultipleIntermediate,
		//==========================
		//Connecting objects element types
        /// <summary>
        /// SequenceFlow
        /// </summary>
        SequenceFlow,
		/// <summary>
		/// MessageFlow.
		/// </summary>
        MessageFlow,
		/// <summary>
		/// Association
		/// </summary>
        Association,
		/// <summary>
		/// Other
		/// </summary>
        Other,
        //=============================================
        /// <summary>
        /// BPMN Data Object.
        /// </summary>
        DataObject,
        /// <summary>
        /// BPMN Artifact Group.
        /// </summary>
        Group,
        /// <summary>
        /// BPMN Text Annotation.
        /// </summary>
        Annotation,
        /// <summary>
        /// BPMN Formatted Text Artifact.
        /// </summary>
        FormattedTextArtifact,
        /// <summary>
        /// BPMN Header Artifact.
        /// </summary>
        HeaderArtifact,
        /// <summary>
        /// BPMN Image Artifact.
        /// </summary>
        ImageArtifact,
        /// <summary>
        /// BPMN Custom Artifact.
        /// </summary>
        CustomArtifact,
        EndEvent,
        FormattedTextAnnotation,
        Gateway,
        Image,
        IntermediateEvent,
        Link,
        None,
        Process,
        Swimlane,
        TextAnnotation,
    }
}
