/*
 * Builds the diagram context-menu system: one UltraToolbarsManager that owns a root popup menu,
 * all the buttons and toggles the menu can offer, and six submenus for loop type, task type,
 * subprocess type, gateway type, event detail and attached events. Each tool is registered in the
 * manager's Tools collection under a key constant, with its caption, small image and tooltip read
 * from resource classes. Clicks on any of them reach one ToolClick handler. The root popup and the
 * six submenus are kept in fields, while every other tool is reachable only through its key in the
 * manager's Tools collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;

using PrireNor.PM.Resources.UI;

namespace PrireNor.PM.UI.Logic
{
	public partial class DiagramMenuManager : IDisposable
	{
		#region Methods

		/// <summary>
		/// Each call builds a brand-new manager and assigns new instances to every field set below,
		/// so the tools and menus from any earlier call are no longer held by this object's fields.
		/// Because it is virtual, a derived manager can add tools of its own; an override that
		/// calls this base method first finds every key below already registered. All keys added
		/// here must be distinct within one manager's Tools collection.
		/// </summary>
		protected virtual void Initialize()
		{
			//Create the ContextMenu
			_contextMenuManager = new UltraToolbarsManager();
			// The style is set on the manager, not on each menu, so the Office2007 look applies to
			// the root popup, every submenu and every tool it owns.
			_contextMenuManager.Style = ToolbarStyle.Office2007;
			// One subscription on the manager covers every tool added below, and any tool added to
			// this manager later. OnContextMenuManagerToolClick therefore receives clicks from all
			// of them and has to tell them apart by the tool key carried in the event arguments.
			_contextMenuManager.ToolClick += new ToolClickEventHandler(OnContextMenuManagerToolClick);
			// The full-menus delay lives on the manager, so the value 2000 is shared by the root
			// popup and all six submenus rather than tuned per menu.
			_contextMenuManager.ShowFullMenusDelay = 2000;

			//Add popup to root
			_contextMenuTool = new PopupMenuTool(ContextMenuKey);
			// With tearaway off, the user cannot drag the root popup off into a floating toolbar,
			// so it stays a transient menu that closes after a choice.
			_contextMenuTool.AllowTearaway = false;
			_contextMenuTool.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// The root popup is itself a tool, stored under ContextMenuKey. Showing the context
			// menu means showing this tool by that key, and its Tools list is still empty when it
			// is added here.
			_contextMenuManager.Tools.Add(_contextMenuTool);

			// Manager-level switch for tooltips. Without it, the ToolTipText values assigned to
			// the tools below would have no effect even though the popups allow tooltips.
			_contextMenuManager.ShowToolTips = true;
			/*
			 * Add all tool keys
			 */
			//Edit text
			var editTextTool = new ButtonTool(EditTextKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.EditText,
							AppearancesSmall =
								{
									Appearance =
										{ Image = PrireNor.PM.Resources.UI.Images.EditText }
								},
							ToolTipText = TooltipInformation.Tooltip_EditText,
						}
				};
			// Every tool follows the same pattern: create it with its key, fill SharedProps, then
			// add it to the manager. SharedProps are common to every instance of a tool with that
			// key, so the caption, image and tooltip set once here apply wherever the tool is
			// later placed. Registering a tool only defines it; it shows in a menu only once an
			// instance is added to a popup's Tools collection by key.
			_contextMenuManager.Tools.Add(editTextTool);

			//Attachments
			var attachmentFileTool = new ButtonTool(AttachFileKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.Messages.AttachFile,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.paperclip } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_Attachment
						}
				};
			// Unlike most captions, which come from MenuStrings, this one is read from the
			// Messages resource class, while its tooltip comes from TooltipInformation like the
			// others.
			_contextMenuManager.Tools.Add(attachmentFileTool);

			//Sub process edit
			var subProcessEditTool = new ButtonTool(EditSubProcessKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.EditSubProcess,
							AppearancesSmall =
								{
									Appearance = {Image = Resources.UI.Images.Edit}
								},
							ToolTipText = TooltipInformation.Tooltip_SubProcess
						}
				};
			// The image here is referenced through the shorter Resources.UI path, which resolves
			// from the PrireNor.PM.UI namespace to the same Images class used elsewhere with the
			// full name.
			_contextMenuManager.Tools.Add(subProcessEditTool);

			//GoToReference
			var goToReferenceTool = new ButtonTool(GoToRefenceKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.GoToTask,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.GoToReference_24 } }
						}
				};
			// Registered under the key constant GoToRefenceKey, spelled as shown, with the
			// GoToTask caption. No tooltip text is assigned, so hovering this entry shows nothing.
			_contextMenuManager.Tools.Add(goToReferenceTool);

			//Expand/Collapse sub process
			var expandCollapseSubProcessTool = new ButtonTool(ExpandCollapseKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.Expand,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.Expand_24 } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_Expand,
						}
				};
			// Caption and image are set once to the Expand resources. The key stays
			// ExpandCollapseKey, so the handler sees the same key whether the entry reads expand
			// or collapse at the time it is clicked.
			_contextMenuManager.Tools.Add(expandCollapseSubProcessTool);

			//Transaction SubProcess
			var isTransactionSubProcessTool = new StateButtonTool(IsATransactionKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsATransaction,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													SubProcess_Transaction_16
										}
								},
							ToolTipText = TooltipInformation.Tooltip_IsAtransaction,
						}
				};
			// This is the first StateButtonTool. Unlike a ButtonTool, it carries a checked state,
			// so the menu can show whether the selected subprocess currently has the transaction
			// property.
			_contextMenuManager.Tools.Add(isTransactionSubProcessTool);

			//AdHoc SubProcess
			var isAdHocSubProcessTool = new StateButtonTool(IsAdHocKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsAdHoc,
							AppearancesSmall =
								{ Appearance = { Image = Resources.UI.Images.AdHoc_Marker_24 } },
							ToolTipText = TooltipInformation.Tooltip_IsAdHoc
						}
				};

			// Second subprocess toggle. It is independent of the transaction toggle above because
			// neither is given an option set, so both can be checked at the same time.
			_contextMenuManager.Tools.Add(isAdHocSubProcessTool);

			//Remove
			var removeTool = new ButtonTool(RemoveKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.Remove,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Remove } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_Remove
						}
				};
			_contextMenuManager.Tools.Add(removeTool);

			//Reverse connector
			var reverseTool = new ButtonTool(ReverseConnectorKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.ReverseConnector,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Reverse_24 } }
						}
				};
			// The reverse-connector button gets a caption and image only. No tooltip text is
			// assigned.
			_contextMenuManager.Tools.Add(reverseTool);

			//IsDefault
			var isDefaultTool = new StateButtonTool(IsDefaultKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsDefaultKey,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.IsDefault_16 } },
							ToolTipText = TooltipInformation.Tooltip_IsDefault
						}
				};
			// Toggle whose checked state reflects a default flag; its image is the 16-pixel
			// variant, unlike the 24-pixel images used by several neighbours.
			_contextMenuManager.Tools.Add(isDefaultTool);

			//Set/Edit condition
			var setConditionTool = new ButtonTool(SetOrEditCondition);
			// Registered with its key alone: no caption, image or tooltip is assigned in
			// SharedProps here, so whatever text this entry displays has to be set on the tool
			// after Initialize.
			_contextMenuManager.Tools.Add(setConditionTool);

			//Clear condition
			var clearConditionTool = new ButtonTool(ClearConditionKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.ClearCondition,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Remove } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_ClearCondition
						}
				};
			_contextMenuManager.Tools.Add(clearConditionTool);

			//Pool properties
			var poolPropertiesTool = new ButtonTool(PoolPropertiesKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.PoolProperties,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.Properties } },
							ToolTipText = TooltipInformation.Tooltip_Properties
						}
				};
			_contextMenuManager.Tools.Add(poolPropertiesTool);

			//Properties
			var propertiesTool = new ButtonTool(PropertiesKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.ElementProperties,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.Properties } },
							ToolTipText = TooltipInformation.Tooltip_Properties
						}
				};
			// General element-properties entry, distinct from the pool entry above only through
			// PropertiesKey and the ElementProperties caption.
			_contextMenuManager.Tools.Add(propertiesTool);

			//Close
			var closeTool = new ButtonTool(CloseKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.Close,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.CloseDocument_24 } }
						}
				};
			// Close is the only one of the three close entries that gets an image. The two
			// registered next have captions only.
			_contextMenuManager.Tools.Add(closeTool);

			//Close all
			var closeAllTool = new ButtonTool(CloseAllKey)
				{ SharedProps = { Caption = PrireNor.PM.Resources.UI.MenuStrings.CloseAll } };
			// Caption-only button; there is no image and no tooltip.
			_contextMenuManager.Tools.Add(closeAllTool);

			//Close all but this tool
			var closeAllButThisTool = new ButtonTool(CloseAllButThisKey)
				{ SharedProps = { Caption = PrireNor.PM.Resources.UI.MenuStrings.CloseAllButThis } };
			// Caption-only button, like close all; it is told apart from it only by
			// CloseAllButThisKey.
			_contextMenuManager.Tools.Add(closeAllButThisTool);

			//GoToParentTool
			var goToParentTool = new ButtonTool(GoToParentKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.GoToParent,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.Card_Previous } }
						}
				};
			// Navigation button with a caption and image but no tooltip text.
			_contextMenuManager.Tools.Add(goToParentTool);

			//IsThrow
			var isThrowTool = new StateButtonTool(IsThrow)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsThrow,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Signal_Throw_16
										}
								},
							ToolTipText = TooltipInformation.Tooltip_IsThrow,
						}
				};
			// The key constant here is IsThrow, without the Key suffix used by the other
			// constants. Its image is the throw-variant signal event image.
			_contextMenuManager.Tools.Add(isThrowTool);

			//Cut
			var diagramCutTool = new ButtonTool(CutKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.Cut,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Cut } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_Cut
						}
				};
			// Cut, copy and paste are registered as ordinary buttons with images and tooltips. Any
			// enabling or disabling based on clipboard or selection state is not set here.
			_contextMenuManager.Tools.Add(diagramCutTool);

			//Copy
			var diagramCopyTool = new ButtonTool(CopyKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.Copy,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Copy } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_Copy
						}
				};
			// Same shape as the cut tool: key, caption, image and tooltip, with no initial enabled
			// state assigned.
			_contextMenuManager.Tools.Add(diagramCopyTool);

			//Paste
			var diagramPasteTool = new ButtonTool(PasteKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.Paste,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Paste } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_Paste
						}
				};
			// Paste is registered like cut and copy. The tool starts in whatever enabled state the
			// library gives a new ButtonTool.
			_contextMenuManager.Tools.Add(diagramPasteTool);

			//Show marker
			var markerStateTool = new StateButtonTool(ShowMarkerKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.ShowMarker,
							AppearancesSmall = { Appearance = { Image =
								PrireNor.PM.Resources.General.ShapeTypeImages.Gateway_Exclusive_Marker_16 } },
							ToolTipText = TooltipInformation.Tooltip_ShowMarker
						}
				};
			// Toggle whose image is the exclusive-gateway marker. Its checked state can mirror
			// whether a gateway's marker is drawn.
			_contextMenuManager.Tools.Add(markerStateTool);

			//Transform to subprocess
            var subProcessTransformTool = new ButtonTool(TrasformToSubProcessKey)
                {
                    SharedProps =
                    {
                        Caption = PrireNor.PM.Resources.UI.MenuStrings.TransformToSubProcess,
								AppearancesSmall = { Appearance = { Image = Resources.General.ShapeTypeImages.SubProcess_16 } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_TransformToSubProcess
                    }
                };
            // Registered under the key constant TrasformToSubProcessKey, spelled as shown. Its
            // indentation differs from the surrounding code but the statements are the same
            // pattern.
            _contextMenuManager.Tools.Add(subProcessTransformTool);

			//Collection state
			var collectionStateTool = new StateButtonTool(IsCollectionKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsCollection,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.IsCollection_24 } },
							ToolTipText = TooltipInformation.Tooltip_IsCollection
						}
				};

			// Collection toggle; its caption and image are reused unchanged by the
			// participant-multiplicity toggle registered next.
			_contextMenuManager.Tools.Add(collectionStateTool);

			//Participant Multiplicty state
			var participantMultiplicityStateTool = new StateButtonTool(ParticipantMultiplicityKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsCollection,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.IsCollection_24 } },
							ToolTipText = TooltipInformation.Tooltip_ParticipantMultiplicity
						}
				};

			// This toggle uses the IsCollection caption and image, the same as the collection
			// toggle above. Only its key and Tooltip_ParticipantMultiplicity differ, so in a menu
			// the two read identically until hovered.
			_contextMenuManager.Tools.Add(participantMultiplicityStateTool);

			//IsEventSubprocess
			var eventSubProcessStateButtonTool = new StateButtonTool(IsEventSubprocessKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.IsEventSubprocess,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													event_subprocess_16
										}
								}
							,ToolTipText = TooltipInformation.Tooltip_EventSubprocess
						}
				};
			// Event-subprocess toggle; the comma before ToolTipText at the start of the line is
			// just object-initializer syntax, and the tooltip is set like the others.
			_contextMenuManager.Tools.Add(eventSubProcessStateButtonTool);

			//None loop type
			var noneLoopToolState = new StateButtonTool(NoneLoopKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.NoneLoop,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Blank_24 } }
						}
				};
			// First of three loop-type toggles. None of them is assigned an OptionSet, so the
			// library does not make them mutually exclusive. Checking one does not uncheck the
			// others unless their states are set explicitly.
			_contextMenuManager.Tools.Add(noneLoopToolState);

			//Standard loop type
			var standarLoopToolState = new StateButtonTool(StandardLoopKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.StandardLoop,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Standard_Loop_24 } },
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.Tooltip_StandardLoopType
						}
				};
			// Standard-loop toggle with its own image and tooltip. Its checked state is
			// independent of the none and multi-instance toggles at this level.
			_contextMenuManager.Tools.Add(standarLoopToolState);

			//MultiInstance loop type
			var multiLoopToolState = new StateButtonTool(MultiInstanceLoopKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.MultiInstanceLoop,
							AppearancesSmall =
								{ Appearance = { Image = Resources.UI.Images.MultiInstance_Loop_24 } },
							ToolTipText = TooltipInformation.Tooltip_MultiLoopType
						}
				};
			// Multi-instance loop toggle. Its Standard_Loop-style image pairing and its tooltip
			// come from the same resource classes as the other two loop entries.
			_contextMenuManager.Tools.Add(multiLoopToolState);

			//Task types
			//Task None
			var taskNoneTypeTool = new ButtonTool(TaskNoneKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_None,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_None_16
										}
								}
						}
				};
			// Task types are plain ButtonTools, not StateButtonTools. They carry no checked state,
			// so the menu shows no mark for the current task type; clicking one only raises
			// ToolClick with its key.
			_contextMenuManager.Tools.Add(taskNoneTypeTool);

			//Task Service
			var taskServiceTypeTool = new ButtonTool(TaskServiceKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_Service,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_Service_16
										}
								}
						}
				};
			// Same pattern as the none task type: key, caption from ShapeTypeStrings and a
			// 16-pixel image from ShapeTypeImages, with no tooltip.
			_contextMenuManager.Tools.Add(taskServiceTypeTool);

			//Task Receive
			var taskReceiveTypeTool = new ButtonTool(TaskReceiveKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_Receive,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_Receive_16
										}
								}
						}
				};
			// Receive task type, registered like the other task-type buttons.
			_contextMenuManager.Tools.Add(taskReceiveTypeTool);

			//Task Send
			var taskSendTypeTool = new ButtonTool(TaskSendKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_Send,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_Send_16
										}
								}
						}
				};
			// Send task type, registered like the other task-type buttons.
			_contextMenuManager.Tools.Add(taskSendTypeTool);

			//Task User
			var taskUserTypeTool = new ButtonTool(TaskUserKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_User,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_User_16
										}
								}
						}
				};
			// User task type, registered like the other task-type buttons.
			_contextMenuManager.Tools.Add(taskUserTypeTool);

			//Task Script
			var taskScriptTypeTool = new ButtonTool(TaskScriptKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_Script,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_Script_16
										}
								}
						}
				};
			// Script task type, registered like the other task-type buttons.
			_contextMenuManager.Tools.Add(taskScriptTypeTool);

			//Task Manual
			var taskManualTypeTool = new ButtonTool(TaskManualKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_Manual,
							AppearancesSmall =
								{
									Appearance =
										{
											Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_Manual_16
										}
								}
						}
				};
			// Manual task type, registered like the other task-type buttons.
			_contextMenuManager.Tools.Add(taskManualTypeTool);

			//Task BusinessRule
			var taskBusinessRuleTypeTool = new ButtonTool(TaskBusinessRuleKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Task_BusinessRule,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Task_BusinessRule_16
										}
								}
						}
				};
			// Business-rule task type; this is the last of the eight task-type buttons registered
			// in a row.
			_contextMenuManager.Tools.Add(taskBusinessRuleTypeTool);

			//SubProcess type
			var subProcessEmbeddedTool = new ButtonTool(SubProcessEmbeddedKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.SubProcess,
							AppearancesSmall =
								{
									Appearance =
										{ Image = PrireNor.PM.Resources.General.ShapeTypeImages.SubProcess_16 }
								}
						}
				};
			// Embedded-subprocess type button; its SubProcess_16 image is reused by the
			// call-activity button registered next.
			_contextMenuManager.Tools.Add(subProcessEmbeddedTool);

            //Call activity type
            var callActivityEmbeddedTool = new ButtonTool(CallActivityKey)
            {
                SharedProps =
                {
                    Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.CallActivity,
                    AppearancesSmall =
                        {
                            Appearance =
                                {
                                    Image = PrireNor.PM.Resources.General.ShapeTypeImages.SubProcess_16
                                }
                        }
                }
            };
            // Call activity shows the same SubProcess_16 image as the subprocess entry above. The
            // two are told apart by caption and by CallActivityKey.
            _contextMenuManager.Tools.Add(callActivityEmbeddedTool);

			//Gateway type
			var gatewayExclusiveTool = new ButtonTool(GatewayExclusiveKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_Exclusive,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Gateway_Exclusive_16
										}
								}
						}
				};
			// First of six gateway-type buttons. Like the task types they are plain buttons with
			// no checked state and no tooltip.
			_contextMenuManager.Tools.Add(gatewayExclusiveTool);

			//Gateway type
			var gatewayEventBasedTool = new ButtonTool(GatewayEventBasedKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_EventBased,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Gateway_EventBased_16
										}
								}
						}
				};

			// Event-based gateway entry; the event-based parallel and event-based exclusive
			// variants follow as separate keys.
			_contextMenuManager.Tools.Add(gatewayEventBasedTool);

			//Gateway type
			var gatewayEventBasedParallelTool = new ButtonTool(GatewayEventBasedParallelKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_EventBasedParallel,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Gateway_EventBased_Parallel_16
										}
								}
						}
				};

			// Event-based parallel gateway variant, registered under its own key.
			_contextMenuManager.Tools.Add(gatewayEventBasedParallelTool);

			//Gateway type
			var gatewayEventBasedExclusiveTool = new ButtonTool(GatewayEventBasedExclusiveKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_EventBasedExclusive,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Gateway_EventBased_Exclusive_16
										}
								}
						}
				};
			_contextMenuManager.Tools.Add(gatewayEventBasedExclusiveTool);

			//Gateway type
			var gatewayInclusiveTool = new ButtonTool(GatewayInclusiveKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_Inclusive,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Gateway_Inclusive_16
										}
								}
						}
				};
			// Inclusive gateway entry, registered like the other gateway-type buttons.
			_contextMenuManager.Tools.Add(gatewayInclusiveTool);

			//Gateway type
			var gatewayComplexTool = new ButtonTool(GatewayComplexKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_Complex,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Gateway_Complex_16
										}
								}
						}
				};
			// Complex gateway entry, registered like the other gateway-type buttons.
			_contextMenuManager.Tools.Add(gatewayComplexTool);

			//Gateway type
			var gatewayParallelTool = new ButtonTool(GatewayParallelKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Gateway_Parallell,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Gateway_Parallel_16
										}
								}
						}
				};
			// The caption resource is named Gateway_Parallell as it stands, while the image is
			// Gateway_Parallel_16. This is the last gateway-type entry.
			_contextMenuManager.Tools.Add(gatewayParallelTool);

			//EventDetail NONE
			var eventDetailNoneTool = new StateButtonTool(NoneEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_None,
						}
				};
			// First of thirteen event-detail toggles, from none through parallel multiple. Each
			// gets only a caption, with no image or tooltip. None has an OptionSet, so keeping
			// exactly one checked depends on setting their checked states explicitly.
			_contextMenuManager.Tools.Add(eventDetailNoneTool);

			//EventDetail Error
			var eventDetailErrorTool = new StateButtonTool(ErrorEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Error,
						}
				};
			// Error event detail, registered as a caption-only toggle like the none entry.
			_contextMenuManager.Tools.Add(eventDetailErrorTool);

			//EventDetail Message
			var eventDetailMessageTool = new StateButtonTool(MessageEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Message,
						}
				};
			_contextMenuManager.Tools.Add(eventDetailMessageTool);

			//EventDetail Conditional
			var eventDetailConditionalTool = new StateButtonTool(ConditionalEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Conditional,
						}
				};
			// Conditional event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailConditionalTool);

			//EventDetail Timer
			var eventDetailTimerTool = new StateButtonTool(TimerEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Timer,
						}
				};
			// Timer event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailTimerTool);

			//EventDetail Cancel
			var eventDetailCancelTool = new StateButtonTool(CancelEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Cancel,
						}
				};
			// Cancel event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailCancelTool);

			//EventDetail Link
			var eventDetailLinkTool = new StateButtonTool(LinkEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Link,
						}
				};
			// Link event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailLinkTool);

			//EventDetail Terminate
			var eventDetailTerminateTool = new StateButtonTool(TerminateEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Terminate,
						}
				};
			// Terminate event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailTerminateTool);

			//EventDetail Compensate
			var eventDetailCompensateTool = new StateButtonTool(CompensateEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Compensate,
						}
				};
			// Compensate event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailCompensateTool);

			//EventDetail Signal
			var eventDetailSignalTool = new StateButtonTool(SignalEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Signal,
						}
				};
			// Signal event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailSignalTool);

			//EventDetail Multiple
			var eventDetailMultipleTool = new StateButtonTool(MultipleEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Multiple,
						}
				};
			// Multiple event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailMultipleTool);

			//EventDetail Escalation
			var eventDetailEscalationTool = new StateButtonTool(EscalationEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Escalation,
						}
				};
			// Escalation event detail, registered as a caption-only toggle.
			_contextMenuManager.Tools.Add(eventDetailEscalationTool);

			//EventDetail Parallel Multiple
			var eventDetailParallelMultipleTool = new StateButtonTool(ParallelMultipleEventDetailKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_ParallelMultiple,
						}
				};

			// Parallel-multiple event detail; this is the last of the thirteen event-detail
			// toggles.
			_contextMenuManager.Tools.Add(eventDetailParallelMultipleTool);

			//Attach message event detail
			var attachMessageEventTool = new ButtonTool(AttachMessageEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Message,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Message_Catch_16
										}
								}
						}
				};
			// First of ten attach-event buttons. Each reuses the Event_ caption of the matching
			// event-detail toggle but is a plain ButtonTool with an intermediate-event image and
			// its own Attach key, so the two sets never share a tool.
			_contextMenuManager.Tools.Add(attachMessageEventTool);

			//Attach timer event detail
			var attachTimerEventTool = new ButtonTool(AttachTimerEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Timer,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.Intermediate_Event_Timer_16
										}
								}
						}
				};
			// Attach-timer button, registered like the attach-message button above.
			_contextMenuManager.Tools.Add(attachTimerEventTool);

			//Attach error event detail
			var attachErrorEventTool = new ButtonTool(AttachErrorEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Error,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Error_16
										}
								}
						}
				};
			// Attach-error button, registered like the other attach-event buttons.
			_contextMenuManager.Tools.Add(attachErrorEventTool);

			//Attach cancel event detail
			var attachCancelEventTool = new ButtonTool(AttachCancelEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Cancel,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Cancel_16
										}
								}
						}
				};
			// Attach-cancel button, registered like the other attach-event buttons.
			_contextMenuManager.Tools.Add(attachCancelEventTool);

			//Attach compensate event detail
			var attachCompensateEventTool = new ButtonTool(AttachCompensateEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Compensate,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Compensate_Catch_16
										}
								}
						}
				};
			// Attach-compensate button; its image is the catch variant of the compensate
			// intermediate event.
			_contextMenuManager.Tools.Add(attachCompensateEventTool);

			//Attach conditional event detail
			var attachConditionalEventTool = new ButtonTool(AttachConditionalEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Conditional,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Conditional_16
										}
								}
						}
				};
			// Attach-conditional button, registered like the other attach-event buttons.
			_contextMenuManager.Tools.Add(attachConditionalEventTool);

			//Attach signal event detail
			var attachSignalEventTool = new ButtonTool(AttachSignalEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Signal,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Signal_Catch_16
										}
								}
						}
				};
			_contextMenuManager.Tools.Add(attachSignalEventTool);

			//Attach multiple event detail
			var attachMultipleEventTool = new ButtonTool(AttachMultipleEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Multiple,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Multiple_Catch_16
										}
								}
						}
				};
			// Attach-multiple button; its image is the catch variant of the multiple intermediate
			// event.
			_contextMenuManager.Tools.Add(attachMultipleEventTool);

			//Attach parallel multiple event detail
			var attachParallelMultipleEventTool = new ButtonTool(AttachParallelMultipleEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_ParallelMultiple,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_ParallelMultiple_16
										}
								}
						}
				};
			// Attach parallel-multiple button, registered like the other attach-event buttons.
			_contextMenuManager.Tools.Add(attachParallelMultipleEventTool);

			//Attach Escalation event detail
			var attachEscalationEventTool = new ButtonTool(AttachEscalationEventKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_Escalation,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Intermediate_Event_Escalation_Catch_16
										}
								}
						}
				};
			// Attach-escalation button; this is the last of the ten attach-event buttons.
			_contextMenuManager.Tools.Add(attachEscalationEventTool);

			//Interrupt/Non-Interrupt
			var interruptEvent = new StateButtonTool(IsNonInterruptingKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.Event_IsNonInterrupting,
							ToolTipText = TooltipInformation.Tooltip_IsNonInterrupting,
						}
				};
			// Toggle for the non-interrupting flag; it has a caption and tooltip but no image. It
			// is the last tool registered before the submenus.
			_contextMenuManager.Tools.Add(interruptEvent);

			/*
			 * Add all menu keys
			 */
			//LoopType menu
			_loopTypeContextMenu = new PopupMenuTool(LoopTypeSubMenuKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.General.ShapeTypeStrings.LoopType,
							AppearancesSmall = { Appearance = { Image = Resources.UI.Images.Standard_Loop_24 } },
							ToolTipText = TooltipInformation.Tooltip_LoopType
						}
				};
			_loopTypeContextMenu.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// The submenu is registered after the tools it is meant to group, but nothing is
			// placed into its Tools list here. When Initialize returns, all six submenus are still
			// empty popups.
			_contextMenuManager.Tools.Add(_loopTypeContextMenu);

			//TaskType menu
			_taskTypeContextMenu = new PopupMenuTool(TaskTypeSubMenuKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.TaskType,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.General.ShapeTypeImages.Task_None_16 } }
						}
				};
			// Task-type submenu; tooltips are enabled even though none of the task-type buttons
			// has ToolTipText.
			_taskTypeContextMenu.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// Stored in _taskTypeContextMenu as well as in the manager, so the submenu can be
			// reached through the field without a key lookup.
			_contextMenuManager.Tools.Add(_taskTypeContextMenu);

			//SubProcess type menu
			_subProcessContextMenu = new PopupMenuTool(SubProcessTypeSubMenuKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.SubProcessType,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.General.ShapeTypeImages.SubProcess_16 } }
						}
				};
			// Subprocess-type submenu tooltips, enabled on its own settings like the other
			// submenus.
			_subProcessContextMenu.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// Kept in _subProcessContextMenu; it shares the SubProcess_16 image with the
			// subprocess and call-activity buttons.
			_contextMenuManager.Tools.Add(_subProcessContextMenu);

			//Gateway type menu
			_gatewayTypeContextMenu = new PopupMenuTool(GatewayTypeSubMenuKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.GatewayType,
							AppearancesSmall =
								{
									Appearance =
										{
											Image =
												PrireNor.PM.Resources.General.ShapeTypeImages.
													Gateway_Exclusive_16
										}
								}
						}
				};
			_gatewayTypeContextMenu.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// Kept in _gatewayTypeContextMenu and registered under GatewayTypeSubMenuKey.
			_contextMenuManager.Tools.Add(_gatewayTypeContextMenu);

			//EventDetail menu
			_eventDetailMenu = new PopupMenuTool(EventDetailSubMenuKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.EventDetail,
						}
				};
			// The event-detail submenu gets a caption only, matching the caption-only toggles it
			// can hold.
			_eventDetailMenu.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// Kept in _eventDetailMenu; this field name, unlike the others, has no Context in it.
			_contextMenuManager.Tools.Add(_eventDetailMenu);

			//AttachEvent menu
			_attachEventMenu = new PopupMenuTool(AttachEventMenuKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.AttachEvent,
							AppearancesSmall =
								{
									Appearance =
										{ Image = PrireNor.PM.Resources.General.ShapeTypeImages.Intermediate_Event_16 }
								}
						}
				};
			// Attach-event submenu, with the generic intermediate-event image, enabled for
			// tooltips like the others.
			_attachEventMenu.Settings.ShowToolTips = Infragistics.Win.DefaultableBoolean.True;
			// Last of the six submenu registrations. The buttons after this point are registered
			// as plain tools, not as submenus.
			_contextMenuManager.Tools.Add(_attachEventMenu);

			//AddToPalette
			var addToPalleteTool = new ButtonTool(AddToPaletteKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.AddToPalette,
							AppearancesSmall =
								{ Appearance = { Image = PrireNor.PM.Resources.UI.Images.AddToPalette16 } },
							ToolTipText = TooltipInformation.Tooltip_AddToPalette
						}
				};
			// Registered after the submenus, which has no effect on menu order: placement and
			// order are decided when tools are added to a popup's Tools list, not by the order of
			// registration here.
			_contextMenuManager.Tools.Add(addToPalleteTool);

			//ResetSize
			var resetSizeTool = new ButtonTool(ResetSizeKey)
				{
					SharedProps =
						{
							Caption  = PrireNor.PM.Resources.UI.MenuStrings.ResetSize,
							AppearancesSmall =
								{ Appearance = {Image = PrireNor.PM.Resources.UI.Images.ResizeSize16}},
							ToolTipText = TooltipInformation.Tooltip_ResetSize
						}
				};
			// Reset-size button; its caption assignment has a doubled space before the equals
			// sign, which has no effect.
			_contextMenuManager.Tools.Add(resetSizeTool);

			//hide border tool
			var hideBorderTool = new ButtonTool(HideBorderKey)
			{
				SharedProps =
				{
					Caption = PrireNor.PM.Resources.UI.MenuStrings.HideBorder,
					ToolTipText = TooltipInformation.Tooltip_HideBorder
				}
			};
			// Hide-border button with caption and tooltip only. Its counterpart, show border, is a
			// separate key and not a toggle.
			_contextMenuManager.Tools.Add(hideBorderTool);

			//Show border tool
			var ShowBorderTool = new ButtonTool(ShowBorderKey)
			{
				SharedProps =
				{
					Caption = PrireNor.PM.Resources.UI.MenuStrings.ShowBorder,
					ToolTipText = TooltipInformation.Tooltip_ShowBorder
				}
			};
			// The local is named ShowBorderTool with a capital letter, but it is used only in this
			// line. Like hide border, it has no image.
			_contextMenuManager.Tools.Add(ShowBorderTool);

			//ElementComments
			var elementCommentsTool = new ButtonTool(ElementCommentsKey)
			{
				SharedProps =
				{
					Caption  = PrireNor.PM.Resources.UI.MenuStrings.ElementComments,
					AppearancesSmall =
						{ Appearance = {Image = PrireNor.PM.Resources.UI.Images.Comments24}},
					ToolTipText = TooltipInformation.Tooltip_ElementComments
				}
			};
			// Element-comments button with a 24-pixel comments image and its own tooltip.
			_contextMenuManager.Tools.Add(elementCommentsTool);

			//BringText
			var bringTextTool = new ButtonTool(BringTextKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.BringText,
							AppearancesSmall =
								{ Appearance = {Image = PrireNor.PM.Resources.UI.Images.BringText}},
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.BringText
						}
				};
			// The tooltip text for this button is read from TooltipInformation.BringText, without
			// the Tooltip_ prefix used by most tooltip resources.
			_contextMenuManager.Tools.Add(bringTextTool);
			//FitToText
			var fitToTextTool = new ButtonTool(FitToTextKey)
				{
					SharedProps =
						{
							Caption = PrireNor.PM.Resources.UI.MenuStrings.FitToText,
							AppearancesSmall =
								{ Appearance = {Image = PrireNor.PM.Resources.UI.Images.FitToText}},
							ToolTipText = PrireNor.PM.Resources.UI.TooltipInformation.FitToText
						}
				};
			// This is the final registration. Its tooltip, like the bring-text one, is read from a
			// TooltipInformation member without the Tooltip_ prefix.
			_contextMenuManager.Tools.Add(fitToTextTool);
		}

		#endregion Methods
	}
}
