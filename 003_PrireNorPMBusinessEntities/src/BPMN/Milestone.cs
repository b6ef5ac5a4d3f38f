using System;
using System.Collections.Generic;
using System.Drawing;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Creates a new Milestone element
	/// (Gets the milestone properties for the current artifact)
	/// </summary>
	[Serializable]
	public class Milestone : Swimlane
	{
		#region Public Members

		/// <summary>
		/// Element type
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.Milestone; }
		}

		/// <summary>
		/// Gets or sets the parent pool.
		/// </summary>
		/// <value>The parent pool.</value>
		private Pool parentPool;
		public Pool ParentPool
		{
			get
			{
				return parentPool;
			}
			set
			{
				parentPool = value;
			}
		}

		/// <summary>
		/// Gets the default graphical properties.
		/// </summary>
		/// <value>The default graphical properties.</value>
		public override GraphicalProperties DefaultGraphicalProperties
		{
			get
			{
				// The base defaults are adjusted by overriding the border, the size of 300x300 and
				// a bold 8-point font.
				GraphicalProperties graphics = base.DefaultGraphicalProperties;
				graphics.BorderColor = Color.FromArgb(80, 80, 80);
				graphics.Size = new SizeF(300, 300);
				graphics.Formatting.Bold = true;
				graphics.Formatting.SizeFont = 8;

				return graphics;
			}
		}

		/// <summary>
		/// Gets the type of the swimlane.
		/// </summary>
		/// <value>The type of the swimlane.</value>
		public override SwimlaneType SwimlaneType
		{
			get
			{
				return SwimlaneType.Milestone;
			}
		}

        #region Additonal Properties for BA Studio Modeler

        private string _baHelpText;
        /// <summary>
        /// HelpText for this state
        /// </summary>
        [Common.Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText
        {
            get { return _baHelpText; }
            set { _baHelpText = value; }
        }

        private int _baType = 0;
        /// <summary>
        /// Show in mobile applications
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAType
        {
            get { return _baType; }
            set { _baType = value; }
        }

        #endregion

        #endregion

        #region Public Methods

		/// <summary>
		/// Gets the elements.
		/// </summary>
		/// <returns>Lista de elementos contenidos en el milestone</returns>
		public List<GraphicalElement> GetElements()
		{
			List<GraphicalElement> result = new List<GraphicalElement>();
			// Without a parent pool the result is always an empty list.
			if (parentPool != null)
			{
				PointF pt;
				foreach (GraphicalElement element in parentPool.ProcessRef.GraphicalElements)
				{
					// The test point is the element's right edge at its vertical centre. For
					// connecting objects that have points, the first point is used instead.
					pt = new PointF(element.GraphicalProperties.Right, element.GraphicalProperties.Center.Y);
					if (element is ConnectingObject && ((ConnectingObject)element).Points.Count > 0) 
						pt = ((ConnectingObject)element).Points[0];
					
					// The point is made relative to the pool, because the milestone rectangle is
					// compared in pool-relative coordinates.
					pt.X -= parentPool.GraphicalProperties.X;
					pt.Y -= parentPool.GraphicalProperties.Y;
					
					if (this.GraphicalProperties.IsPointInRectangle(pt)) 
						result.Add (element);
				}

			}
			return result;
		}

		/// <summary>
		/// Copias las propiedades de un objeto
		/// </summary>
		/// <param name="obj">Objeto a copiar</param>
		public override void CopyFrom(object obj)
		{
			//Copy base
			base.CopyFrom(obj);

			//Validates type of activity
			Milestone milestone = obj as Milestone;
			if (milestone != null)
			{	

				//Copy properties
				this.parentPool = milestone.parentPool;
                
                // BA Studio Proeprties
                _baHelpText = milestone._baHelpText;
                _baType = milestone._baType;
			}
		}

		/// <summary>
		/// Clona el objeto
		/// </summary>
		/// <returns>Clon del objeto</returns>
		public override object Clone()
		{
			Milestone clone = new Milestone();
			clone.CopyFrom(this);

			return clone;
		}
		#endregion
	}
}
