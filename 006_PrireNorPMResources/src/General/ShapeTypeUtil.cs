/*
 * Maps a BPMN element descriptor to a 24-pixel or 16-pixel icon and to a localized display name,
 * each by a switch on the descriptor's Type. For some types, the two image methods also test
 * single bits of the descriptor's Options value to pick a variant image, while the name method
 * never reads Options. Images come from ShapeTypeImages, and names come from ShapeTypeStrings or
 * EnumerationStrings. No state is kept between calls, so the three methods can be called in any
 * order. A Type with no matching case ends in an ApplicationException carrying the shared
 * not-found message, but the name method returns an empty string for several types instead of
 * throwing.
 */
using System;

using System.Drawing;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Resources.General
{
	/// <summary>
	/// Retrieves the images and the localized names for a shape type
	/// </summary>
	public static class ShapeTypeUtil
	{
		/// <summary>
		/// Standard textual message for localizable items that were not found
		/// </summary>
		private const String ResourceNotFound = "Resource Not Found";

		/// <summary>
		/// Get the 24 size image for a specific element
		/// </summary>
		public static Bitmap Load24( ElementDescriptor elementType )
		{
			// Every case returns or throws directly, so no case needs a break. A Type value
			// without a case here, such as Process, leaves the switch and reaches the throw at the
			// end of the method.
			switch ( elementType.Type )
			{
				// Collaboration has a case only in this method and in LocalizeName, so the same
				// descriptor passed to Load16 ends in the not-found exception.
				case ElementType.Collaboration:
					return ShapeTypeImages.Diagram_16;
				case ElementType.Participant:
					return ShapeTypeImages.Pool_24;
				case ElementType.Lane:
					return ShapeTypeImages.Lane_24;
				case ElementType.Milestone:
					return ShapeTypeImages.Milestone_24;
				// Each task type maps to exactly one image, and Options is not read for any of
				// them.
				case ElementType.AbstractTask:
					return ShapeTypeImages.Task_None_24;
				case ElementType.ScriptTask:
					return ShapeTypeImages.Task_Script_24;
				case ElementType.SendTask:
					return ShapeTypeImages.Task_Send_24;
				case ElementType.ReceiveTask:
					return ShapeTypeImages.Task_Receive_24;
				case ElementType.ServiceTask:
					return ShapeTypeImages.Task_Service_24;
				case ElementType.ManualTask:
					return ShapeTypeImages.Task_Manual_24;
				case ElementType.UserTask:
					return ShapeTypeImages.Task_User_24;
				case ElementType.BusinessRuleTask:
					return ShapeTypeImages.Task_BusinessRule_24;
				case ElementType.SubProcess:
					// The Options bits are tested in a fixed order, 32 then 16 then 64, and the
					// first one set wins. Options = 48 (32|16) gives 48 & 32 = 32, so the
					// transaction image is returned. Options = 80 (64|16) gives 80 & 32 = 0 and 80
					// & 16 = 16, so the ad hoc image wins over the event subprocess image. Options
					// = 64 alone reaches the third test.
					if ( ( (int)elementType.Options & 32 ) == 32 )
						return ShapeTypeImages.SubProcess_Transaction_24;
					else if ( ( (int)elementType.Options & 16 ) == 16 )
						return ShapeTypeImages.SubProcess_AdHoc_24;
					else if ( ( (int)elementType.Options & 64 ) == 64 )
						return ShapeTypeImages.event_subprocess_24;
					// Reached only when none of bits 32, 16 and 64 is set; any other bits, such as
					// 8, have no effect on a subprocess.
					return ShapeTypeImages.SubProcess_24;
				// Unlike SubProcess, CallActivity ignores Options entirely.
				case ElementType.CallActivity:
					return ShapeTypeImages.Call_Activity_24;
				case ElementType.NoneStart:
					return ShapeTypeImages.Start_None_24;
				case ElementType.MessageStart:
					// For this start type and the other start types tested below, bit 8 alone
					// selects the noninterrupting event-subprocess image. Options = 8 or 10
					// returns that image, while Options = 0 or 2 falls through to the standard
					// start image.
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.message_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_Message_24;
				case ElementType.TimerStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.timer_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_Timer_24;
				case ElementType.EscalationStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.escalation_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_Escalation_24;
				case ElementType.ConditionalStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.conditional_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_Conditional_24;
				// The error and compensation start types have no Options test, so they return the
				// same image even when bit 8 is set.
				case ElementType.ErrorStart:
					return ShapeTypeImages.Start_Error_24;
				case ElementType.CompensationStart:
					return ShapeTypeImages.Start_Compensation_24;
				case ElementType.SignalStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.signal_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_Signal_24;
				case ElementType.MultipleStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.multiple_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_Multiple_24;
				case ElementType.ParallelMultipleStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.parallel_event_subprocess_noninterrupting_24px;
					return ShapeTypeImages.Start_ParallelMultiple_24;
				// The plain intermediate event has a single image whatever Options holds.
				case ElementType.NoneIntermediate:
					return ShapeTypeImages.Intermediate_Event_24;
				case ElementType.MessageIntermediate:
					// Bit 2 is tested before bit 8, so Options = 10 (2|8) returns the throw image
					// and never the noninterrupting boundary image. Options = 8 returns the
					// boundary image, and Options = 0 returns the catch image. The escalation,
					// signal and multiple intermediate cases below use the same order.
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Message_Throw_24;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.message_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Message_Catch_24;
				case ElementType.TimerIntermediate:
					// Only bit 8 is tested here, so Options = 2 still yields the ordinary timer
					// image rather than a throw variant.
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.timer_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Timer_24;
				case ElementType.EscalationIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Escalation_Throw_24;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.escalation_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Escalation_Catch_24;
				case ElementType.ConditionalIntermediate:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.conditional_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Conditional_24;
				// Only bit 2 is tested for link events; bit 8 has no effect on the result.
				case ElementType.LinkIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Link_Throw_24;
					return ShapeTypeImages.Intermediate_Event_Link_Catch_24;
				// Error and cancel intermediate events each have one image, regardless of Options.
				case ElementType.ErrorIntermediate:
					return ShapeTypeImages.Intermediate_Event_Error_24;
				case ElementType.CancelIntermediate:
					return ShapeTypeImages.Intermediate_Event_Cancel_24;
				case ElementType.CompensationIntermediate:
					// Compensation intermediate events test only bit 2: set gives the throw image,
					// clear gives the catch image.
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Compensate_Throw_24;
					return ShapeTypeImages.Intermediate_Event_Compensate_Catch_24;
				case ElementType.SignalIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Signal_Throw_24;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.signal_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Signal_Catch_24;
				case ElementType.MultipleIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Multiple_Throw_24;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.multiple_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Multiple_Catch_24;
				// Only bit 8 is tested for the parallel-multiple intermediate event; bit 2 is
				// ignored.
				case ElementType.ParallelMultipleIntermediate:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.parallel_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_ParallelMultiple_24;
				// None of the end event types read Options, so each maps to a single image.
				case ElementType.NoneEnd:
					return ShapeTypeImages.End_24;
				case ElementType.MessageEnd:
					return ShapeTypeImages.End_Message_24;
				case ElementType.EscalationEnd:
					return ShapeTypeImages.End_Escalation_24;
				case ElementType.ErrorEnd:
					return ShapeTypeImages.End_Error_24;
				case ElementType.CancelEnd:
					return ShapeTypeImages.End_Cancel_24;
				case ElementType.CompensationEnd:
					return ShapeTypeImages.End_Compensate_24;
				case ElementType.SignalEnd:
					return ShapeTypeImages.End_Signal_24;
				case ElementType.MultipleEnd:
					return ShapeTypeImages.End_Multiple_24;
				case ElementType.TerminateEnd:
					return ShapeTypeImages.End_Terminate_24;
				// Each gateway type has one fixed image, and Options is not consulted.
				case ElementType.ExclusiveGateway:
					return ShapeTypeImages.Gateway_Exclusive_24;
				case ElementType.EventBasedGateway:
					return ShapeTypeImages.Gateway_EventBased_24;
				case ElementType.EventBasedGatewayExclusive:
					return ShapeTypeImages.Gateway_EventBased_Exclusive_24;
				case ElementType.EventBasedGatewayParallel:
					return ShapeTypeImages.Gateway_EventBased_Parallel_24;
				case ElementType.ComplexGateway:
					return ShapeTypeImages.Gateway_Complex_24;
				case ElementType.ParallelGateway:
					return ShapeTypeImages.Gateway_Parallel_24;
				case ElementType.InclusiveGateway:
					return ShapeTypeImages.Gateway_Inclusive_24;
				case ElementType.Group:
					return ShapeTypeImages.Group_24;
				case ElementType.TextAnnotation:
					return ShapeTypeImages.Annotation_24;
				// The four artifact types all have images here, although LocalizeName gives each
				// of them an empty name.
				case ElementType.ImageArtifact:
					return ShapeTypeImages.ImageArtifact_24;
				case ElementType.HeaderArtifact:
					return ShapeTypeImages.HeaderArtifact_24;
				case ElementType.FormattedTextArtifact:
					return ShapeTypeImages.FormattedTextArtifact_24;
				case ElementType.CustomArtifact:
					return ShapeTypeImages.CustomArtifact_24;
				// Connection types map to fixed images; DataAssociation is the one connection type
				// without an image.
				case ElementType.Association:
					return ShapeTypeImages.Association_24;
				case ElementType.SequenceFlow:
					return ShapeTypeImages.SequenceFlow_24;
				case ElementType.MessageFlow:
					return ShapeTypeImages.MessageFlow_24;
				case ElementType.DataAssociation:
					// DataAssociation throws the same exception with the same message as an
					// unmatched type, so a caller cannot tell the two cases apart from the
					// exception.
					throw new ApplicationException( ResourceNotFound );
				case ElementType.DataObject:
					// Bit 128 selects the collection image. Options = 130 (128|2) gives 130 & 128
					// = 128, so the collection image is returned; no other bit changes the data
					// object image.
					if ( ( (int)elementType.Options & 128 ) == 128 )
						return ShapeTypeImages.collection_data_object_24;
					return ShapeTypeImages.Data_Object_24;
				case ElementType.DataInput:
					return ShapeTypeImages.Data_Input_24;
				case ElementType.DataOutput:
					return ShapeTypeImages.Data_Output_24;
				// Data input, data output and data store references have fixed images; none of
				// them reads Options.
				case ElementType.DataStoreReference:
					return ShapeTypeImages.Data_Store_24;
			}
			// Reached for any Type value the switch does not list, for example Process. Callers
			// that request icons for arbitrary element types need to catch this
			// ApplicationException.
			throw new ApplicationException( ResourceNotFound );
		}

		/// <summary>
		/// Get the 16 size image for a specific element
		/// </summary>
		public static Bitmap Load16( ElementDescriptor elementType )
		{
			// Mirrors the case list and Options tests of Load24 with 16-size images, except that
			// it has no Collaboration case, so both Collaboration and Process end in the final
			// throw. Changing the mapping for a type in one image method usually needs the
			// matching change in the other.
			switch ( elementType.Type )
			{
				// Participant is the first case here because this method has no Collaboration
				// entry.
				case ElementType.Participant:
					return ShapeTypeImages.Pool_16;
				case ElementType.Lane:
					return ShapeTypeImages.Lane_16;
				case ElementType.Milestone:
					return ShapeTypeImages.Milestone_16;
				case ElementType.AbstractTask:
					return ShapeTypeImages.Task_None_16;
				case ElementType.ScriptTask:
					return ShapeTypeImages.Task_Script_16;
				case ElementType.SendTask:
					return ShapeTypeImages.Task_Send_16;
				case ElementType.ReceiveTask:
					return ShapeTypeImages.Task_Receive_16;
				case ElementType.ServiceTask:
					return ShapeTypeImages.Task_Service_16;
				case ElementType.ManualTask:
					return ShapeTypeImages.Task_Manual_16;
				case ElementType.UserTask:
					return ShapeTypeImages.Task_User_16;
				case ElementType.BusinessRuleTask:
					return ShapeTypeImages.Task_BusinessRule_16;
				case ElementType.SubProcess:
					// Uses the same bit order as Load24: 32 (transaction), then 16 (ad hoc), then
					// 64 (event subprocess), with the plain subprocess image when none is set.
					if ( ( (int)elementType.Options & 32 ) == 32 )
						return ShapeTypeImages.SubProcess_Transaction_16;
					else if ( ( (int)elementType.Options & 16 ) == 16 )
						return ShapeTypeImages.SubProcess_AdHoc_16;
					else if ( ( (int)elementType.Options & 64 ) == 64 )
						return ShapeTypeImages.event_subprocess_16;
					return ShapeTypeImages.SubProcess_16;
				case ElementType.CallActivity:
					return ShapeTypeImages.Call_Activity_16;
				case ElementType.NoneStart:
					return ShapeTypeImages.Start_None_16;
				case ElementType.MessageStart:
					// Bit 8 picks the noninterrupting event-subprocess image for this start type
					// and the other start types tested below. When bit 8 is clear, the ordinary
					// start image is returned.
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.message_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_Message_16;
				case ElementType.TimerStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.timer_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_Timer_16;
				case ElementType.EscalationStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.escalation_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_Escalation_16;
				case ElementType.ConditionalStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.conditional_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_Conditional_16;
				case ElementType.ErrorStart:
					return ShapeTypeImages.Start_Error_16;
				case ElementType.CompensationStart:
					return ShapeTypeImages.Start_Compensation_16;
				case ElementType.SignalStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.signal_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_Signal_16;
				case ElementType.MultipleStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.multiple_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_Multiple_16;
				case ElementType.ParallelMultipleStart:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.parallel_event_subprocess_noninterrupting_16px;
					return ShapeTypeImages.Start_ParallelMultiple_16;
				case ElementType.NoneIntermediate:
					return ShapeTypeImages.Intermediate_Event_16;
				case ElementType.MessageIntermediate:
					// Bit 2 is checked before bit 8 here too, so a descriptor with both bits set
					// gets the throw image.
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Message_Throw_16;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.message_boundary_noninterrupting_16px;
					return ShapeTypeImages.Intermediate_Event_Message_Catch_16;
				case ElementType.TimerIntermediate:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.timer_boundary_noninterrupting_16px;
					return ShapeTypeImages.Intermediate_Event_Timer_16;
				case ElementType.EscalationIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Escalation_Throw_16;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.escalation_boundary_noninterrupting_16px;
					return ShapeTypeImages.Intermediate_Event_Escalation_Catch_16;
				case ElementType.ConditionalIntermediate:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.conditional_boundary_noninterrupting_24px;
					return ShapeTypeImages.Intermediate_Event_Conditional_16;
				case ElementType.LinkIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Link_Throw_16;
					return ShapeTypeImages.Intermediate_Event_Link_Catch_16;
				case ElementType.ErrorIntermediate:
					// Error and cancel intermediate events ignore Options, as they do in Load24.
					return ShapeTypeImages.Intermediate_Event_Error_16;
				case ElementType.CancelIntermediate:
					return ShapeTypeImages.Intermediate_Event_Cancel_16;
				case ElementType.CompensationIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Compensate_Throw_16;
					return ShapeTypeImages.Intermediate_Event_Compensate_Catch_16;
				case ElementType.SignalIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Signal_Throw_16;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.signal_boundary_noninterrupting_16px;
					return ShapeTypeImages.Intermediate_Event_Signal_Catch_16;
				case ElementType.MultipleIntermediate:
					if ( ( (int)elementType.Options & 2 ) == 2 )
						return ShapeTypeImages.Intermediate_Event_Multiple_Throw_16;
					else if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.multiple_boundary_noninterrupting_16px;
					return ShapeTypeImages.Intermediate_Event_Multiple_Catch_16;
				case ElementType.ParallelMultipleIntermediate:
					if ( ( (int)elementType.Options & 8 ) == 8 )
						return ShapeTypeImages.parallel_boundary_noninterrupting_16px;
					return ShapeTypeImages.Intermediate_Event_ParallelMultiple_16;
				case ElementType.NoneEnd:
					// End events, gateways, artifacts and connections below are fixed one-to-one
					// mappings without Options tests.
					return ShapeTypeImages.End_16;
				case ElementType.MessageEnd:
					return ShapeTypeImages.End_Message_16;
				case ElementType.EscalationEnd:
					return ShapeTypeImages.End_Escalation_16;
				case ElementType.ErrorEnd:
					return ShapeTypeImages.End_Error_16;
				case ElementType.CancelEnd:
					return ShapeTypeImages.End_Cancel_16;
				case ElementType.CompensationEnd:
					return ShapeTypeImages.End_Compensate_16;
				case ElementType.SignalEnd:
					return ShapeTypeImages.End_Signal_16;
				case ElementType.MultipleEnd:
					return ShapeTypeImages.End_Multiple_16;
				case ElementType.TerminateEnd:
					return ShapeTypeImages.End_Terminate_16;
				case ElementType.ExclusiveGateway:
					return ShapeTypeImages.Gateway_Exclusive_16;
				case ElementType.EventBasedGateway:
					return ShapeTypeImages.Gateway_EventBased_16;
				case ElementType.EventBasedGatewayExclusive:
					return ShapeTypeImages.Gateway_EventBased_Exclusive_16;
				case ElementType.EventBasedGatewayParallel:
					return ShapeTypeImages.Gateway_EventBased_Parallel_16;
				case ElementType.ComplexGateway:
					return ShapeTypeImages.Gateway_Complex_16;
				case ElementType.ParallelGateway:
					return ShapeTypeImages.Gateway_Parallel_16;
				case ElementType.InclusiveGateway:
					return ShapeTypeImages.Gateway_Inclusive_16;
				case ElementType.Group:
					return ShapeTypeImages.Group_16;
				case ElementType.TextAnnotation:
					return ShapeTypeImages.Annotation_16;
				case ElementType.ImageArtifact:
					return ShapeTypeImages.ImageArtifact_16;
				case ElementType.HeaderArtifact:
					return ShapeTypeImages.HeaderArtifact_16;
				case ElementType.FormattedTextArtifact:
					return ShapeTypeImages.FormattedTextArtifact_16;
				case ElementType.CustomArtifact:
					return ShapeTypeImages.CustomArtifact_16;
				case ElementType.Association:
					return ShapeTypeImages.Association_16;
				case ElementType.SequenceFlow:
					return ShapeTypeImages.SequenceFlow_16;
				case ElementType.MessageFlow:
					return ShapeTypeImages.MessageFlow_16;
				case ElementType.DataAssociation:
					// DataAssociation has no 16-size image either, and throws the shared not-found
					// exception.
					throw new ApplicationException( ResourceNotFound );
				case ElementType.DataObject:
					// Bit 128 chooses the collection variant, exactly as in Load24.
					if ( ( (int)elementType.Options & 128 ) == 128 )
						return ShapeTypeImages.collection_data_object_16;
					return ShapeTypeImages.Data_Object_16;
				case ElementType.DataInput:
					return ShapeTypeImages.Data_Input_16;
				case ElementType.DataOutput:
					return ShapeTypeImages.Data_Output_16;
				case ElementType.DataStoreReference:
					return ShapeTypeImages.Data_Store_16;
			}
			// Any Type without a case, including Collaboration and Process, ends here with the
			// not-found message.
			throw new ApplicationException( ResourceNotFound );
		}

		/// <summary>
		/// an unified call for the localized name of an element
		/// </summary>
		public static String LocalizeName( ElementDescriptor elementType )
		{
			// The name depends only on Type. Options is never read, so the throw and catch forms,
			// and the interrupting and noninterrupting forms, of one event type all get the same
			// name.
			switch ( elementType.Type )
			{
				// The first four types take their names from EnumerationStrings; every other named
				// type uses ShapeTypeStrings.
				case ElementType.Collaboration:
					return EnumerationStrings.ElementType_Diagrams;
				// Process has a name here but no case in either image method, so it can be named
				// but not drawn through this class.
				case ElementType.Process:
					return EnumerationStrings.WorkflowAccessType_Process;
				case ElementType.Participant:
					return EnumerationStrings.ElementType_Pools;
				case ElementType.Lane:
					return EnumerationStrings.ElementType_Lane;
				case ElementType.Milestone:
					return ShapeTypeStrings.Milestone;
				case ElementType.AbstractTask:
					return ShapeTypeStrings.Task_None;
				case ElementType.ScriptTask:
					return ShapeTypeStrings.Task_Script;
				case ElementType.SendTask:
					return ShapeTypeStrings.Task_Send;
				case ElementType.ReceiveTask:
					return ShapeTypeStrings.Task_Receive;
				case ElementType.ServiceTask:
					return ShapeTypeStrings.Task_Service;
				case ElementType.ManualTask:
					return ShapeTypeStrings.Task_Manual;
				case ElementType.UserTask:
					return ShapeTypeStrings.Task_User;
				case ElementType.BusinessRuleTask:
					return ShapeTypeStrings.Task_BusinessRule;
				case ElementType.SubProcess:
					return ShapeTypeStrings.SubProcess;
				case ElementType.CallActivity:
					return ShapeTypeStrings.CallActivity;
				// Start, intermediate and end events with the same trigger share one string. For
				// example, NoneStart, NoneIntermediate and NoneEnd all return Event_None, so the
				// name alone does not reveal where the event sits in a flow.
				case ElementType.NoneStart:
					return ShapeTypeStrings.Event_None;
				case ElementType.MessageStart:
					return ShapeTypeStrings.Event_Message;
				case ElementType.TimerStart:
					return ShapeTypeStrings.Event_Timer;
				case ElementType.EscalationStart:
					return ShapeTypeStrings.Event_Escalation;
				case ElementType.ConditionalStart:
					return ShapeTypeStrings.Event_Conditional;
				case ElementType.ErrorStart:
					return ShapeTypeStrings.Event_Error;
				case ElementType.CompensationStart:
					return ShapeTypeStrings.Event_Compensate;
				case ElementType.SignalStart:
					return ShapeTypeStrings.Event_Signal;
				case ElementType.MultipleStart:
					return ShapeTypeStrings.Event_Multiple;
				case ElementType.ParallelMultipleStart:
					return ShapeTypeStrings.Event_ParallelMultiple;
				case ElementType.NoneIntermediate:
					return ShapeTypeStrings.Event_None;
				case ElementType.MessageIntermediate:
					return ShapeTypeStrings.Event_Message;
				case ElementType.TimerIntermediate:
					return ShapeTypeStrings.Event_Timer;
				case ElementType.EscalationIntermediate:
					return ShapeTypeStrings.Event_Escalation;
				case ElementType.ConditionalIntermediate:
					return ShapeTypeStrings.Event_Conditional;
				case ElementType.LinkIntermediate:
					return ShapeTypeStrings.Event_Link;
				case ElementType.ErrorIntermediate:
					return ShapeTypeStrings.Event_Error;
				case ElementType.CompensationIntermediate:
					return ShapeTypeStrings.Event_Compensate;
				case ElementType.SignalIntermediate:
					return ShapeTypeStrings.Event_Signal;
				case ElementType.MultipleIntermediate:
					return ShapeTypeStrings.Event_Multiple;
				case ElementType.ParallelMultipleIntermediate:
					return ShapeTypeStrings.Event_ParallelMultiple;
				// CancelIntermediate and CancelEnd both return Event_Cancel. There is no cancel
				// start case, so a descriptor of that kind, if one exists, would reach the throw
				// below.
				case ElementType.CancelIntermediate:
					return ShapeTypeStrings.Event_Cancel;
				case ElementType.NoneEnd:
					return ShapeTypeStrings.Event_None;
				case ElementType.MessageEnd:
					return ShapeTypeStrings.Event_Message;
				case ElementType.EscalationEnd:
					return ShapeTypeStrings.Event_Escalation;
				case ElementType.ErrorEnd:
					return ShapeTypeStrings.Event_Error;
				case ElementType.CancelEnd:
					return ShapeTypeStrings.Event_Cancel;
				case ElementType.CompensationEnd:
					return ShapeTypeStrings.Event_Compensate;
				case ElementType.SignalEnd:
					return ShapeTypeStrings.Event_Signal;
				case ElementType.MultipleEnd:
					return ShapeTypeStrings.Event_Multiple;
				case ElementType.TerminateEnd:
					return ShapeTypeStrings.Event_Terminate;
				case ElementType.ExclusiveGateway:
					return ShapeTypeStrings.Gateway_Exclusive;
				case ElementType.EventBasedGateway:
					return ShapeTypeStrings.Gateway_EventBased;
				case ElementType.EventBasedGatewayExclusive:
					return ShapeTypeStrings.Gateway_EventBasedExclusive;
				case ElementType.EventBasedGatewayParallel:
					return ShapeTypeStrings.Gateway_EventBasedParallel;
				case ElementType.ComplexGateway:
					return ShapeTypeStrings.Gateway_Complex;
				case ElementType.ParallelGateway:
					return ShapeTypeStrings.Gateway_Parallell;
				case ElementType.InclusiveGateway:
					return ShapeTypeStrings.Gateway_Inclusive;
				case ElementType.Group:
					return ShapeTypeStrings.Group;
				case ElementType.TextAnnotation:
					return ShapeTypeStrings.Annotation;
				// These artifact types return String.Empty rather than throwing, so callers
				// receive an empty, non-null name and must decide themselves how to label such
				// elements.
				case ElementType.ImageArtifact:
					return String.Empty;
				case ElementType.HeaderArtifact:
					return String.Empty;
				case ElementType.FormattedTextArtifact:
					return String.Empty;
				case ElementType.CustomArtifact:
					return String.Empty;
				case ElementType.Association:
					return ShapeTypeStrings.Association;
				case ElementType.SequenceFlow:
					return ShapeTypeStrings.SequenceFlow;
				case ElementType.MessageFlow:
					return ShapeTypeStrings.MessageFlow;
				// DataAssociation gets an empty name here, while both image methods throw for it;
				// code that fetches the icon and the name together has to allow for both outcomes.
				case ElementType.DataAssociation:
					return String.Empty;
				case ElementType.DataObject:
					return ShapeTypeStrings.DataObject;
				// Data inputs and outputs also get empty names, even though both image methods
				// return real images for them.
				case ElementType.DataInput:
					return String.Empty;
				case ElementType.DataOutput:
					return String.Empty;
				case ElementType.DataStoreReference:
					return ShapeTypeStrings.DataStore;
			}
			// Only Type values missing from every case above reach this throw. The empty-string
			// cases never do, so an empty result and an exception mean different things to a
			// caller.
			throw new ApplicationException( ResourceNotFound );
		}
	}
}
