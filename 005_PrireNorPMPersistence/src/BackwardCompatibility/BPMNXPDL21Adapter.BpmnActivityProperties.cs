#region Using Directives
using System;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using XPDL =  PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Documentation;
#endregion



namespace PrireNor.PM.Persistence.BackwardCompatibility
{
	/// <summary>
	/// This class sets  the different properties of the BPMN and XPDL objetcs
	/// </summary>
	public partial class BPMNXPDL21Adapter
	{
		/// <summary>
		/// Gets the MI_ O rdering_.
		/// </summary>
		/// <param name="ordering">The ordering.</param>
		/// <returns></returns>
		private MI_Ordering GetMI_Ordering(XPDL.LoopMultiInstanceMI_Ordering ordering)
		{
			switch (ordering)
			{
				case XPDL.LoopMultiInstanceMI_Ordering.Parallel:
					return MI_Ordering.Parallel;
				case XPDL.LoopMultiInstanceMI_Ordering.Sequential:
					return MI_Ordering.Sequential;
				default:
					// Unknown ordering values fall back to Parallel.
					return MI_Ordering.Parallel;
			}
		}

		/// <summary>
		/// Gets the m i_ flow condition.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <returns></returns>
		private MI_FlowCondition GetMI_FlowCondition(XPDL.LoopMultiInstanceMI_FlowCondition condition)
		{
			switch (condition)
			{
				case XPDL.LoopMultiInstanceMI_FlowCondition.All:
					return MI_FlowCondition.All;
				case XPDL.LoopMultiInstanceMI_FlowCondition.Complex:
					return MI_FlowCondition.Complex;
				case XPDL.LoopMultiInstanceMI_FlowCondition.None:
					return MI_FlowCondition.None;
				case XPDL.LoopMultiInstanceMI_FlowCondition.One:
					return MI_FlowCondition.One;
				default:
					// Unknown flow condition values fall back to All.
					return MI_FlowCondition.All;
			}
		}

