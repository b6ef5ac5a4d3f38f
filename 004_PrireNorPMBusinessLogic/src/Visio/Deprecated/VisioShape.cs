using System;

using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessEntities.BPMN20;
using System.Drawing;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
	/// <summary>
	/// Represents a shape in a Visio diagram.
	/// </summary>
	public class VisioShape
	{
		#region Fields

		VisioDocument parentDocument;
		VisioDiagram parentDiagram;
		Shape shape;
		ElementType elementType;
		string visioGuid;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the inner visio shape
		/// </summary>
		public Shape Shape
		{
			get { return shape; }
		}

		/// <summary>
		/// Gets or sets the shape's text
		/// </summary>
		public virtual string Text
		{
			get { return this.shape.Text; }
			set { this.shape.Text = value; }
		}

		/// <summary>
		/// Gets or sets the shape's location
		/// </summary>
		public virtual System.Drawing.Point Location
		{
			get
			{
				Cell x = shape.Cells["PinX"];
				Cell y = shape.Cells["PinY"];
				// Pin coordinates are rounded to whole points; a Point has no room for fractions.
				int xValue = x.get_ResultInt(VisUnitCodes.visPoints, 2);
				int yValue = y.get_ResultInt(VisUnitCodes.visPoints, 2);
				return new System.Drawing.Point(xValue, yValue);
			}
			set
			{
				Cell x = Shape.Cells["PinX"];
				Cell y = Shape.Cells["PinY"];
				x.set_ResultFromInt(VisUnitCodes.visPoints, value.X);
				y.set_ResultFromInt(VisUnitCodes.visPoints, value.Y);
			}
		}

		/// <summary>
		/// Gets or sets the shape's size
		/// </summary>
		public virtual System.Drawing.Size Size
		{
			get
			{
				Cell x = this.shape.Cells["Width"];
				Cell y = this.shape.Cells["Height"];
				int xValue = x.get_ResultInt(VisUnitCodes.visPoints, 2);
				int yValue = y.get_ResultInt(VisUnitCodes.visPoints, 2);
				return new System.Drawing.Size(xValue, yValue);
			}
			set
			{
				// Errors setting the size are ignored, so shapes whose size cannot be changed keep
				// their default size.
				try
				{
					Cell x = this.shape.Cells["Width"];
					Cell y = this.shape.Cells["Height"];
					x.set_ResultFromInt(VisUnitCodes.visPoints, value.Width);
					y.set_ResultFromInt(VisUnitCodes.visPoints, value.Height);
				}
				catch
				{
				}
			}
		}

        /// <summary>
        /// Gets the shape's unique identifier
        /// </summary>
        public virtual string VisioGuid
        {
            get
            {
                // Asking for the GUID creates one on the shape if it has none, so the first read
                // changes the document. The value is cached after that.
                if (visioGuid == null)
                {
                    visioGuid = this.shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                }
                return visioGuid;
            }
        }

		/// <summary>
		/// Gets or sets the shape's element
		/// </summary>
		public virtual ElementType ElementType
		{
			get { return elementType; }
			set { elementType = value; }
		}

		#region Document / Diagram

		/// <summary>
		/// Gets the document where the shape belongs to.
		/// </summary>
		public VisioDocument ParentDocument
		{
			get { return parentDocument; }
			set { parentDocument = value; }
		}

		/// <summary>
		/// Gets the diagram where the shape belongs to.
		/// </summary>
		public VisioDiagram ParentDiagram
		{
			get { return parentDiagram; }
			set { parentDiagram = value; }
		}

		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new VisioShape instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shape">Inner Shape (Visio shape)</param>
		public VisioShape(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape)
		{
			// The diagram is not checked here, but the constructors that drop a master need it for
			// its Page.
			if (parentDocument == null)
			{
				throw new VisioException(VisioExceptionType.VisioDocumentNotSet);
			}

			if (shape == null)
			{
				throw new VisioException(VisioExceptionType.VisioShapeNotSet);
			}

			this.parentDocument = parentDocument;
			this.parentDiagram = parentDiagram;
			this.shape = shape;
		}

		/// <summary>
		/// Creates a new VisioShape instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shape">VisioShape (Visio shape)</param>
		/// <param name="elementType">Element type</param>
		public VisioShape(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape, ElementType elementType)
		{
			if (parentDocument == null)
			{
				throw new VisioException(VisioExceptionType.VisioDocumentNotSet);
			}

			if (shape == null)
			{
				throw new VisioException(VisioExceptionType.VisioShapeNotSet);
			}

			this.parentDocument = parentDocument;
			this.parentDiagram = parentDiagram;
			this.shape = shape;
			this.elementType = elementType;
		}

		/// <summary>
		/// Creates a new VisioShape instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shapeMaster">Shape master to use to create the new shape.</param>
		/// <param name="text">Initial text for the shape</param>
		/// <param name="location">placement coordinate for the shape</param>
		public VisioShape(VisioDocument parentDocument, VisioDiagram parentDiagram, Master shapeMaster, string text, System.Drawing.Point location)
		{
			if (parentDocument == null)
			{
				throw new VisioException(VisioExceptionType.VisioDocumentNotSet);
			}

			if (shapeMaster == null)
			{
				throw new VisioException(VisioExceptionType.VisioShapeNotFound);
			}

			this.parentDocument = parentDocument;
			this.parentDiagram = parentDiagram;
			// The shape is dropped at (1,1) in page units and moved afterwards; the Location
			// setter is virtual, so subclasses decide which coordinates are applied.
			this.shape = parentDiagram.Page.Drop(shapeMaster, 1, 1);
			this.shape.Text = text;
			this.Location = location;
		}

		/// <summary>
		/// Creates a new VisioShape instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shapeMaster">Shape master to use to create the new shape.</param>
		/// <param name="text">Initial text for the shape</param>
		/// <param name="location">placement coordinates for the shape</param>
		/// <param name="size">size of the shape</param>
		public VisioShape(VisioDocument parentDocument, VisioDiagram parentDiagram, Master shapeMaster, string text, System.Drawing.Point location, System.Drawing.Size size)
		{
			if (parentDocument == null)
			{
				throw new VisioException(VisioExceptionType.VisioDocumentNotSet);
			}

			if (shapeMaster == null)
			{
				throw new VisioException(VisioExceptionType.VisioShapeNotFound);
			}

			this.parentDocument = parentDocument;
			this.parentDiagram = parentDiagram;
			this.shape = parentDiagram.Page.Drop(shapeMaster, 1, 1);
			try
			{
				// Errors setting the text are ignored so a shape that rejects text is still placed
				// and sized.
				this.shape.Text = text;
			}
			catch
			{
			}

			this.Location = location;
			this.Size = size;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the element descriptor based on the Visio shape.
		/// </summary>
		/// <returns>Descriptor for the Element</returns>
		public BusinessEntities.BPMN20.ElementDescriptor GetGraphicalElementDescriptor()
		{
			BusinessEntities.BPMN20.ElementDescriptor element = new BusinessEntities.BPMN20.ElementDescriptor();

			element.Type = this.elementType;

			// Types not listed here keep the descriptor's default Options.
			switch (element.Type)
			{
				case ElementType.PoolElement:
				case ElementType.PoolPubElement:
				case ElementType.PoolPvtElement:
					element.Options = ElementTypeOptions.Container;
					break;
				case ElementType.LaneElement:
				case ElementType.LanePubElement:
				case ElementType.LanePvtElement:
				case ElementType.DataObject:
				case ElementType.Activity:
				case ElementType.GroupElement:
				case ElementType.Artifact_TextAnnotation:
				case ElementType.SwimLane:
					element.Options = ElementTypeOptions.Moveable;
					break;
				case ElementType.SequenceFlow:
				case ElementType.MessageFlow:
					element.Options = ElementTypeOptions.ConnectionLine;
					break;
			}

			return element;
		}

		#endregion


	}
}
