/*
 * Translates BPMN model elements to Visio shape and connector value objects and back, using the
 * Items template collection to look up names in both directions. Outbound, Items is indexed by an
 * element type name or a variant key, and its Target is the master name. Inbound, it is indexed by
 * the master name, and its Target is parsed as an ElementType. Variants such as loops, sub-process
 * kinds, throwing events, gateway markers and default or conditional flows are encoded by choosing
 * a different master on the way out. On the way in they are decoded by comparing the master name
 * with literals. Items must be set before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PrireNor.PM.BusinessEntities.BPMN20;

using System.Web.Services.Protocols;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources;
using PrireNor.PM.Persistence;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.Commons;


using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessEntities.Visio;



using System.Xml.Linq;
using System.IO;
using System.Web.Services;

using System.Security;


using Microsoft.Office.Interop.Visio;



namespace PrireNor.PM.BusinessLogic.Visio.Mappers
{
    public class ShapeMapper
    {
        /// <summary>
        /// Outbound lookups catch nothing, so any exception from a lookup propagates; the two
        /// inbound methods catch NullReferenceException and return null.
        /// </summary>
        public ElementTemplateCollection Items { get; set; }

        /// <summary>
        /// Builds a shape value object from a model element. Geometry is truncated from float to
        /// int, so a width of 80.9 becomes 80. Text comes from the annotation content, the data
        /// store's display name or the element's own display name, and the switch picks the master.
        /// </summary>
        internal ShapeVO ToVisioShape(GraphicalElementBase graphicalElement)
        {
            ShapeVO shapeVO = new ShapeVO();
            shapeVO.Id = graphicalElement.Id.ToString();
            shapeVO.Width = (int)graphicalElement.GraphicalProperties.Size.Width;
            shapeVO.Height = (int)graphicalElement.GraphicalProperties.Size.Height;
            shapeVO.X = (int)graphicalElement.GraphicalProperties.Location.X;
            shapeVO.Y = (int)graphicalElement.GraphicalProperties.Location.Y;
            if (graphicalElement.ElementType == ElementType.TextAnnotation)
            {
                TextAnnotation textAnnotation = (TextAnnotation)graphicalElement;
                shapeVO.Text = textAnnotation.Text.Content;
            }
            else if (graphicalElement.ElementType == ElementType.DataStoreReference)
            {
                DataStoreReference dataStoreReference = (DataStoreReference)graphicalElement;
                // Data store references show the referenced store's name, not their own display
                // name.
                shapeVO.Text = dataStoreReference.DataStore.DisplayName;
            }
            else
            {
                shapeVO.Text = graphicalElement.DisplayName;
            }

            // Shared by the four intermediate event cases: a successful cast to ThrowEvent selects
            // a throwing master, and a catching event falls back to the master named after its
            // type.
            ThrowEvent throwEvent = null;

            switch (graphicalElement.ElementType)
            {
                case ElementType.AbstractTask:
                case ElementType.BusinessRuleTask:
                case ElementType.ManualTask:
                case ElementType.ScriptTask:
                case ElementType.SendTask:
                case ElementType.ServiceTask:
                case ElementType.ReceiveTask:
                case ElementType.UserTask:
                    Task task = (Task)graphicalElement;
                    // The loop type is stored as its enum name, such as "Standard" or
                    // "MultiInstance", the same strings ToGraphicalElementBase compares when
                    // reading back.
                    shapeVO.LoopType = task.LoopType.ToString();
                    // A loop master replaces the type-specific one, so a looping user task and a
                    // looping manual task get the same master; only TaskTypeFormula keeps them
                    // apart.
                    if (task.LoopType == LoopType.MultiInstance)
                    {
                        shapeVO.Master = Items["AbstractTaskMultiInstanceLoop"].Target;
                    }
                    else if (task.LoopType == LoopType.Standard)
                    {
                        shapeVO.Master = Items["AbstractTaskStandardLoop"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    // Every task type in this case group has an entry in TaskTypesFormulas, so
                    // this lookup finds a formula for each of them.
                    shapeVO.TaskTypeFormula = TaskTypesFormulas[graphicalElement.ElementType];
                    break;
                case ElementType.SubProcess:
                    SubProcess adHocSubProcess = (SubProcess)graphicalElement;
                    shapeVO.LoopType = adHocSubProcess.LoopType.ToString();
                    // Checks run in order, so the sub-process kind wins over looping: an ad-hoc
                    // sub-process with a standard loop gets the ad-hoc master and keeps its loop
                    // only in LoopType. Compensation is used only when there is neither a special
                    // kind nor a loop.
                    if (adHocSubProcess.SubProcessType == SubProcessType.AdHoc)
                    {
                        shapeVO.Master = Items["AdHocSubProcess"].Target;
                    }
                    else if (adHocSubProcess.SubProcessType == SubProcessType.Transaction)
                    {
                        shapeVO.Master = Items["TransactionSubProcess"].Target;
                    }
                    else if (adHocSubProcess.LoopType == LoopType.MultiInstance)
                    {
                        shapeVO.Master = Items["SubprocessMultiInstanceLoop"].Target;
                    }
                    else if (adHocSubProcess.LoopType == LoopType.Standard)
                    {
                        shapeVO.Master = Items["SubprocessStandardLoop"].Target;
                    }
                    else if (adHocSubProcess.IsForCompensation)
                    {
                        shapeVO.Master = Items["CompensateSubprocess"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;
                case ElementType.CallActivity:
                    CallActivity callActivity = (CallActivity)graphicalElement;
                    // Call activities always get the same fixed sub-process type formula and share
                    // the sub-process loop masters; without a loop, the call activity's own master
                    // is used.
                    shapeVO.SubprocessTypeFormula = "INDEX(2,Prop.BpmnSubProcessType.Format)";
                    shapeVO.LoopType = callActivity.LoopType.ToString();
                    
                    if (callActivity.LoopType == LoopType.MultiInstance)
                    {
                        shapeVO.Master = Items["SubprocessMultiInstanceLoop"].Target;
                    }
                    else if (callActivity.LoopType == LoopType.Standard)
                    {
                        shapeVO.Master = Items["SubprocessStandardLoop"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;
                case ElementType.ExclusiveGateway:
                    ExclusiveGateway exclusiveGateway = (ExclusiveGateway)graphicalElement;
                    // Gateways with a visible marker get a separate master, which
                    // ToGraphicalElementBase recognises by name to restore MarkerVisible.
                    if (exclusiveGateway.MarkerVisible)
                    {
                        shapeVO.Master = Items["ExclusiveGatewayWithMarker"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;
                case ElementType.LinkIntermediate:
                    throwEvent = graphicalElement as ThrowEvent;
                    if (throwEvent != null)
                    {
                        shapeVO.Master = Items["LinkIntermediateThrow"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;

                case ElementType.SignalIntermediate:
                    throwEvent = graphicalElement as ThrowEvent;
                    if (throwEvent != null)
                    {
                        shapeVO.Master = Items["SignalIntermediateThrow"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;

                case ElementType.MultipleIntermediate:
                    throwEvent = graphicalElement as ThrowEvent;
                    if (throwEvent != null)
                    {
                        shapeVO.Master = Items["MultipleIntermediateThrow"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;
                case ElementType.MessageIntermediate:
                    throwEvent = graphicalElement as ThrowEvent;
                    if (throwEvent != null)
                    {
                        shapeVO.Master = Items["MessageIntermediateThrow"].Target;
                    }
                    else
                    {
                        shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;

                // All other element types use their enum name as the key, so each needs an Items
                // entry of exactly that name.
                default:
                    shapeVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    break;
            }
            return shapeVO;
        }

        /// <summary>
        /// Returns null for anything other than an association, message flow or sequence flow, so
        /// null marks the element as not a connector. No geometry is copied, only id, text and
        /// master.
        /// </summary>
        internal ConnectorVO ToConnectorShape(GraphicalElementBase graphicalElement)
        {
            if (
                   graphicalElement.ElementType != ElementType.Association &&
                   graphicalElement.ElementType != ElementType.MessageFlow &&
                   graphicalElement.ElementType != ElementType.SequenceFlow
                )
            {
                return null;
            }

            ConnectorVO connectorVO = new ConnectorVO();
            connectorVO.Id = graphicalElement.Id.ToString();
            connectorVO.Text = graphicalElement.DisplayName;

            switch (graphicalElement.ElementType)
            {
                case ElementType.SequenceFlow:
                    SequenceFlow sequenceFlow = (SequenceFlow)graphicalElement;
                    // A default flow wins even if it also carries an expression. An expression
                    // counts when its Text is not null, so an empty string still selects the
                    // conditional master.
                    if(sequenceFlow.ConditionType == ConditionType.Default)
                    {
                        connectorVO.Master = Items["DefaultSequenceFlow"].Target;
                    }
                    else if (sequenceFlow.ConditionExpression != null && sequenceFlow.ConditionExpression.Text != null)
                    {
                        connectorVO.Master = Items["SequenceFlowWithExpression"].Target;
                    }
                    else
                    {
                        connectorVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    }
                    break;
                default:
                    connectorVO.Master = Items[graphicalElement.ElementType.ToString()].Target;
                    break;
            }
            return connectorVO;
        }

        /// <summary>
        /// Rebuilds a model element from a shape value object. The master name is looked up in
        /// Items, its Target is parsed as an ElementType, and Options are set from the master name.
        /// The factory then creates the element, and loop, marker, text and geometry are copied
        /// back.
        /// </summary>
        internal GraphicalElementBase ToGraphicalElementBase(ShapeVO shapeVO)
        {
            string sElementType = string.Empty;
            // If the lookup raises NullReferenceException, as when Items or the entry found is
            // null, the shape is skipped with a null result; a Target that is null or empty does
            // the same.
            try
            {
                sElementType = Items[shapeVO.Master].Target;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            if (string.IsNullOrEmpty(sElementType))
            {
                return null;
            }
            // Enum.Parse throws ArgumentException when Target is not an ElementType name, and that
            // is not caught here.
            ElementType elementType = (ElementType)Enum.Parse(typeof(ElementType), sElementType);
            ElementDescriptor elementDescriptor = new ElementDescriptor(elementType);
            switch (elementType)
            {
                // Message and signal catch events merged with their throw types in the BPMN 2.0 ElementType;
                // their case below tells the two apart by master name.
                case ElementType.TimerIntermediate:
                    // Timer intermediates are always created as catching events, whatever the
                    // master.
                    elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                    break;
                case ElementType.MessageIntermediate:
                    // These literal master names must equal the names in the stencil. A renamed
                    // throwing master silently falls into the catch branch.
                    if (shapeVO.Master == "Intermediate (Throwing) Message Event")
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                    }
                    else
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                    }
                    break;
                case ElementType.LinkIntermediate:
                    if (shapeVO.Master == "Intermediate (Throwing) Link Event")
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                    }
                    else
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                    }
                    break;
                case ElementType.SignalIntermediate:
                    if (shapeVO.Master == "Intermediate (Throwing) Signal Event")
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                    }
                    else
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                    }
                    break;
                case ElementType.MultipleIntermediate:
                    if (shapeVO.Master == "Intermediate (Throwing) Multiple Event")
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                    }
                    else
                    {
                        elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                    }
                    break;
                // Compensation start, intermediate and end events are always flagged as throwing.
                case ElementType.CompensationIntermediate:
                case ElementType.CompensationEnd:
                case ElementType.CompensationStart:
                    elementDescriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                    break;
                case ElementType.ParallelMultipleIntermediate:
                    elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                    break;
                // Only the four literal master names set a sub-process option; any other
                // sub-process master leaves Options as the descriptor was constructed.
                case ElementType.SubProcess:
                    if (shapeVO.Master == "Ad-Hoc Collapsed Sub-Process" || shapeVO.Master == "Ad-Hoc Expanded Sub-Process")
                    {
                        elementDescriptor.Options = ElementTypeOptions.AdHocSubProcess;
                    }
                    else if (shapeVO.Master == "Transaction Collapsed Sub-Process" || shapeVO.Master == "Transaction Expanded Sub-Process")
                    {
                        elementDescriptor.Options = ElementTypeOptions.TransactionSubProcess;
                    }
                    break;

            }
            // Flag test that passes when the catch bit is not set. A shape with master
            // "Intermediate (Throwing) Multiple Event" gets the throw option above, reaches here,
            // and is rebuilt as a catching message intermediate event.
            if ((elementDescriptor.Options & ElementTypeOptions.IntermediateEventCatch) != ElementTypeOptions.IntermediateEventCatch)
            {
                if (
                    (elementDescriptor.Type == ElementType.MultipleIntermediate) ||
                    (elementDescriptor.Type == ElementType.ParallelMultipleIntermediate)
                   )
                {
                    elementDescriptor.Type = ElementType.MessageIntermediate;
                    elementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                }
            }
            // The factory builds the element from the descriptor's final Type and Options, so
            // every adjustment above must happen before this call.
            GraphicalElementBase graphicalElement = ElementFactory.GetElementFactory().Create(elementDescriptor);
            switch (graphicalElement.ElementType)
            {
                case ElementType.Participant:
                    Participant participant = (Participant)graphicalElement;
                    // A newly created participant gets one empty lane set added to its process.
                    participant.Process.LaneSets.Add(new LaneSet());
                    break;
                case ElementType.ExclusiveGateway:
                    if (shapeVO.Master == "Exclusive Data Gateway (with Marker)")
                    {
                        ExclusiveGateway exclusiveGateway = (ExclusiveGateway)graphicalElement;
                        exclusiveGateway.MarkerVisible = true;
                    }
                    break;
                case ElementType.AbstractTask:
                case ElementType.ManualTask:
                case ElementType.UserTask:
                case ElementType.ScriptTask:
                case ElementType.ServiceTask:
                case ElementType.ReceiveTask:
                case ElementType.BusinessRuleTask:
                case ElementType.SubProcess:
                case ElementType.CallActivity:
                    Activity activity = (Activity)graphicalElement;
                    // LoopType holds the enum names written by ToVisioShape. Any other value,
                    // including null, leaves the loop type the factory gave, and only then can the
                    // "Compensation Task" master mark the activity for compensation.
                    if (shapeVO.LoopType == "Standard")
                    {
                        activity.LoopType = LoopType.Standard;
                    }
                    else if (shapeVO.LoopType == "MultiInstance")
                    {
                        activity.LoopType = LoopType.MultiInstance;
                    }
                    else if (shapeVO.Master == "Compensation Task")
                    {
                        activity.IsForCompensation = true;
                    }
                    break;
            }
            // Annotations get the text back into their content, as ToVisioShape read it; every
            // other type, data store references included, gets it as its display name.
            if (graphicalElement.ElementType == ElementType.TextAnnotation)
            {
                TextAnnotation textAnnotation = (TextAnnotation)graphicalElement;
                textAnnotation.Text.Content = shapeVO.Text;
            }
            else
            {
                graphicalElement.DisplayName = shapeVO.Text;
            }
            // The int geometry is copied back unchanged as floats, so any axis flip or pin offset
            // applied on import stays in the element.
            graphicalElement.GraphicalProperties.Size = new SizeF((float)shapeVO.Width, (float)shapeVO.Height);
            graphicalElement.GraphicalProperties.Location = new PointF((float)shapeVO.X, (float)shapeVO.Y);
            return graphicalElement;
        }

        /// <summary>
        /// Uses the same lookup and null rules as for shapes, but sets only the display name and,
        /// for sequence flows, the condition type; no geometry is copied.
        /// </summary>
        internal GraphicalElementBase ToConnectorElement(ConnectorVO connectorVO)
        {
            string sElementType = string.Empty;
            try
            {
                sElementType = Items[connectorVO.Master].Target;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            if (string.IsNullOrEmpty(sElementType))
            {
                return null;
            }
            ElementType elementType = (ElementType)Enum.Parse(typeof(ElementType), sElementType);
            ElementDescriptor elementDescriptor = new ElementDescriptor(elementType);
            GraphicalElementBase graphicalElement = ElementFactory.GetElementFactory().Create(elementDescriptor);
            graphicalElement.DisplayName = connectorVO.Text;
            switch (graphicalElement.ElementType)
            {
                case ElementType.SequenceFlow:
                    SequenceFlow sequenceFlow = (SequenceFlow)graphicalElement;
                    // Only these two master names set a condition type; any other sequence flow
                    // master keeps what the factory gave it.
                    if (connectorVO.Master == "Sequence Flow (Default)")
                    {
                        sequenceFlow.ConditionType = ConditionType.Default;
                    }
                    else if (connectorVO.Master == "Sequence Flow (Conditional)")
                    {
                        sequenceFlow.ConditionType = ConditionType.Expression;
                    }
                    break;
            }
            return graphicalElement;
        }

        /// <summary>
        /// Fixed Visio formulas written as a task's TaskTypeFormula; the number in INDEX selects an
        /// entry of the shape's Prop.BpmnTaskType list, and AbstractTask and SendTask are given the
        /// same formula.
        /// </summary>
        private Dictionary<ElementType, string> TaskTypesFormulas = new Dictionary<ElementType, string>()
        {
            {ElementType.AbstractTask, "INDEX(0,Prop.BpmnTaskType.Format)"},
            {ElementType.SendTask, "INDEX(0,Prop.BpmnTaskType.Format)"},
            {ElementType.UserTask, "INDEX(7,Prop.BpmnTaskType.Format)"},
            {ElementType.BusinessRuleTask, "INDEX(3,Prop.BpmnTaskType.Format)"},
            {ElementType.ScriptTask, "INDEX(2,Prop.BpmnTaskType.Format)"},
            {ElementType.ServiceTask, "INDEX(1,Prop.BpmnTaskType.Format)"},
            {ElementType.ManualTask, "INDEX(5,Prop.BpmnTaskType.Format)"},
            {ElementType.ReceiveTask, "INDEX(4,Prop.BpmnTaskType.Format)"},
        };
    }
}
