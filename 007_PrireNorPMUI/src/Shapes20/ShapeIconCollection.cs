using System;
using System.Collections.Generic;
using Crainiate.ERM4;
using System.Drawing;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Representa una colección de iconos asociados a una figura.
	/// </summary>
	public class ShapeIconCollection : IDisposable
	{
		private Shape _shape;
		/// <summary>
		/// One slot per orientation, indexed by the enum's integer value. Orientation values must
		/// therefore lie in 0..7, or indexing throws IndexOutOfRangeException.
		/// </summary>
		ShapeIcon[] _icons = new ShapeIcon[8];

		/// <summary>
		/// Inicializa una nueva instancia de una colección de iconos para una figura en específico.
		/// </summary>
		public ShapeIconCollection(Shape shape)
		{
			this._shape = shape;
		}

		/// <summary>
		/// Obtiene el icono para la figura en la orientación establecida.
		/// </summary>
		/// <param name="orientation">Orientación para la que se busca.</param>
		public ShapeIcon this[ShapeIconOrientation orientation]
		{
			get
			{
				int pos = (int)orientation;
				if (this._icons[pos] != null)
				{
					return this._icons[pos];
				}
				return null;
			}
		}

		/// <summary>
		/// Obtiene la cantidad de icónos asociados a una figura.
		/// </summary>
		public int Count
		{
			get
			{
				// Counts only the occupied slots, so it is the number of icons added.
				int count = 0;
				for (int i = 0; i < _icons.Length; i++)
				{
					if (_icons[i] != null)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Dibuja los iconos de la colección.
		/// </summary>
		/// <param name="graphics">Generador de gráficos.</param>
		internal void Render(Graphics graphics)
		{
			// Draws in slot order, so a later orientation paints over an earlier one where they
			// overlap.
			for (int i = 0; i < 8; i++)
			{
				if (this._icons[i] != null)
				{
					this._icons[i].Render(graphics);
				}
			}
		}

		/// <summary>
		/// Adiciona un icono a la colección.
		/// </summary>
		/// <param name="icon">Icono a añadir.</param>
		public void Add(ShapeIcon icon)
		{
			// At most one icon is kept per orientation. Adding to an occupied slot replaces the
			// previous icon without disposing it.
			int pos = (int)icon.Orientation;
			this._icons[pos] = icon;
		}

		public ShapeIcon GetShapeIcon(ShapeIconOrientation orientation)
		{
			foreach (var item in this._icons)
			{
				if (item != null && item.Orientation == orientation)
				{
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Elimina todo los elementos de la colección.
		/// </summary>
		public void Clear()
		{
			// Only drops references; the removed icons are not disposed.
			for (int i = 0; i < this._icons.Length; i++)
			{
				this._icons[i] = null;
			}
		}

		/// <summary>
		/// Establece el estado de botón dibujado.
		/// </summary>
		public void SetNormalState()
		{
			for (int i = 0; i < this._icons.Length; i++)
			{
				if (this._icons[i] != null)
				{
					this._icons[i].IconState = ShapeIconState.Normal;
				}
			}
		}

		/// <summary>
		/// Elimina el icono para la figura en la orientación especificada.
		/// </summary>
		/// <param name="orientation">Orientación para el que se desea eliminar el icono.</param>
		public void Remove(ShapeIconOrientation orientation)
		{
			int pos = (int)orientation;
			// The removed icon is not disposed, so its image and brush stay with the caller.
			this._icons[pos] = null;
		}

		/// <summary>
		/// Obtiene un arreglo con los iconos contenidos.
		/// </summary>
		/// <returns>El arreglo con los elementos contenidos<see cref="ShapeIcon"/>.</returns>
		public ShapeIcon[] ToArray()
		{
			// Empty slots are skipped, so the result can hold 0 to 8 icons in orientation order.
			List<ShapeIcon> icons = new List<ShapeIcon>();
			for (int i = 0; i < _icons.Length; ++i)
			{
				if (this._icons[i] != null)
				{
					icons.Add(_icons[i]);
				}
			}
			return icons.ToArray();
		}

		public virtual void Dispose()
		{
			// Disposes every icon held. After this the slot array is null, so any further use of
			// the collection throws.
			this._shape = null;
			for (int i = 0; i < this._icons.Length; i++)
			{
				if (this._icons[i] != null)
				{
					this._icons[i].Dispose();
					this._icons[i] = null;
				}
			}
			this._icons = null;
		}
	}
}
