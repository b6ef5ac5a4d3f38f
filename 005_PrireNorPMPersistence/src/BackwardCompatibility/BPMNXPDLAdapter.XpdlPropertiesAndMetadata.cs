/*
 * Converts between the BPMN diagram model and XPDL package objects in both directions. The
 * BPMN-to-XPDL methods fill in XPDL objects from BPMN ones: participants, activity input and
 * output sets, task implementations, loop settings and expressions. They also turn selected BPMN
 * properties into XPDL extended attributes, taken either by reflection over tagged properties or
 * from the custom property store, depending on the adapter's application type. Small switch
 * helpers translate BPMN enums into XPDL enums with fixed fallbacks. The XPDL-to-BPMN methods read
 * the package header into a diagram and choose its id from the package and its pools. All of them
 * share the adapter's participant list, application type and custom property fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PrireNor.PM.BusinessEntities.BPMN;
using XPDLExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using Status = PrireNor.PM.BusinessEntities.XPDL.ActivityStatus;
using ImplementationReceiveType = PrireNor.PM.BusinessEntities.XPDL.TaskReceiveImplementation;
using ImplementationServiceType = PrireNor.PM.BusinessEntities.XPDL.TaskServiceImplementation;
using ImplementationSendType = PrireNor.PM.BusinessEntities.XPDL.TaskSendImplementation;
using LoopMultiInstanceData = PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance;
using MI_FlowCondition = PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition;
using MI_Ordering = PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_Ordering;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.Resources;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities;
using XPDLStartEvent = PrireNor.PM.BusinessEntities.XPDL.StartEvent;
using XPDLIntermediateEvent = PrireNor.PM.BusinessEntities.XPDL.IntermediateEvent;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{	
	using BPMN = PrireNor.PM.BusinessEntities.BPMN;
	using XPDL = PrireNor.PM.BusinessEntities.XPDL;

	public partial class BPMNXPDLAdapter
	{	
		#region XPDL
		/// <summary>
		/// Builds one XPDL participant per entry of _participantList, in list order. When the list
		/// is null, the participant array is still assigned, but empty. package.Participants must
		/// already exist before this call.
		/// </summary>
		private void createParticipants(BusinessProcessDiagram diagram, BusinessProcessDiagram defaultDiagram, PrireNor.PM.BusinessEntities.XPDL.PackageType package)
		{
			ArrayList participants = new ArrayList();
		
			if (this._participantList != null)
			{				
				foreach (Participant element in _participantList)
				{
						PrireNor.PM.BusinessEntities.XPDL.Participant participant = new PrireNor.PM.BusinessEntities.XPDL.Participant();
							participant.Id = element.Id.ToString();
								//Description
								PrireNor.PM.BusinessEntities.XPDL.Description description = new PrireNor.PM.BusinessEntities.XPDL.Description();
								description.Value = element.Documentation;

								participant.Description = description;

								//ParticipantType
								PrireNor.PM.BusinessEntities.XPDL.ParticipantType participantType = new PrireNor.PM.BusinessEntities.XPDL.ParticipantType();
                                // Role participants take their name from RoleRef. Every other
                                // participant type is written as an organizational unit named
                                // after EntityRef, so the reference that matches the element's
                                // type must be set.
                                if (element.ParticipantType == BPMN.ParticipantType.Role)
								{									
									participantType.Type = XPDL.ParticipantTypeType.ROLE;
									participant.Name = element.RoleRef.Name;
								}
								else
								{
									participantType.Type = PrireNor.PM.BusinessEntities.XPDL.ParticipantTypeType.ORGANIZATIONALUNIT;
									participant.Name = element.EntityRef.Name;
								}
								participant.ParticipantType = participantType;
										
					participants.Add(participant);
				}	
			}

			package.Participants.Participant = (PrireNor.PM.BusinessEntities.XPDL.Participant[])participants.ToArray(typeof(PrireNor.PM.BusinessEntities.XPDL.Participant));
		}
		//BPMN -> XPDL
		private void setInputAndOutputSets(PrireNor.PM.BusinessEntities.XPDL.Activity xpdlActivity, PrireNor.PM.BusinessEntities.BPMN.Activity bpmnActivity)
		{
			// Each BPMN input set becomes one XPDL input set, in order, holding the ids of the
			// artifact inputs that reference an artifact. Inputs without a reference are dropped,
			// so a set can end up with an empty Input array. When the activity has no input sets,
			// xpdlActivity.InputSets is not touched.
			if (bpmnActivity.InputSets.Count > 0)
			{
				List<PrireNor.PM.BusinessEntities.XPDL22.InputSet> inputSetColection = new List<PrireNor.PM.BusinessEntities.XPDL22.InputSet>();

				foreach (InputSet inputSet in bpmnActivity.InputSets)
				{
					List<PrireNor.PM.BusinessEntities.XPDL22.Input> inputCollection = new List<PrireNor.PM.BusinessEntities.XPDL22.Input>();
					foreach (ArtifactInput artifactInput in inputSet.ArtifactInputs)
					{
						if (artifactInput.ArtifactRef != null)
						{
							PrireNor.PM.BusinessEntities.XPDL22.Input prireNorInput = new PrireNor.PM.BusinessEntities.XPDL22.Input();
							prireNorInput.ArtifactId = artifactInput.ArtifactRef.Id.ToString(); ;
							inputCollection.Add(prireNorInput);
						}
						
					}
					PrireNor.PM.BusinessEntities.XPDL22.InputSet prireNorInputSet = new PrireNor.PM.BusinessEntities.XPDL22.InputSet();
					prireNorInputSet.Input = inputCollection.ToArray();
					inputSetColection.Add(prireNorInputSet);
				}
				// The container is replaced, not merged, so any input sets the XPDL activity
				// already had are discarded.
				xpdlActivity.InputSets = new PrireNor.PM.BusinessEntities.XPDL22.InputSets();
				xpdlActivity.InputSets.InputSet = inputSetColection.ToArray();
			}

			// Output sets follow the same rules as the input sets above: one XPDL set per BPMN
			// set, unreferenced outputs dropped, and no change when the activity has none.
			if (bpmnActivity.OutputSets.Count > 0)
			{
				List<PrireNor.PM.BusinessEntities.XPDL22.OutputSet> outputSetColection = new List<PrireNor.PM.BusinessEntities.XPDL22.OutputSet>();

				foreach (OutputSet outputSet in bpmnActivity.OutputSets)
				{
					List<PrireNor.PM.BusinessEntities.XPDL22.Output> OutputCollection = new List<PrireNor.PM.BusinessEntities.XPDL22.Output>();
					foreach (ArtifactOutput artifactOutput in outputSet.ArtifactOutputs)
					{
						if (artifactOutput.ArtifactRef != null)
						{
							PrireNor.PM.BusinessEntities.XPDL22.Output prireNorOutput = new PrireNor.PM.BusinessEntities.XPDL22.Output();
							prireNorOutput.ArtifactId = artifactOutput.ArtifactRef.Id.ToString(); ;
							OutputCollection.Add(prireNorOutput);
						}
						
					}
					PrireNor.PM.BusinessEntities.XPDL22.OutputSet prireNorOutputSet = new PrireNor.PM.BusinessEntities.XPDL22.OutputSet();
					prireNorOutputSet.Output = OutputCollection.ToArray();
					outputSetColection.Add(prireNorOutputSet);
				}
				xpdlActivity.OutputSets = new PrireNor.PM.BusinessEntities.XPDL22.OutputSets();
				xpdlActivity.OutputSets.OutputSet = outputSetColection.ToArray();
			}
			
		}
		
		//BPMN -> XPDL
		private PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute[] SaveExtendedAttributes(BPMNElement bpmnElement)
		{
			List<PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute> extendedAttributeList = new List<PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute>();
			
            // Only the PrireNor and I_Process application types yield attributes. Any other type,
            // or I_Process without custom properties, returns an empty array, never null.
            if (this._applicationType == ApplicationType.PrireNor)
			{
				// For a start or intermediate event whose first trigger is a timer detail,
				// reflection runs over the trigger instead of the event. The timer's tagged
				// properties are then written in place of the event's own. Other trigger kinds, or
				// a null or empty trigger list, keep the event itself as the source.
				Type elementType = bpmnElement.GetType();
				if (bpmnElement is BPMN.StartEvent)
				{
					BPMN.StartEvent startEvent = (BPMN.StartEvent)bpmnElement;
					if ((startEvent.Trigger != null) && (startEvent.Trigger.Count > 0))
					{
						if (startEvent.Trigger[0] is BPMN.TimerEventDetail)
						{
							elementType = startEvent.Trigger[0].GetType();
							bpmnElement = startEvent.Trigger[0];
						}						
					}
				}
				if (bpmnElement is BPMN.IntermediateEvent)
				{
					BPMN.IntermediateEvent intermediateEvent = (BPMN.IntermediateEvent)bpmnElement;
					if ((intermediateEvent.Trigger != null) && (intermediateEvent.Trigger.Count > 0))
					{
						if (intermediateEvent.Trigger[0] is BPMN.TimerEventDetail)
						{
							elementType = intermediateEvent.Trigger[0].GetType();
							bpmnElement = intermediateEvent.Trigger[0];
						}						
					}
				}
				

				//Sacar las properties que le corresponde
				System.Reflection.PropertyInfo[] properties = elementType.GetProperties();
				foreach (System.Reflection.PropertyInfo propertyInfo in properties)
				{					
					// Only the first PropertyAttribute of each property is inspected, inherited
					// ones included through the true flag. A property is written only when that
					// attribute names the PrireNor application type, and the attribute takes the
					// property's name.
					PropertyAttribute[] attributes = (PropertyAttribute[])propertyInfo.GetCustomAttributes(typeof(PropertyAttribute), true);
				
					if (attributes.Length > 0)
					{
						if (attributes[0].ApplicationType == ApplicationType.PrireNor)
						{
							//Agregarlo como una extended property							
							XPDLExtendedAttribute extendedAttribute = new XPDLExtendedAttribute();
							extendedAttribute.Name = propertyInfo.Name;

							// Values are formatted by the property's declared type: strings,
							// Guids, ints and bools (nullable or not) use ToString, and BAVersion
							// is joined with '|'. A property of any other type keeps a null Value
							// and is dropped by the empty check below.
							if (propertyInfo.GetValue(bpmnElement, null) != null)
							{
								if (propertyInfo.PropertyType == typeof(string))
								{
									extendedAttribute.Value = propertyInfo.GetValue(bpmnElement, null).ToString();
								}
								else if (propertyInfo.PropertyType == typeof(BAVersion))
								{
									BAVersion version = propertyInfo.GetValue(bpmnElement, null) as BAVersion;
									if (version != null)
									{
										// Five version fields are joined by '|'. For example,
										// duration 5, lower limit 1, upper limit 10, active true
										// and version 2 give "5|1|10|True|2".
										extendedAttribute.Value = version.BAEstimatedDuration.ToString()
																	+ "|" + version.BALowerLimit
																	+ "|" + version.BAUpperLimit
																	+ "|" + version.BAIsActive
																	+ "|" + version.BANumberVersion;
									}
								}
								else if (propertyInfo.PropertyType == typeof(Guid))
								{
                                    // The Guid is parsed back from its string form, and its
                                    // ToString writes the standard hyphenated 32-hex-digit format.
                                    Guid guid = new Guid(propertyInfo.GetValue(bpmnElement, null).ToString());
									extendedAttribute.Value = guid.ToString();
								}
								else if (propertyInfo.PropertyType == typeof(int) || propertyInfo.PropertyType == typeof(int?))
								{
									extendedAttribute.Value = propertyInfo.GetValue(bpmnElement, null).ToString();
								}
								else if (propertyInfo.PropertyType == typeof(bool) || propertyInfo.PropertyType == typeof(bool?))
								{
									extendedAttribute.Value = propertyInfo.GetValue(bpmnElement, null).ToString();
								}
							}
							// Null values and values whose text is empty are skipped, so this
							// branch returns only attributes that have content.
							if (!string.IsNullOrEmpty(extendedAttribute.Value))
							{
								extendedAttributeList.Add(extendedAttribute);
							}
						}
					}
				}//foreach (System.Reflection.PropertyInfo

				//Campo extra para ninfo del subproceso
				if (bpmnElement is BPMN.SubProcess)
				{
					// Sub-processes get one more attribute carrying the sub-workflow Guid. It is
					// written only when the Guid is not Guid.Empty.
					BPMN.SubProcess subProcess = (BPMN.SubProcess)bpmnElement;
					if (subProcess.BASubWorkflowGuid != Guid.Empty)
					{
						XPDLExtendedAttribute extendedAttribute = new XPDLExtendedAttribute();
						extendedAttribute.Name = "BASubWorkflowGuid";
						extendedAttribute.Value = subProcess.BASubWorkflowGuid.ToString();
						extendedAttributeList.Add(extendedAttribute);
					}
				}
			}
            else if (this._applicationType == ApplicationType.I_Process && this._customProperties != null)
			{
				//Sacar los custom properties
				ElementPropertyDefinition elementPropertyDefinition = this._customProperties.PropertyDefinitions[bpmnElement.ElementType];
				// Definitions are looked up by element type and values by element id. A null from
				// either lookup means no attributes are written for this element.
				ElementPropertyValues propertyValues = this._customProperties.PropertyValues[bpmnElement.Id];

				if (elementPropertyDefinition != null && propertyValues != null)
				{
					foreach (CustomProperty customProperty in elementPropertyDefinition.CustomProperties)
					{
						// Each property defined for the element type is matched to its value by
						// property id, and properties without a stored value are skipped. Unlike
						// the reflection branch, a value is still written when its content is null
						// or empty.
						CustomPropertyValue customPropertyValue = propertyValues.Values[customProperty.Id];

						if (customPropertyValue != null)
						{
							//Agregar el custom property
							XPDLExtendedAttribute extendedAttribute = new XPDLExtendedAttribute();
							extendedAttribute.Name = customProperty.Name;
							extendedAttribute.Value = customPropertyValue.Content;

							if (!string.IsNullOrEmpty(customPropertyValue.Content))
							{
								if (customProperty.CustomPropertyType == CustomPropertyType.FilePath)
								{
									// File paths keep only the text after the last backslash, so
									// C:\docs\plan.pdf is stored as plan.pdf. A path with no
									// backslash is kept whole.
									string[] split = customPropertyValue.Content.Split('\\');
									extendedAttribute.Value = split[split.Length - 1];
								}

								// Strips one trailing '|' so stored values do not end with the
								// separator, e.g. "a|b|" is written as "a|b". The value may be empty
								// here (a path ending in a backslash), so its length is checked first.
								if (extendedAttribute.Value.Length > 0 && extendedAttribute.Value[extendedAttribute.Value.Length - 1].CompareTo('|') == 0)
								{
									extendedAttribute.Value = extendedAttribute.Value.Remove(extendedAttribute.Value.Length - 1);
								}
							}
							extendedAttributeList.Add(extendedAttribute);
						}
					}
				}
			}

			return extendedAttributeList.ToArray();
		}

		#region Activity related methods
		//BPMN -> XPDL
		private Status GetActivityStatus(PrireNor.PM.BusinessEntities.BPMN.Status status)
		{
			// Maps each BPMN status to the XPDL status of the same name. Any value outside the
			// listed cases falls back to Undefinied.
			switch (status)
			{
				case BPMN.Status.Closed:
					return Status.Closed;
				case BPMN.Status.Active:
					return Status.Active;
				case BPMN.Status.Completed:
					return Status.Completed;
				case BPMN.Status.Return:
					return Status.Return;
				case BPMN.Status.Skipped:
					return Status.Skipped;
				case BPMN.Status.Terminated:
					return Status.Terminated;
				case BPMN.Status.Undefinied:
					return Status.Undefinied;
				case BPMN.Status.Pending:
					return Status.Pending;
				default:
					return Status.Undefinied;
			}
		}
		//BPMN -> XPDL
		private object GetImplementation(string implementation, BPMN.Activity activity)
		{
			// Searches the implementation enum that fits the activity kind (receive, service or
			// send task) for a member whose name compares equal to the given string. The
			// comparison uses string.CompareTo, which is case-sensitive and culture-aware. The
			// matching member is returned boxed. Null comes back for any other activity kind or
			// when no name matches.
			if (activity is BPMN.ReceiveTask)
			{
				foreach (ImplementationReceiveType type in Enum.GetValues(typeof(ImplementationReceiveType)))
				{
					if (type.ToString().CompareTo(implementation) == 0)
					{
						return type;
					}
				}
			}
			if (activity is BPMN.ServiceTask)
			{
				foreach (ImplementationServiceType type in Enum.GetValues(typeof(ImplementationServiceType)))
				{
					if (type.ToString().CompareTo(implementation) == 0)
					{
						return type;
					}
				}
			}
			if (activity is BPMN.SendTask)
			{
				foreach (ImplementationSendType type in Enum.GetValues(typeof(ImplementationSendType)))
				{
					if (type.ToString().CompareTo(implementation) == 0)
					{
						return type;
					}
				}
			}
			return null;
		}
		//BPMN -> XPDL
		private MI_FlowCondition GetLoopMultiInstanceMI_FlowCondition(BPMN.MI_FlowCondition condition)
		{
			// Maps the multi-instance flow condition name for name. Unlisted values fall back to
			// ALL.
			switch (condition)
			{
				case BPMN.MI_FlowCondition.ALL:
					return MI_FlowCondition.ALL;
				case BPMN.MI_FlowCondition.COMPLEX:
					return MI_FlowCondition.COMPLEX;
				case BPMN.MI_FlowCondition.NONE:
					return MI_FlowCondition.NONE;
				case BPMN.MI_FlowCondition.ONE:
					return MI_FlowCondition.ONE;
				default:
					return MI_FlowCondition.ALL;
			}
		}
		//BPMN -> XPDL
		private MI_Ordering GetLoopMultiInstanceMI_Ordering(BPMN.MI_Ordering ordering)
		{
			// Maps the ordering name for name. Unlisted values fall back to Parallel.
			switch (ordering)
			{
				case BPMN.MI_Ordering.Parallel:
					return MI_Ordering.Parallel;
				case BPMN.MI_Ordering.Sequential:
					return MI_Ordering.Sequential;
				default:
					return MI_Ordering.Parallel;
			}
		}
		//BPMN -> XPDL
		private PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime GetLoopStandardTestTime(BPMN.TestTime testTime)
		{
			// Maps the test time name for name. Unlisted values fall back to AFTER.
			switch (testTime)
			{
				case BPMN.TestTime.After:
					return PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.AFTER;
				case BPMN.TestTime.Before:
					return PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.BEFORE;
				default:
					return PrireNor.PM.BusinessEntities.XPDL.LoopStandardTestTime.AFTER;
			}
		}
		//BPMN -> XPDL
		private void saveBPMNProperties(FlowObject bpmnObject, PrireNor.PM.BusinessEntities.XPDL.Activity xpdlActivity)
		{
			// Copies BPMN activity settings onto an XPDL activity that was built earlier. Null
			// arguments, or a flow object that is not an activity, leave the XPDL activity
			// unchanged. Start and completion quantities are stored as strings.
			if (xpdlActivity != null && bpmnObject != null)
			{
				if (bpmnObject is BPMN.Activity)
				{
					BPMN.Activity bpmnActivity = (BPMN.Activity)bpmnObject;
					xpdlActivity.StartQuantity = bpmnActivity.StartQuantity.ToString();
					xpdlActivity.Status = GetActivityStatus(bpmnActivity.Status);
					xpdlActivity.CompletionQuantity = bpmnActivity.CompletionQuantity.ToString();
				
					// For service, receive, send and script tasks, ActivityItem is cast to
					// Implementation and its Task.Item to the matching XPDL task type, so the XPDL
					// activity must already have that structure. The task is updated only when the
					// Implementation holds a Task. The implementation name travels as text and is
					// resolved against the XPDL enum by GetImplementation.
					if (bpmnActivity is BPMN.ServiceTask)
					{
						if (((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
						{
							PrireNor.PM.BusinessEntities.XPDL22.Task task = (PrireNor.PM.BusinessEntities.XPDL22.Task)((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item;
							PrireNor.PM.BusinessEntities.XPDL.TaskService taskService = (PrireNor.PM.BusinessEntities.XPDL.TaskService)task.Item;
                            taskService.Implementation = (PrireNor.PM.BusinessEntities.XPDL.TaskServiceImplementation)GetImplementation(((BPMN.ServiceTask)bpmnActivity).Implementation.ToString(), bpmnActivity);
						}
					}
					else if (bpmnActivity is BPMN.ReceiveTask)
					{
						if (((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
						{
							PrireNor.PM.BusinessEntities.XPDL22.Task task = (PrireNor.PM.BusinessEntities.XPDL22.Task)((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item;
							PrireNor.PM.BusinessEntities.XPDL22.TaskReceive taskReceive = (PrireNor.PM.BusinessEntities.XPDL22.TaskReceive)task.Item;
                            taskReceive.Implementation = (PrireNor.PM.BusinessEntities.XPDL.TaskReceiveImplementation)GetImplementation(((BPMN.ReceiveTask)bpmnActivity).Implementation.ToString(), bpmnActivity);
							// Receive tasks also carry the Instantiate flag.
							taskReceive.Instantiate = ((BPMN.ReceiveTask)bpmnActivity).Instantiate;
						}
					}
					else if (bpmnActivity is BPMN.SendTask)
					{
						if (((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
						{
							PrireNor.PM.BusinessEntities.XPDL22.Task task = (PrireNor.PM.BusinessEntities.XPDL22.Task)((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item;
							PrireNor.PM.BusinessEntities.XPDL22.TaskSend taskSend = (PrireNor.PM.BusinessEntities.XPDL22.TaskSend)task.Item;
                            taskSend.Implementation = (PrireNor.PM.BusinessEntities.XPDL.TaskSendImplementation)GetImplementation(((BPMN.SendTask)bpmnActivity).Implementation.ToString(), bpmnActivity);
						}
					}
					else if (bpmnActivity is BPMN.ScriptTask)
					{
						if (((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
						{
							PrireNor.PM.BusinessEntities.XPDL22.Task task = (PrireNor.PM.BusinessEntities.XPDL22.Task)((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivity.ActivityItem).Item;
							PrireNor.PM.BusinessEntities.XPDL.TaskScript taskScript = (PrireNor.PM.BusinessEntities.XPDL.TaskScript)task.Item;

							// The script is written only when the XPDL task has none yet, so an
							// existing XPDL script is left as it is.
							if (taskScript.Script == null)
							{
								taskScript.Script = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
								if (taskScript.Script.Text == null)
									taskScript.Script.Text = new string[] { ((BPMN.ScriptTask)bpmnActivity).Script };
							}

						}
					}

					// A loop is created only when the XPDL activity has none. An existing loop
					// whose Item is of another type is left unchanged, not replaced.
					if (bpmnActivity.LoopType == BPMN.LoopType.Standard)
					{
						if (xpdlActivity.Loop == null)
						{
							xpdlActivity.Loop = new PrireNor.PM.BusinessEntities.XPDL22.Loop();
							xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.Standard;
							xpdlActivity.Loop.Item = new PrireNor.PM.BusinessEntities.XPDL22.LoopStandard();
						}
						if (xpdlActivity.Loop.Item != null)
						{
							if (xpdlActivity.Loop.Item is PrireNor.PM.BusinessEntities.XPDL22.LoopStandard)
							{
								PrireNor.PM.BusinessEntities.XPDL22.LoopStandard loopType = (PrireNor.PM.BusinessEntities.XPDL22.LoopStandard)xpdlActivity.Loop.Item;
								if (bpmnActivity.StandardLoop != null)
								{
                                    // Counter and maximum are stored as strings. The test time
                                    // goes through GetLoopStandardTestTime, which falls back to
                                    // AFTER.
                                    loopType.LoopCounter = bpmnActivity.StandardLoop.LoopCounter.ToString();
                                    loopType.LoopMaximum = bpmnActivity.StandardLoop.LoopMaximum.ToString();
                                    loopType.TestTime = GetLoopStandardTestTime(bpmnActivity.StandardLoop.TestTime);
								} 
								// The condition expression and a one-slot Text array are ensured
								// before slot 0 is written. Text[0] is set only when the BPMN loop
								// has a condition; otherwise it keeps its earlier value or stays
								// null.
								if (loopType.LoopCondition == null)
								{
									loopType.LoopCondition = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
								}
								if (loopType.LoopCondition.Text == null)
								{
									loopType.LoopCondition.Text = new string[1];
								}
								if (bpmnActivity.StandardLoop != null)
								{
									if (bpmnActivity.StandardLoop.LoopCondition != null)
										loopType.LoopCondition.Text[0] = bpmnActivity.StandardLoop.LoopCondition.ExpressionBody;
								}
							}
						}
					}
					else if (bpmnActivity.LoopType == BPMN.LoopType.MultiInstance)
					{
						// Multi-instance loops follow the same rule as standard loops: created
						// only when missing, and updated only when the existing Item is a
						// multi-instance loop.
						if (xpdlActivity.Loop == null)
						{
							xpdlActivity.Loop = new PrireNor.PM.BusinessEntities.XPDL22.Loop();
							xpdlActivity.Loop.LoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType.MultiInstance;
							xpdlActivity.Loop.Item = new LoopMultiInstanceData();
						}
						if (xpdlActivity.Loop.Item != null)
						{
							if (xpdlActivity.Loop.Item is PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance)
							{
								PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance loopMultiInstance = (PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance)xpdlActivity.Loop.Item;
								if (bpmnActivity.MultiInstanceLoop != null)
								{
                                    loopMultiInstance.LoopCounter = bpmnActivity.MultiInstanceLoop.LoopCounter.ToString();
                                    // The ordering must be set before the flow condition below,
                                    // because the flow condition is written only for Parallel
                                    // ordering. Unknown orderings fall back to Parallel.
                                    loopMultiInstance.MI_Ordering = this.GetLoopMultiInstanceMI_Ordering(bpmnActivity.MultiInstanceLoop.MI_Ordering);
								}
								// As with standard loops, the condition and its one-slot Text
								// array are ensured first. Slot 0 is filled only when the BPMN
								// loop has a condition.
								if (loopMultiInstance.MI_Condition == null)
								{
									loopMultiInstance.MI_Condition = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
								}
								if (loopMultiInstance.MI_Condition.Text == null)
								{
									loopMultiInstance.MI_Condition.Text = new string[1];
								}
								if (bpmnActivity.MultiInstanceLoop != null)
								{
									if (bpmnActivity.MultiInstanceLoop.MI_Condition != null)
										loopMultiInstance.MI_Condition.Text[0] = bpmnActivity.MultiInstanceLoop.MI_Condition.ExpressionBody;
								}
								// A flow condition is written only for parallel ordering. With
								// COMPLEX, a fresh expression replaces any existing complex
								// condition.
								if (loopMultiInstance.MI_Ordering == PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_Ordering.Parallel)
								{
									if (bpmnActivity.MultiInstanceLoop != null)
									{
										loopMultiInstance.MI_FlowCondition = this.GetLoopMultiInstanceMI_FlowCondition(bpmnActivity.MultiInstanceLoop.MI_FlowCondition);
									}
									// For COMPLEX, slot 0 of the new one-slot array receives the
									// BPMN complex condition. It stays null when there is no
									// complex condition.
									if (loopMultiInstance.MI_FlowCondition == PrireNor.PM.BusinessEntities.XPDL.LoopMultiInstanceMI_FlowCondition.COMPLEX)
									{
										loopMultiInstance.ComplexMI_FlowCondition = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
										loopMultiInstance.ComplexMI_FlowCondition.Text = new string[1];
										if (bpmnActivity.MultiInstanceLoop != null && bpmnActivity.MultiInstanceLoop.ComplexMI_FlowCondition != null)
										{
											loopMultiInstance.ComplexMI_FlowCondition.Text[0] = bpmnActivity.MultiInstanceLoop.ComplexMI_FlowCondition.ExpressionBody;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		//BPMN -> XPDL
		private PrireNor.PM.BusinessEntities.XPDL22.ExpressionType createXpdlExpression(Expression bpmnExpression)
		{
			// Always returns a new expression. A null BPMN expression yields an empty one.
			// Otherwise the expression language becomes ScriptGrammar, and Text gets a single
			// entry only when the body is non-empty.
			PrireNor.PM.BusinessEntities.XPDL22.ExpressionType xpdlExpression = new PrireNor.PM.BusinessEntities.XPDL22.ExpressionType();
			if (bpmnExpression != null)
			{

				xpdlExpression.ScriptGrammar = bpmnExpression.ExpressionLanguage;

				if (!string.IsNullOrEmpty(bpmnExpression.ExpressionBody))
				{
					xpdlExpression.Text = new string[] { bpmnExpression.ExpressionBody };					
				}
			}
			return xpdlExpression;
		}
		#endregion
		#endregion XPDL
		private void processPackageHeader(BusinessProcessDiagram diagram, PrireNor.PM.BusinessEntities.XPDL.PackageType packageType)
		{
			// Reads the XPDL package header into the diagram, which is the XPDL-to-BPMN direction.
			// The id is chosen by getId below, because it depends on the package's pools.
			diagram.Id = this.getId(packageType);
			diagram.Name = packageType.Name;

			diagram.HasUnicodeChars = packageType.HasUnicodeChars;

			try
			{
				// The creation date is tried first with Convert.ToDateTime under the current
				// culture, then with XmlConvert for XML Schema formats, and finally set to the
				// current time. Any failure, including a missing header or Created element, drops
				// to the next fallback, so the diagram always ends up with a date.
				diagram.CreationDate = Convert.ToDateTime(packageType.PackageHeader.Created.Value);
			}
			catch
			{
				try
				{
					diagram.CreationDate = XmlConvert.ToDateTime(packageType.PackageHeader.Created.Value, XmlDateTimeSerializationMode.Unspecified);
				}
				catch
				{
					diagram.CreationDate = DateTime.Now;
				}
			}

			if (packageType.PackageHeader != null)
			{
				if (packageType.PackageHeader.Documentation != null)
				{
					diagram.Documentation = packageType.PackageHeader.Documentation.Value;
				}
				// An absent or empty creation version is replaced by a fixed default string.
				diagram.CreationVersion = packageType.PackageHeader.CreationVersion == null || packageType.PackageHeader.CreationVersion.Length == 0 ? "2.5.1.1" : packageType.PackageHeader.CreationVersion;
			}

			// create the header
			diagram.Author = diagram.Version = string.Empty;
			// Author and Version are reset to empty first. A package without a redefinable header,
			// or without either element, therefore yields empty strings rather than the diagram's
			// earlier values.
			if (packageType.RedefinableHeader != null)
			{
				if (packageType.RedefinableHeader.Author != null)
				{
					diagram.Author = packageType.RedefinableHeader.Author.Value;
				}
				if (packageType.RedefinableHeader.Version != null)
				{
					diagram.Version = packageType.RedefinableHeader.Version.Value;
				}
			}

			// The flag is only ever set to true here. When the package does not specify it, or
			// specifies false, the diagram keeps its current value.
			if (packageType.OnlyOneProcessSpecified && packageType.OnlyOneProcess)
			{
				diagram.IsOnlyOneProcess = true;
			}
		}

		private Guid getId(PrireNor.PM.BusinessEntities.XPDL.PackageType packageType)
		{
			// When any pool has the same id as the package, the diagram gets a new random Guid so
			// it does not reuse that id. Otherwise the id comes from the string overload of getId.
			// Pools.Pool must be non-null for the loop to run.
			bool hasPoolGuid = false;
			foreach (PrireNor.PM.BusinessEntities.XPDL.Pool poolType in packageType.Pools.Pool)
			{
				if (poolType.Id.Equals(packageType.Id))
				{
					hasPoolGuid = true;
					break;
				}
			}
			if (hasPoolGuid)
			{
				return Guid.NewGuid();
			}
			else
			{
				return this.getId(packageType.Id);
			}
		}
	}
}