		/// <summary>
		/// Sets the loop properties to BPMN.
		/// </summary>
		/// <param name="bpmnActivity">The BPMN activity.</param>
		/// <param name="xpdlActivity">The XPDL activity.</param>
		private void setLoopPropertiesToBPMN(Activity bpmnActivity, XPDL.Activity xpdlActivity)
		{
			//Validating Loop properties for the activity
			if (xpdlActivity.Loop != null)
			{
				// Only Standard and MultiInstance loops are converted; any other loop type leaves
				// the activity's loop settings untouched.
				if (xpdlActivity.Loop.LoopType == XPDL.LoopLoopType.Standard)
				{
					bpmnActivity.LoopType = LoopType.Standard;
					bpmnActivity.StandardLoop = new StandardLoop();
					if (xpdlActivity.Loop.Item != null && xpdlActivity.Loop.Item is PrireNor.PM.BusinessEntities.XPDL22.LoopStandard)
					{
						//Loop configuration
						var standard = (PrireNor.PM.BusinessEntities.XPDL22.LoopStandard)xpdlActivity.Loop.Item;
						// A counter or maximum that cannot be converted to an integer falls back
						// to 0 instead of stopping the import.
						try { bpmnActivity.StandardLoop.LoopCounter = Convert.ToInt32(standard.LoopCounter); }
						catch { bpmnActivity.StandardLoop.LoopCounter = 0; }
						try { bpmnActivity.StandardLoop.LoopMaximum = Convert.ToInt32(standard.LoopMaximum); }
						catch { bpmnActivity.StandardLoop.LoopMaximum = 0; }
						// Only the first text fragment of the condition is used as the expression
						// body.
						if (standard.LoopCondition != null && standard.LoopCondition.Text != null &&
								standard.LoopCondition.Text.Length > 0 && standard.LoopCondition.Text[0] != null)
						{
							bpmnActivity.StandardLoop.LoopCondition = new Expression();
							bpmnActivity.StandardLoop.LoopCondition.ExpressionBody = standard.LoopCondition.Text[0];
						}
						//we inizialize the testtime property 
						bpmnActivity.StandardLoop.TestTime = GetTestTime(standard.TestTime);
					}
				}
				else if (xpdlActivity.Loop.LoopType == XPDL.LoopLoopType.MultiInstance)
				{
					//Loop Type
					bpmnActivity.LoopType = LoopType.MultiInstance;

					//Multi instance object we will need it for sure (for MI_FlowCondition,MI_Ordering and MI_Condition)
					bpmnActivity.MultiInstanceLoop = new MultiInstanceLoop();
					if (xpdlActivity.Loop.Item != null && xpdlActivity.Loop.Item is PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance)
					{
						var multiInstance = (PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance)xpdlActivity.Loop.Item;
						try { bpmnActivity.MultiInstanceLoop.LoopCounter = Convert.ToInt32(multiInstance.LoopCounter); }
						catch { bpmnActivity.MultiInstanceLoop.LoopCounter = 0; }
						//Order 
						bpmnActivity.MultiInstanceLoop.MI_Ordering = GetMI_Ordering(multiInstance.MI_Ordering);
						//Condition for the loop
						if (multiInstance.MI_Condition != null && multiInstance.MI_Condition.Text != null &&
								multiInstance.MI_Condition.Text.Length > 0 && multiInstance.MI_Condition.Text[0] != null)
						{
							bpmnActivity.MultiInstanceLoop.MI_Condition = new Expression();
							bpmnActivity.MultiInstanceLoop.MI_Condition.ExpressionBody = multiInstance.MI_Condition.Text[0];
						}
						//we only have to convert this properties on parallel 
						if (bpmnActivity.MultiInstanceLoop.MI_Ordering == MI_Ordering.Parallel)
						{
							bpmnActivity.MultiInstanceLoop.MI_FlowCondition = GetMI_FlowCondition(multiInstance.MI_FlowCondition);
							//We only have to include a complex mi condition if the loop type is complex
							if (bpmnActivity.MultiInstanceLoop.MI_FlowCondition == MI_FlowCondition.Complex)
							{
								// A complex flow condition always gets an expression object, even
								// when the source text is missing, so it stays empty rather than
								// null.
								bpmnActivity.MultiInstanceLoop.ComplexMI_FlowCondition = new Expression();
								if (multiInstance.ComplexMI_FlowCondition != null && multiInstance.ComplexMI_FlowCondition.Text != null &&
									multiInstance.ComplexMI_FlowCondition.Text.Length > 0 && multiInstance.ComplexMI_FlowCondition.Text[0] != null)
								{
									bpmnActivity.MultiInstanceLoop.ComplexMI_FlowCondition.ExpressionBody = multiInstance.ComplexMI_FlowCondition.Text[0];
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the activity status.
		/// </summary>
		/// <param name="status">The XPDL status.</param>
		/// <returns></returns>
		private BusinessEntities.BPMN.Status GetStatus(BusinessEntities.XPDL.ActivityStatus status)
		{
			switch (status)
			{
				case BusinessEntities.XPDL.ActivityStatus.Active:
					return BusinessEntities.BPMN.Status.Active;
				case BusinessEntities.XPDL.ActivityStatus.Aborted:
					return BusinessEntities.BPMN.Status.Aborted;
				case BusinessEntities.XPDL.ActivityStatus.Closed:
					return BusinessEntities.BPMN.Status.Closed;
				case BusinessEntities.XPDL.ActivityStatus.Completed:
					return BusinessEntities.BPMN.Status.Completed;
				case BusinessEntities.XPDL.ActivityStatus.Open:
					return BusinessEntities.BPMN.Status.Open;
				case BusinessEntities.XPDL.ActivityStatus.Ready:
					return BusinessEntities.BPMN.Status.Ready;
				case BusinessEntities.XPDL.ActivityStatus.None:
					return BusinessEntities.BPMN.Status.None;
				case BusinessEntities.XPDL.ActivityStatus.Suspended:
					return BusinessEntities.BPMN.Status.Suspended;
				default:
					// Unknown status values map to None.
					return BusinessEntities.BPMN.Status.None;
			}
		}

		/// <summary>
		/// Sets the implementation.
		/// </summary>
		/// <param name="implementation">The implementation.</param>
		/// <param name="activity">The activity.</param>
		/// <returns></returns>
		private Implementation SetImplementation(string implementation, Activity activity)
		{
			// Only service, receive and send tasks carry an implementation; other activities and
			// names matching no enum member by exact, case-sensitive text give Unspecified.
			if ((activity is ServiceTask || activity is ReceiveTask || activity is SendTask))            
			{
				foreach (Implementation value in Enum.GetValues(typeof(Implementation)))
				{
					if (value.ToString().CompareTo(implementation) == 0)
					{
						return value;
					}
				}
			}
			return Implementation.Unspecified;
		}

		/// <summary>
		/// Loads the diagram attributes from the xpdl diagram.
		/// </summary>        
		/// <param name="bpmnObject">The BPMN elem.</param>
		/// <param name="xpdlActivity">The XPDL activity.</param>
		/// <returns></returns>
		private void loadPropertiesBPMN(
			Activity bpmnObject,
			XPDL.Activity xpdlActivity)
		{
			if (xpdlActivity != null && bpmnObject != null)
			{
				//Getting the status
				bpmnObject.Status = GetStatus(xpdlActivity.Status);
				//this two will be always need it if we are reading an xml <we need to refactore to saver operations>
				bpmnObject.StartQuantity = Convert.ToInt32(xpdlActivity.StartQuantity);
				// Start and completion quantities are converted without a fallback, so a value
				// that is not a whole number throws here.
				bpmnObject.CompletionQuantity = Convert.ToInt32(xpdlActivity.CompletionQuantity);
				//Set the activity's implementation Implementation is "TOOL". Checking whether the activity is an xpdl task
				if (xpdlActivity.ActivityItem is XPDL.Implementation)
				{
					var implementation = (XPDL.Implementation)xpdlActivity.ActivityItem;
					if (implementation != null && implementation.Item is PrireNor.PM.BusinessEntities.XPDL22.Task)
					{
						//Validating the bpmn task type
						if (bpmnObject is ServiceTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item is XPDL.TaskService)
						{
							var task = (XPDL.TaskService)((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item;
							((ServiceTask)bpmnObject).Implementation = SetImplementation(task.Implementation.ToString(), bpmnObject);
						}
						else if (bpmnObject is ReceiveTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item is PrireNor.PM.BusinessEntities.XPDL22.TaskReceive)
						{
							var task = (PrireNor.PM.BusinessEntities.XPDL22.TaskReceive)((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item;
							((ReceiveTask)bpmnObject).Implementation = SetImplementation(task.Implementation.ToString(), bpmnObject);
							((ReceiveTask)bpmnObject).Instantiate = task.Instantiate;
						}
						else if (bpmnObject is SendTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item is PrireNor.PM.BusinessEntities.XPDL22.TaskSend)
						{
							var task = (PrireNor.PM.BusinessEntities.XPDL22.TaskSend)((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item;
							((SendTask)bpmnObject).Implementation = SetImplementation(task.Implementation.ToString(), bpmnObject);
						}
						else if (bpmnObject is ScriptTask && ((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item is XPDL.TaskScript)
						{
							var task = (XPDL.TaskScript)((PrireNor.PM.BusinessEntities.XPDL22.Task)implementation.Item).Item;
							// Only the first script text fragment is used.
							if (task.Script != null && task.Script.Text != null)
							{
								((ScriptTask)bpmnObject).Script = task.Script.Text[0];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets a participant.
		/// </summary>
		/// <param name="id">The Id of the participant </param>
		/// <returns><see cref="Participant"/></returns>
		public Participant GetParticipant(string id)
		{
			Participant part = null;
			if (_participantList != null)
			{
				foreach (Participant par in _participantList)
				{
					// Returns the first participant whose id text matches exactly; null when none
					// matches or the list is null.
					if (string.Compare(par.Id.ToString(), id) == 0)
					{
						part = par;
						break;
					}
				}
			}
			return part;
		}

		/// <summary>
		/// Processes the input and output sets.
		/// </summary>
		/// <param name="diagram">The diagram.</param>
		/// <param name="packageType">Type of the package.</param>
		private void processInputAndOutputSets(BusinessProcessDiagram diagram, XPDL.PackageType packageType)
		{
			// Covers activities directly under each process and those inside its activity sets.
			for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
			{
				var workflowProcess = packageType.WorkflowProcesses.WorkflowProcess[i];
				if (workflowProcess.Activities != null && workflowProcess.Activities.Activity != null)
				{
					processInputAndOutputSets(diagram, workflowProcess.Activities.Activity);
				}

				if (workflowProcess.ActivitySets != null && workflowProcess.ActivitySets.ActivitySet != null)
				{
					foreach (PrireNor.PM.BusinessEntities.XPDL.ActivitySet activitySet in workflowProcess.ActivitySets.ActivitySet)
					{
						if (activitySet.Activities != null && activitySet.Activities.Activity != null)
						{
							processInputAndOutputSets(diagram, activitySet.Activities.Activity);
						}
					}
				}
			}
		}

		/// <summary>
		/// Processes the input and output sets.
		/// </summary>
		/// <param name="diagram">The diagram.</param>
		/// <param name="activities">The activities.</param>
		private void processInputAndOutputSets(BusinessProcessDiagram diagram, XPDL.Activity[] activities)
		{
			foreach (var xpdlActivity in activities)
			{
				// XPDL activities with no matching diagram activity are skipped.
				var bpmnActivity = diagram.GetElementRecursive(
					this.getId(xpdlActivity.Id)) as Activity;

				if (bpmnActivity != null)
				{
					if (xpdlActivity.InputSets != null && xpdlActivity.InputSets.InputSet != null)
					{
						foreach (var xpdlInputSet in xpdlActivity.InputSets.InputSet)
						{
							if (xpdlInputSet.Input != null)
							{
								var bpmnInputSet = new InputSet();
								foreach (var input in xpdlInputSet.Input)
								{
									var artifactInput = new ArtifactInput();
									// Inputs whose artifact is not found in the diagram are
									// dropped, but the set itself is still added, possibly empty.
									artifactInput.ArtifactRef = diagram.GetElementRecursive(
										this.getId(input.ArtifactId)) as Artifact;
									//Validando que la referencia del Artefacto no sea nula
									if (artifactInput.ArtifactRef != null)
										bpmnInputSet.ArtifactInputs.Add(artifactInput);
								}
								bpmnActivity.InputSets.Add(bpmnInputSet);
							}
						}
					}

					if (xpdlActivity.OutputSets != null && xpdlActivity.OutputSets.OutputSet != null)
					{
						foreach (var xpdlOutPutSet in xpdlActivity.OutputSets.OutputSet)
						{

							if (xpdlOutPutSet.Output != null)
							{
								var bpmnOutputSet = new OutputSet();
								foreach (var output in xpdlOutPutSet.Output)
								{
									var artifactOutput = new ArtifactOutput();
									// Outputs whose artifact is not found are dropped; the set is
									// still added, possibly empty.
									artifactOutput.ArtifactRef = diagram.GetElementRecursive(
										this.getId(output.ArtifactId)) as Artifact;
									//Validando que la referencia del artefacto no sea nula										
									if (artifactOutput.ArtifactRef != null)
										bpmnOutputSet.ArtifactOutputs.Add(artifactOutput);
								}
								bpmnActivity.OutputSets.Add(bpmnOutputSet);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the color.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <param name="bg">if set to <c>true</c> [bg].</param>
		/// <returns></returns>
		private System.Drawing.Color GetColor(string color, bool bg)
		{
			try
			{
				if (color == null)
				{
					if (bg) return System.Drawing.Color.White;
					return System.Drawing.Color.Black;
				}
				// Comma text is read as red, green and blue, for example "255,128,0" gives orange;
				// otherwise the text is one integer holding the full ARGB value.
				if (color.Contains(","))
				{
					string[] parts = color.Split(',');
					return System.Drawing.Color.FromArgb(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
				}
				else
				{
					return System.Drawing.Color.FromArgb(Convert.ToInt32(color));
				}
			}
			catch
			{
				if (bg) return System.Drawing.Color.White;
				return System.Drawing.Color.Black;
			}
		}

		/// <summary>
		/// Loads the extended attributes.
		/// </summary>
		/// <param name="foElem">The fo elem.</param>
		/// <param name="xpdlObject">The xpdl activity.</param>
		private void LoadExtendedAttributes(Guid diagramId, BPMNElement foElem, object xpdlObject)
		{
			//Works around a strange exception because of a
			//timer event shared object
			Type foType = foElem.GetType();
			// In the Modeler edition a start or intermediate event whose first trigger is a timer
			// gets its attributes applied to that timer detail instead of the event, so property
			// lookup below uses the trigger's type.
			if (_applicationType == ApplicationType.Modeler)
			{
				if (foElem is StartEvent)
				{
					var se = (StartEvent)foElem;
					if (se.Trigger != null &&
							se.Trigger.Count > 0 &&
							se.Trigger[0] is TimerEventDetail)
					{
						foType = se.Trigger[0].GetType();
						foElem = se.Trigger[0];
					}
				}
				if (foElem is IntermediateEvent)
				{
					IntermediateEvent se = (IntermediateEvent)foElem;
					if (se.Trigger != null &&
							se.Trigger.Count > 0 &&
							se.Trigger[0] is TimerEventDetail)
					{
						foType = se.Trigger[0].GetType();
						foElem = se.Trigger[0];
					}
				}
			}

			//Gets the extended attributes of the object depending on its type
			PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute[] extendedAttributes = null;
			if (xpdlObject is XPDL.Activity)
			{
				extendedAttributes = ((XPDL.Activity)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is XPDL.ProcessType)
			{
				extendedAttributes = ((XPDL.ProcessType)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is PrireNor.PM.BusinessEntities.XPDL.Lane)
			{
				extendedAttributes = ((PrireNor.PM.BusinessEntities.XPDL.Lane)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is XPDL.PackageType)
			{
				extendedAttributes = ((XPDL.PackageType)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is PrireNor.PM.BusinessEntities.XPDL.Transition)
			{
				extendedAttributes = ((PrireNor.PM.BusinessEntities.XPDL.Transition)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is PrireNor.PM.BusinessEntities.XPDL.MessageFlow)
			{
				extendedAttributes = ((PrireNor.PM.BusinessEntities.XPDL.MessageFlow)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is XPDL.Association)
			{
				extendedAttributes = ((XPDL.Association)xpdlObject).ExtendedAttributes;
			}
			else if (xpdlObject is XPDL.Milestone)
			{
				extendedAttributes = ((XPDL.Milestone)xpdlObject).ExtendedAttributes;
			}

			if (extendedAttributes != null &&
					extendedAttributes.Length > 0)
			{
				//Modeler
				if (_applicationType == ApplicationType.Modeler)
				{
					//To get the properties I have to convert everything into an extended attribute
					System.Reflection.PropertyInfo[] propertyHelps = foType.GetProperties();
					//Loop on properties
					foreach (System.Reflection.PropertyInfo property in propertyHelps)
					{
						// Only properties marked with PropertyAttribute for the Modeler edition
						// are filled; the property name doubles as the extended attribute name to
						// look up.
						PropertyAttribute[] attrs = (PropertyAttribute[])
							property.GetCustomAttributes(typeof(PropertyAttribute), true);
						if (attrs.Length > 0 &&
								attrs[0].ApplicationType == ApplicationType.Modeler)
						{
							//I have to get it first
							var extendedAttribute = GetExtendedAttribute(
								 extendedAttributes, property.Name);
							if (extendedAttribute != null && extendedAttribute.Value != null)
							{
								//Want to set the attribute and its type is BPString
								if (property.PropertyType == typeof(string))
								{
									property.SetValue(foElem, extendedAttribute.Value, null);
								}
								else if (property.PropertyType == typeof(BAVersion))
								{
									if (extendedAttribute.Value != null)
									{
										var version = new BAVersion();
										var strs = extendedAttribute.Value.Split('|');
										if (strs != null && strs.Length > 4)
										{
											// The value is pipe-separated as estimated duration,
											// lower limit, upper limit, active flag and version
											// number; for example "30|10|60|True|2" gives duration
											// 30, limits 10 to 60, active, version "2". Empty
											// numeric fields become 0; a value with fewer
											// than five fields is skipped.
											version.BAEstimatedDuration = !string.IsNullOrEmpty(strs[0]) ? Convert.ToInt32(strs[0]) : 0;
											version.BALowerLimit = !string.IsNullOrEmpty(strs[1]) ? Convert.ToInt32(strs[1]) : 0;
											version.BAUpperLimit = !string.IsNullOrEmpty(strs[2]) ? Convert.ToInt32(strs[2]) : 0;
											// Only the exact text "True" counts as active; "true"
											// or any other text gives false.
											version.BAIsActive = strs[3] == "True" ? true : false;
											version.BANumberVersion = strs[4];

											property.SetValue(foElem, version, null);
										}
									}
									// Skips the remaining type checks for this property once the
									// version has been handled, whether or not a value was set.
									continue;
								}
								else if (property.PropertyType == typeof(Guid))
								{
									Guid id = new Guid(extendedAttribute.Value);
									property.SetValue(foElem, id, null);
								}
								else if (property.PropertyType == typeof(int) || property.PropertyType == typeof(int?))
								{
									property.SetValue(foElem, Convert.ToInt32(extendedAttribute.Value), null);
								}
								else if (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?))
								{
									// Only the exact text "True" sets true; any other value,
									// including "true", sets false.
									property.SetValue(foElem, (extendedAttribute.Value == "True" ? true : false), null);
								}
							}
						}
					}
					//Checking whether it is a subprocess and BASubWorkflowGuid attribute is not null
					if (foElem is SubProcess)
					{
						// Subprocesses re-read the attributes straight from the XPDL activity, so
						// the guid is only taken when the source object is an activity.
						extendedAttributes = null;
						if (xpdlObject is XPDL.Activity)
						{
							extendedAttributes = ((XPDL.Activity)xpdlObject).ExtendedAttributes;
						}
						if (extendedAttributes != null && extendedAttributes.Length > 0)
						{
							var extendedAttribute = GetExtendedAttribute(extendedAttributes, "BASubWorkflowGuid");
							if (extendedAttribute != null && !string.IsNullOrEmpty(extendedAttribute.Value))
							{
								((SubProcess)foElem).BASubWorkflowGuid = new Guid(extendedAttribute.Value);
							}
						}
					}
				}
				else if (_applicationType == ApplicationType.Designer && this._extendedAttributes != null)
				{
					//Importing extended attributes

					//Validating exended attributes persistence exists
					if (!_extendedAttributes.Values.ContainsKey(diagramId))
						_extendedAttributes.Values.Add(diagramId, new DiagramAttributeValues());
					// Makes sure a value container exists for this diagram and element before
					// GetElementValues is read, so later lookups by diagram and element id find an
					// entry.
					if (!_extendedAttributes.Values[diagramId].Contains(foElem.Id))
						_extendedAttributes.Values[diagramId].Add(new ElementAttributeValues(foElem.Id));

					var elemAttributesList = this._extendedAttributes.GetElementValues(foElem.Id);
					//Loop on extended attributes list
					foreach (var extAttr in extendedAttributes)
					{
						//Validate if an extended attribute exists
						var existant = GetExistingImportedAttribute(extAttr, foElem);
						// An attribute definition not already imported is created as short text
						// with a fresh id, and registered once in the shared definitions.
						if (existant == null)
						{
							//Validate extended attribute values dictionary element types

							existant = new ExtendedAttribute<ElementType>();
							existant.AttributeType = BusinessEntities.Documentation.ExtendedAttributeType.ShortText;
							existant.Name = extAttr.Name;
							existant.Id = Guid.NewGuid();

							// Records this element's type on the definition, so the attribute
							// applies to elements of that type.
							this.AddElementTypeToExtendedAttribute(existant, foElem);

							if (!this._extendedAttributes.Definitions.Contains(existant.Id))
								this._extendedAttributes.Definitions.Add(existant);
						}

						// Every XPDL attribute adds one value to the element, linked to its
						// definition by id; the text is copied as it stands.
						ExtendedAttributeValue newElem = new ExtendedAttributeValue();
						newElem.Content = extAttr.Value;
						newElem.ExtendedAttributeId = existant.Id;
						elemAttributesList.Values.Add(newElem);
					}
					// Writes the collected values back onto this diagram's entry for the element.
					this._extendedAttributes.Values[diagramId][foElem.Id].Values = elemAttributesList.Values;
				}
			}
		}

		/// <summary>
		/// Adds the element type of the BPMN element to the extended attribute.
		/// </summary>
		/// <param name="extendedAttribute">The extended attribute.</param>
		/// <param name="bpmnElement">The BPMN element.</param>
		private void AddElementTypeToExtendedAttribute(ExtendedAttribute<ElementType> extendedAttribute, BPMNElement bpmnElement)
		{
			CustomArtifact customArtifact = bpmnElement as CustomArtifact;
			if (customArtifact != null)
			{
				// Custom artifacts are typed by their custom artifact type id rather than by the
				// general element type; each type is added to a definition only once.
				if (!extendedAttribute.ElementTypes.Contains(
					customArtifact.CustomArtifactTypeId))
				{
					//Validate if the new element already exists
					var newItem = this._extendedAttributes.ElementTypes.GetOrCreateItem(customArtifact.CustomArtifactTypeId);
					extendedAttribute.ElementTypes.Add(newItem);
				}
			}
			else
			{
				if (!extendedAttribute.ElementTypes.Contains(bpmnElement.ElementType))
				{
					var newItem = this._extendedAttributes.ElementTypes.GetOrCreateItem(bpmnElement.ElementType);
					extendedAttribute.ElementTypes.Add(newItem);
				}
			}
		}
	}
}
