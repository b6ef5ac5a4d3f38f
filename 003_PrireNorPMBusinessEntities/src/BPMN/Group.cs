using System;
using System.Collections.Generic;
using System.Drawing;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Representa un nuevo objeto de tipo Group
	/// </summary>
	[Serializable]
	public class Group : Artifact
	{
		#region Public Members

		/// <summary>
		/// Gets the type of the artifact.
		/// </summary>
		/// <value>The type of the artifact.</value>
		public override ArtifactType ArtifactType
		{
			get { return ArtifactType.Group; }
		}

		/// <summary>
		/// Category
		/// </summary>
		public Category CategoryRef
		{
			get
			{
				return categoryRef;
			}
			set
			{
				categoryRef = value;
			}
		}
		/// <summary>
		/// Category for the group
		/// </summary>
		private Category categoryRef;
		
		/// <summary>
		/// Element type
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.Group; }
		}

		private List<GraphicalElement> graphicalElements;
		/// <summary>
		/// Gets the graphical elements list.
		/// </summary>
		/// <value>The graphical elements.</value>
		public List<GraphicalElement> GraphicalElements
		{
			get
			{
				return graphicalElements;
			}
			private set
			{
				graphicalElements = value;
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
				// Starting from the base defaults, the group uses a 250x200 grey box.
				GraphicalProperties graphics = base.DefaultGraphicalProperties;
				graphics.Size = new SizeF (250, 200);
				graphics.BorderColor = Color.FromArgb (102, 102, 102);
				graphics.BackgroundColor = Color.FromArgb (240, 240, 240);
				return graphics;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class.
		/// </summary>
		public Group()
		{
			// The list is created here so that it is never null. Its setter is private.
			this.GraphicalElements = new List<GraphicalElement>();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Copias las propiedades de un objeto
		/// </summary>
		/// <param name="obj">Objeto a copiar</param>
		public override void CopyFrom(object obj)
		{
			//Copy base
			base.CopyFrom(obj);

			Group group = obj as Group;
			if (group != null)
			{	
				// Only the category reference is copied. The clone's GraphicalElements list starts
				// empty and is not filled from the source.
				this.categoryRef = group.categoryRef;
			}
		}

		/// <summary>
		/// Clona el objeto
		/// </summary>
		/// <returns>Clon del objeto</returns>
		public override object Clone()
		{
			Group clone = new Group();
			clone.CopyFrom(this);

			return clone;
		}
		#endregion
	}
}
