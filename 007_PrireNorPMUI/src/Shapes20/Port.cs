using System;
using System.Collections.Generic;
using Crainiate.ERM4;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Represents a connection points on a shape.
	/// </summary>
    [Serializable]
    public class Port : Crainiate.ERM4.Port, ISerializable
    {

        private Pen pen;

		#region CONSTRUCTORS
		
		/// <summary>
		/// Creates a new instance of Port.
		/// </summary>
        /// <param name="prototype">The <see cref="Port"/> to copy.</param>
		public Port(Port prototype) : base(prototype)
		{
			this.OnInitialize();
				
		}

		/// <summary>
		/// Creates a new instance of Port.
		/// </summary>
		/// <param name="Percent">The position of the Port (0-1).</param>
		public Port(float percent) : base(percent)
		{
			this.OnInitialize();			
		}

		/// <summary>
		/// Creates a new instance of port.
		/// </summary>
		/// <param name="orientation">The orientation of the Port.</param>
		/// <param name="percent">The position of the port (0-1).</param>
		public Port(PortOrientation orientation, float percent) : base(orientation, percent)
		{
			this.OnInitialize();
		}

		public Port(PortOrientation orientation) :
            base(orientation)
		{
			this.OnInitialize();
		}
		#endregion

		/// <summary>
		/// Defines the deserialization constructor.
		/// </summary>
		protected Port(SerializationInfo info, StreamingContext context) : base(info, context)
		{			
			this.OnInitialize();
		}
		
		/// <summary>
		/// Called after the constructor to setup the default style.
		/// </summary>
		protected virtual void OnInitialize() 
		{
			//Do not allow moving
            this.AllowMove = false;

			//Configure the default border and background.
            this.Width = 5;
            this.Height = 5;
            // Each port owns its Pen, and it is not disposed by the code shown.
            pen = new Pen(Color.LightGreen, 3.0f);
			// Ports cannot be dragged and use a fixed 5 by 5 decorator style, set again after
			// every constructor including deserialization and cloning.
			this.Alignment = PortAlignment.Half;
			this.Style = PortStyle.Decorator;
		}

        /// <summary>
        /// Renders the ports on the shapes.
        /// </summary>
        protected override void Render(Graphics graphics, IRender render)
        {
			// this is what changes the visibility of the ports.
        }

       /// <summary>
        /// Renders the ports on the shapes.
       /// </summary>
        protected override void RenderHighlight(Graphics graphics, IRender render, IRenderDesign renderDesign)
        {
            // A zero miter limit is written on the shared Component.Instance.HighlightPen, so it
            // affects every user of that pen, not only this port.
            Component.Instance.HighlightPen.MiterLimit = 0.0f;
            base.RenderHighlight(graphics, render, renderDesign);
            // The green ring is drawn after the base highlight so it lies on top; the 9 by 9 box
            // at -4,-4 centres it on the port origin.
            graphics.DrawEllipse(pen, -4, -4, 9, 9);
        }

		/// <summary>
		/// Provides a serialization method for the connection. Do not call directly.
		/// </summary>
		/// <param name="info">The serialization instance.</param>
		/// <param name="context">The streaming context to ues.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context){

			// Only base state is serialized; the pen and style are rebuilt by OnInitialize in the
			// deserialization constructor.
			base.GetObjectData (info, context);
		}

        public override object Clone()
        {
            // Cloning goes through the copy constructor, so the copy gets a fresh pen and default
            // style.
            return new Port(this);
        }
    }
    /// <summary>
    /// Compares two Porst to order them according to its Percent property
    /// </summary>
    public class PortComparer : IComparer<Port>, System.Collections.IComparer
    {
        #region IComparer<Port> Members

        /// <summary>
        /// Initializes a new instance of <see cref="PortComparer"/> class.
        /// </summary>
        public PortComparer()
        { }

        #endregion

        #region IComparer Members

        /// <summary>
        /// Compares two Ports
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>Compares two Porst to order them according to its Percent property</returns>
        public int Compare(object x, object y)
        {
            // Non-Port or null arguments compare as equal (0) rather than throwing, so mixed
            // collections sort without error.
            Port objPortX = x as Port;
            Port objPortY = y as Port;

            if (objPortX == null || objPortY == null)
                return 0;
            
            if( objPortX.Percent < objPortY.Percent)
                return - 1;
             else  if(objPortX.Percent > objPortY.Percent)
                return 1;

            return 0;
        }

        #endregion

        #region IComparer<Port> Members

        /// <summary>
        /// Unlike the object overload, this one has no null check and throws on a null port.
        /// </summary>
        public int Compare(Port x, Port y)
        {
            // Ordering is by Percent ascending; equal Percent returns 0, so sort order between
            // such ports is not fixed.
            if (x.Percent < y.Percent)
                return -1;
            else if (x.Percent > y.Percent)
                return 1;

            return 0;
        }

        #endregion
    }
}
