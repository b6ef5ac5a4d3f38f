using System;
using Crainiate.ERM4;
using PrireNor.PM.BusinessEntities.BPMN20;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
using PrireNor.PM.BusinessLogic.General;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Permite crear objetos de tipo <see cref="PrireNor.PM.UI.Shapes20.BaseShape"/>.
	/// </summary>
	public class ShapeFactory : IShapeFactory
	{
		/// <summary>
		/// Manager for all BPMN elements
		/// </summary>
		public IElementConfigurationManager BpmnElementDefaultSizeManager { get; set; }

		#region Constructors

		/// <summary>
		/// Inicializa una nueva instancia de un  <see cref="PrireNor.PM.UI.Shapes20.ShapeFactory"/>.
		/// </summary>
		public ShapeFactory()
		{
		}

		#endregion Constructors

		#region IShapeFactory Members

		/// <summary>
		/// Crea y devuelve un elemento de acuerdo a un tipo.
		/// </summary>
		/// <param name="bpmnElementType">Tipo del elemento que debe crearse.</param>
		/// <returns>El elemento creado.</returns>
		public virtual Element Create(ElementDescriptor bpmnElementType)
		{
			Element result = null;

			// Element types without a case leave the result null, and null is returned.
			switch (bpmnElementType.Type)
			{
				case ElementType.DataObject:
					result = new DataObjectShape(bpmnElementType);
					break;
				case ElementType.DataStoreReference:
					result = new DataStoreShape(bpmnElementType);
					break;
				case ElementType.Lane:
					result = new LaneShape(bpmnElementType);
					break;
				case ElementType.Participant:
					result = new ParticipantShape(bpmnElementType);
					break;
				case ElementType.Milestone:
					result = new MilestoneShape(bpmnElementType);
					break;
				case ElementType.SubProcess:
					result = new SubProcessShape(bpmnElementType);
					break;
				// A call activity is drawn with the same shape class as a subprocess.
				case ElementType.CallActivity:
					result = new SubProcessShape(bpmnElementType);
					break;
				case ElementType.BusinessRuleTask:
				case ElementType.ManualTask:
				case ElementType.ReceiveTask:
				case ElementType.ScriptTask:
				case ElementType.SendTask:
				case ElementType.ServiceTask:
				case ElementType.AbstractTask:
				case ElementType.UserTask:
					result = new TaskShape(bpmnElementType);
					break;
				case ElementType.TextAnnotation:	
					result = new TextAnnotationShape(bpmnElementType);
					break;
				case ElementType.Group:
					result = new GroupShape(bpmnElementType);
					break;
				case ElementType.CustomArtifact:
					result = new CustomArtifactShape(bpmnElementType);
					break;
				case ElementType.FormattedTextArtifact:
					result = new FormattedTextArtifactShape(bpmnElementType);
					break;
				case ElementType.HeaderArtifact:
					result = new HeaderArtifactShape(bpmnElementType);
					break;
				case ElementType.ImageArtifact:
					result = new ImageArtifactShape(bpmnElementType);
					break;
				case ElementType.ComplexGateway:
				case ElementType.EventBasedGateway:
				case ElementType.ExclusiveGateway:
				case ElementType.InclusiveGateway:
				case ElementType.ParallelGateway:
				case ElementType.EventBasedGatewayParallel:
				case ElementType.EventBasedGatewayExclusive:
					result = new GatewayShape(bpmnElementType);
					break;
				// The pie menu's plain gateway, event and end event are the stencil's main ones: a
				// data-based gateway, a none intermediate event and a none end event.
				case ElementType.Gateway:
					result = new GatewayShape(new ElementDescriptor { Type = ElementType.ExclusiveGateway });
					break;
				case ElementType.GenericEvent:
					result = new EventShape(new ElementDescriptor { Type = ElementType.NoneIntermediate, Options = bpmnElementType.Options });
					break;
				case ElementType.EndEvent:
					result = new EventShape(new ElementDescriptor { Type = ElementType.NoneEnd });
					break;
				// The stencil's start, intermediate and end events that EventShape draws.
				case ElementType.NoneStart:
				case ElementType.MessageStart:
				case ElementType.TimerStart:
				case ElementType.EscalationStart:
				case ElementType.ConditionalStart:
				case ElementType.SignalStart:
				case ElementType.MultipleStart:
				case ElementType.NoneIntermediate:
				case ElementType.EscalationIntermediate:
				case ElementType.NoneEnd:
				case ElementType.EscalationEnd:
				case ElementType.SequenceEvent:	
				case ElementType.CancelIntermediate:
				case ElementType.CompensationIntermediate:
				case ElementType.ErrorIntermediate:
				case ElementType.BoundaryEvent:
				case ElementType.LinkIntermediate:
				case ElementType.MessageIntermediate:
				case ElementType.MultipleIntermediate:
				case ElementType.SignalIntermediate:
				case ElementType.TimerIntermediate:
				case ElementType.IntermediateEvent:
				case ElementType.CatchOptionalEvent:
				case ElementType.ParallelMultipleIntermediate:
				case ElementType.CancelEnd:
				case ElementType.CompensationEnd:
				case ElementType.ErrorEnd:
				case ElementType.MessageEnd:
				case ElementType.MultipleEnd:
				case ElementType.SignalEnd:
				case ElementType.TerminateEnd:
					result = new EventShape(bpmnElementType);
					break;
				case ElementType.Association:
				case ElementType.MessageFlow:
				case ElementType.SequenceFlow:
				case ElementType.Connection:
					// Connector kinds build a ConnectingShape from the type alone, not from the
					// descriptor.
					result = new ConnectingShape(bpmnElementType.Type);
					break;
                default:
                    break;
			}

			// Assign bpmn element sizes
			if (this.BpmnElementDefaultSizeManager != null)
			{
				BaseShape shape = result as BaseShape;

				if (shape != null)
				{
					// Set the Size
					
					shape.BpmnElement.GraphicalProperties.Size =
						this.BpmnElementDefaultSizeManager.GetDefaultElementSize(shape.BpmnElement);
						
					shape.Size = shape.BpmnElement.GraphicalProperties.Size;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Crea y devuelve un elemento de acuerdo a un tipo.
		/// </summary>
		/// <param name="graphicalElement">Elemento gráfico para el que debe crearse la figura.</param>
		/// <returns>El elemento creado.</returns>
		public virtual BaseShape Create(GraphicalElementBase graphicalElement)
		{
			BaseShape result = null;

			// Type checks on Task, SubProcess, CallActivity, Event and Gateway come before the
			// ElementType comparisons. A subclass of these is therefore matched by its base type
			// first.
			if (graphicalElement is Task)
			{
				result = new TaskShape((Task) graphicalElement);
			}
			else if (graphicalElement is SubProcess)
			{
				result = new SubProcessShape((SubProcess) graphicalElement);
			}
			else if (graphicalElement is CallActivity)
			{
				result = new SubProcessShape((CallActivity) graphicalElement);
			}
			else if (graphicalElement is Event)
			{
				result = new EventShape((Event) graphicalElement);
			}
			else if (graphicalElement is Gateway)
			{
				result = new GatewayShape((Gateway) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.DataObject)
			{
				// The casts assume the ElementType value matches the runtime class. A mismatch
				// throws InvalidCastException.
				result = new DataObjectShape((DataObject) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.DataStoreReference)
			{
				result = new DataStoreShape((DataStoreReference) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.Group)
			{
				result = new GroupShape((Group) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.TextAnnotation)
			{
				result = new TextAnnotationShape((TextAnnotation) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.ImageArtifact)
			{
				result = new ImageArtifactShape((ImageArtifact) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.HeaderArtifact)
			{
				result = new HeaderArtifactShape((HeaderArtifact) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.FormattedTextArtifact)
			{
				result = new FormattedTextArtifactShape((FormattedTextArtifact) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.CustomArtifact)
			{
				result = new CustomArtifactShape((CustomArtifact) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.Participant)
			{
				result = new ParticipantShape((Participant) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.Lane)
			{
				result = new LaneShape((Lane) graphicalElement);
			}
			else if (graphicalElement.ElementType == ElementType.Milestone)
			{
				result = new MilestoneShape((Milestone) graphicalElement);
			}

			// Null when the element matches none of the kinds above, for example a connector.
			return result;
		}

		/// <summary>
		/// Crea y devuelve un elemento de acuerdo a un tipo.
		/// </summary>
		/// <param name="connectingObjectType">Tipo del elemento que debe crearse.</param>
		/// <returns>El elemento creado.</returns>
		public virtual ConnectingShape Create(ConnectingObjectType connectingObjectType)
		{
			return new ConnectingShape(connectingObjectType);
		}
		
		/// <summary>
		/// Crea y devuelve un elemento de acuerdo a un tipo.
		/// </summary>
		/// <param name="elementType">Tipo del elemento que debe crearse.</param>
		/// <returns>El elemento creado.</returns>
		public virtual ConnectingShape Create(ElementType elementType)
		{
			return new ConnectingShape(elementType);
		}

		/// <summary>
		/// Crea y devuelve un elemento de acuerdo a un tipo.
		/// </summary>
		/// <param name="connectingObject">Objeto de conexión para el que debe crearse la figura.</param>
		/// <returns>El elemento creado.</returns>
		public virtual ConnectingShape Create(IConnectingObject connectingObject)
		{
			// Only sequence flows and associations that start at a boundary event get the
			// event-aware connector. All other connecting objects get a plain ConnectingShape.
			if (connectingObject is SequenceFlow || connectingObject is Association)
			{
				if (connectingObject.Source is BoundaryEvent)
				{
					BoundaryEvent boundaryEvent = (BoundaryEvent)connectingObject.Source;
					return new ConnectingEventShape(connectingObject) { BpmnEvent = boundaryEvent };
				}
			}

			return new ConnectingShape(connectingObject);
		}
		#endregion
	}
}
