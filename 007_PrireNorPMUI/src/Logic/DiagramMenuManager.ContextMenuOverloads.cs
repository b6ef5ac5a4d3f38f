/*
 * Builds and shows the diagram editor's right-click menus. Each overload records the listener,
 * docks the shared menu manager in it, clears the single shared context tool, adds the tools that
 * fit the situation, then shows the popup. The tool list is rebuilt on every call, so the items
 * from the previous menu never carry over. The tab overloads also read the collaboration lock
 * state and the application type. The subprocess tab overload stores parent references in fields.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using DevComponents.DotNetBar;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace PrireNor.PM.UI.Logic
{
	public partial class DiagramMenuManager : IDisposable
	{
		/// <summary>
		/// Canvas background menu: Paste only when paste data is present, Pool Properties only at
		/// top level (no edited subprocess), then Properties.
		/// </summary>
		public virtual void ShowContextMenu(IMenuListener menuListener)
		{
			this._activeListener = menuListener;
			this._contextMenuManager.DockWithinContainer = (this._activeListener as Control);
			DiagramFlowChart diagramFlowChart = this._activeListener as DiagramFlowChart;
			this.DisableEvents();
			this._contextMenuTool.Tools.Clear();
			if (diagramFlowChart != null && DiagramFlowChart.IsPasteDataPresent)
			{
				this._contextMenuTool.Tools.AddTool(PasteKey);
			}
			if (diagramFlowChart.EditedSubProcess == null)
			{
				this._contextMenuTool.Tools.AddTool(PoolPropertiesKey);
			}
			this._contextMenuTool.Tools.AddTool(PropertiesKey);
			// IsFirstInGroup starts a new group at Properties, setting it apart from the Paste and
			// Pool Properties items above it.
			this._contextMenuTool.Tools[PropertiesKey].InstanceProps.IsFirstInGroup = true;
			// The same Properties tool is relabelled: diagram wording at top level, element
			// wording inside a subprocess.
			if (diagramFlowChart.EditedSubProcess == null)
			{
				this._contextMenuTool.Tools[PropertiesKey].SharedProps.Caption = MenuStrings.DiagramProperties;
			}
			else
			{
				this._contextMenuTool.Tools[PropertiesKey].SharedProps.Caption = MenuStrings.ElementProperties;
			}
			this.EnableEvents();
			this.ShowPopup();
		}

		/// <summary>
		/// Menu for a text label. Nothing is shown unless the listener is a DiagramFlowChart.
		/// </summary>
		public virtual void ShowContextMenu(IMenuListener menuListener, TextShape textShape)
		{
			this._activeListener = menuListener;
			this._contextMenuManager.DockWithinContainer = (this._activeListener as Control);
			DiagramFlowChart diagramFlowChart = this._activeListener as DiagramFlowChart;
			if (diagramFlowChart != null)
			{
				this.DisableEvents();
				this._contextMenuTool.Tools.Clear();
				this._contextMenuTool.Tools.AddTool(FitToTextKey);
				// flag starts true, so a label whose related element is neither a BaseShape nor a
				// ConnectingShape gets only Fit To Text.
				bool flag = true;
				BaseShape baseShape = textShape.RelatedElement as BaseShape;
				if (baseShape != null)
				{
					flag = baseShape.BpmnElement.GraphicalProperties.TextLocation.IsEmpty;
				}
				else
				{
					ConnectingShape connectingShape = textShape.RelatedElement as ConnectingShape;
					if (connectingShape != null)
					{
						flag = connectingShape.BpmnConnectingObject.GraphicalProperties.TextLocation.IsEmpty;
					}
				}
				// Bring Text is offered only when the owner's stored TextLocation is not empty.
				if (!flag)
				{
					this._contextMenuTool.Tools.AddTool(BringTextKey);
				}
				this.EnableEvents();
				this.ShowPopup();
			}
		}

		/// <summary>
		/// Diagram tab header menu, using the project for collaboration and diagram-count checks.
		/// </summary>
		public virtual void ShowContextMenu(IMenuListener menuListener, Control sourceControl, SuperTabItem diagramTab, DiagramModel currentProject)
		{
			this._activeListener = menuListener;
			this._contextMenuManager.DockWithinContainer = (this._activeListener as Control);
			this.DisableEvents();
			this._contextMenuTool.Tools.Clear();
			DiagramFlowChart diagramFlowChart = diagramTab.AttachedControl as DiagramFlowChart;
			if (diagramFlowChart != null)
			{
				// In a collaborative project, Edit Text appears only when the diagram's lock
				// belongs to the current user.
				if (!currentProject.ModelInfo.IsInCollaboration || diagramFlowChart.EditedDiagram.LockInfo.IsLockedToMe())
				{
					this._contextMenuTool.Tools.AddTool(EditTextKey);
					this._contextMenuTool.Tools[EditTextKey].SharedProps.Shortcut = Shortcut.None;
				}
				if (diagramFlowChart.ModelerRuntime.ApplicationType == ApplicationType.Modeler)
				{
					this._contextMenuTool.Tools.AddTool(CloseKey);
					SuperTabControl superTabControl = sourceControl as SuperTabControl;
					// Close All and Close All But This need more than two tabs: three tabs show
					// them, two do not.
					if (superTabControl != null && superTabControl.Tabs.Count > 2)
					{
						this._contextMenuTool.Tools.AddTool(CloseAllKey);
						this._contextMenuTool.Tools.AddTool(CloseAllButThisKey);
					}
					if (diagramFlowChart.EditedSubProcess == null)
					{
						int count = currentProject.Diagrams.Count;
						// Remove needs at least two diagrams. It also needs the project outside
						// collaboration, or the diagram unlocked or locked to the current user. A
						// project with one diagram never offers Remove.
						if (count > 1 && (!currentProject.ModelInfo.IsInCollaboration || !diagramFlowChart.EditedDiagram.LockInfo.IsLocked || diagramFlowChart.EditedDiagram.LockInfo.IsLockedToMe()))
						{
							this._contextMenuTool.Tools.AddTool(RemoveKey);
							this._contextMenuTool.Tools[RemoveKey].SharedProps.ToolTipText = TooltipInformation.Tooltip_RemoveDiagram;
							this._contextMenuTool.Tools[RemoveKey].InstanceProps.IsFirstInGroup = true;
						}
					}
				}
			}
			// The popup opens at sourceControl even when no tools were added.
			this._contextMenuManager.ShowPopup(ContextMenuKey, sourceControl);
			this.EnableEvents();
		}

		/// <summary>
		/// Tab menu for a diagram that is showing a subprocess.
		/// </summary>
		public virtual void ShowContextMenu(IMenuListener menuListener, Control sourceControl, SuperTabItem diagramTab)
		{
			this._activeListener = menuListener;
			this._contextMenuManager.DockWithinContainer = (this._activeListener as Control);
			this._contextMenuTool.Tools.Clear();
			DiagramFlowChart diagramFlowChart = diagramTab.AttachedControl as DiagramFlowChart;
			if (diagramFlowChart != null && diagramFlowChart.EditedSubProcess != null)
			{
				if (diagramFlowChart.EditedSubProcess != null)
				{
					SubProcess parentSubProcess = BPMN20ModelUtil.GetParentSubProcess(diagramFlowChart.EditedDiagram, diagramFlowChart.EditedSubProcess);
					if (parentSubProcess != null)
					{
						// With a parent subprocess, both its id and the diagram id are kept.
						// Otherwise only the diagram id is kept and the element reference is
						// cleared.
						this._referenceElement = new Guid?(parentSubProcess.Id);
						this._referenceDiagram = new Guid?(diagramFlowChart.EditedDiagram.Id);
					}
					else
					{
						this._referenceDiagram = new Guid?(diagramFlowChart.EditedDiagram.Id);
						this._referenceElement = null;
					}
				}
				this._contextMenuTool.Tools.AddTool(GoToParentKey);
				this._contextMenuTool.Tools.AddTool(CloseKey);
			}
			// The popup is skipped when the tab shows no subprocess, because no tools were added.
			if (this._contextMenuTool.Tools.Count > 0)
			{
				this._contextMenuManager.ShowPopup(ContextMenuKey, sourceControl);
			}
		}

		public virtual void ShowContextMenu(IMenuListener menuListener, List<Element> elements)
		{
			this._activeListener = menuListener;
			this._contextMenuManager.DockWithinContainer = (this._activeListener as Control);
			// An empty selection returns after updating the listener and dock container, leaving
			// the previous tool list untouched.
			if (elements.Count == 0)
			{
				return;
			}
			this._contextMenuTool.Tools.Clear();
			this._contextMenuTool.Tools.AddTool(CutKey);
			this._contextMenuTool.Tools.AddTool(CopyKey);
			this.ShowPopup();
		}
	}
}
