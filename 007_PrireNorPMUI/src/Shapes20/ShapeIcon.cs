using System;
using Crainiate.ERM4;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Image = System.Drawing.Image;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Representa un icono que puede mostrar en el borde de una figura con cierta orientación.
	/// </summary>
	public class ShapeIcon : IDisposable
	{
		private Image _image;
		private ShapeIconOrientation _orientation;
		private Shape _shape;
		private string _name;
		private Brush _overBrush = new SolidBrush(Color.FromArgb(255, 247, 159));
		
		/// <summary>
		/// Inicializa una nueva instancia de un icono de figura.
		/// </summary>
		/// <param name="shape">Figura a la que corresponde el icono.</param>
		/// <param name="orientation">Orientación relativa a la figura en la que se muestra.</param>
		/// <param name="image">Imagen asociada.</param>
		/// <param name="name">Nombre del icono.</param>
		public ShapeIcon(Shape shape, ShapeIconOrientation orientation, Image image, string name)
		{
			// The icon is positioned relative to this shape, so it is required up front. The image
			// and name may be null.
			if (shape == null)
			{
				throw new ArgumentNullException("shape", "The shape can't be null for the ShapeIcon");
			}

			this._shape = shape;
			this._orientation = orientation;
			this._image = image;
			this._name = name;
		}

		/// <summary>
		/// Obtiene o establece el estado del icono.
		/// </summary>
		public ShapeIconState IconState { get; set; }

		/// <summary>
		/// Obtiene o establece la imagen asociada al icono.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
			}
		}

		/// <summary>
		/// Obtiene o establece el nombre del icono.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		/// <summary>
		/// Obtiene o establece la orientación del icono respecto a la figura a la que corresponde.
		/// </summary>
		public ShapeIconOrientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		/// <summary>
		/// Obtiene o establece la figura a la que corresponde el icono.
		/// </summary>
		public Shape Shape
		{
			get { return _shape; }
			set { _shape = value; }
		}

		/// <summary>
		/// Retorna la posición del icono respecto a la ubicación de la figura en el diagrama.
		/// </summary>
		private PointF GetIconLocation()
		{
			PointF iconLocation = this.GetLocation();

			// Every case centres the image on an edge or corner point of the shape. With a 16x16
			// image, a shape at (100,50) of size 80x40 and Right orientation, this gives (180-8,
			// 50+20-8) = (172,62).
			float xOffSet = (this._image.Width / 2f);
			float yOffSet = (this._image.Height / 2f);
			switch (_orientation)
			{
				case ShapeIconOrientation.TopLeft:
					iconLocation = new PointF(this._shape.Location.X - xOffSet, this._shape.Location.Y - yOffSet);
					break;
				case ShapeIconOrientation.Top:
					iconLocation = new PointF(this._shape.Location.X + this._shape.Width / 2f - xOffSet, this._shape.Location.Y - yOffSet);
					break;
				case ShapeIconOrientation.TopRight:
					iconLocation = new PointF(this._shape.Location.X + this._shape.Width - xOffSet, this._shape.Location.Y - yOffSet);
					break;
				case ShapeIconOrientation.Left:
					iconLocation = new PointF(this._shape.Location.X - xOffSet, this._shape.Location.Y + this._shape.Height / 2f - yOffSet);
					break;
				case ShapeIconOrientation.BottomLeft:
					iconLocation = new PointF(this._shape.Location.X - xOffSet, this._shape.Location.Y + this._shape.Height - yOffSet);
					break;
				case ShapeIconOrientation.Right:
					iconLocation = new PointF(this._shape.Location.X + this._shape.Width - xOffSet, this._shape.Location.Y + this._shape.Height / 2f - yOffSet);
					break;
				case ShapeIconOrientation.BottomRight:
					iconLocation = new PointF(this._shape.Location.X + this._shape.Width - xOffSet, this._shape.Location.Y + this._shape.Height - yOffSet);
					break;
				case ShapeIconOrientation.Bottom:
					iconLocation = new PointF(this._shape.Location.X + this._shape.Width / 2f - xOffSet, this._shape.Location.Y + this._shape.Height - yOffSet);
					break;
				// Any orientation without a case keeps the value from GetLocation, which is
				// relative to the shape rather than the diagram.
				default:
					break;
			}
			return iconLocation;
		}

		/// <summary>
		/// Retorna la posición del icono dentro del área del mismo (asumiendo que es rectangular).
		/// </summary>
		protected virtual PointF GetLocation()
		{
			float x = 0;
			float y = 0;
			switch (_orientation)
			{
				case ShapeIconOrientation.Left:
					y += this._shape.Height / 2f;
					break;
				case ShapeIconOrientation.Right:
					x += this._shape.Width;
					y += this._shape.Height / 2f;
					break;
				case ShapeIconOrientation.Top:
					x += this._shape.Width / 2f;
					break;
				case ShapeIconOrientation.TopRight:
					x += this._shape.Width;
					break;
				case ShapeIconOrientation.Bottom:
					x += this._shape.Width / 2f;
					y += this._shape.Height;
					break;
				case ShapeIconOrientation.BottomLeft:
					y += this._shape.Height;
					break;
				case ShapeIconOrientation.BottomRight:
					x += this._shape.Width;
					y += this._shape.Height;
					break;
				default:
					break;
			}

			if (this._image != null)
			{
				return new PointF(x - this._image.Width / 2f, y - this._image.Height/ 2f);
			}
			else
			{
				return new PointF(x, y);
			}
		}

		/// <summary>
		/// Dibuja el icono.
		/// </summary>
		/// <param name="graphics">Instancia de <see cref="System.Drawing.Graphics"/> donde dibujar.</param>
		protected internal virtual void Render(Graphics graphics)
		{
			// Without an image there is nothing to draw or highlight.
			if (this._image == null) return;

			PointF location = this.GetLocation();

			// The highlight is filled first so the image is painted over it. It extends one pixel
			// beyond the image on every side.
			if (IconState == ShapeIconState.Over)
			{
				GraphicsPath iconPath = new GraphicsPath();
				ShapeUtil.DrawRoundedRectangle(iconPath, 
					Convert.ToInt32(location.X - 1), Convert.ToInt32(location.Y - 1), 
					this._image.Width + 2, this._image.Height + 2, 0.1f);
				graphics.FillPath(_overBrush, iconPath);
			}
			graphics.DrawImage(this._image, new RectangleF(location,
				new SizeF(this._image.Width, this._image.Height)));
		}

		/// <summary>
		/// Tests against diagram coordinates from GetIconLocation, with edges included. The image
		/// must be set.
		/// </summary>
		public bool Contains(PointF point) 
		{
			PointF location = this.GetIconLocation();
			if (point.X >= location.X && point.X <= location.X + this._image.Width && 
				point.Y >= location.Y && point.Y <= location.Y + this._image.Height)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The icon owns its image and highlight brush and disposes them. The shape is only
		/// released, not disposed.
		/// </summary>
		public virtual void Dispose()
		{
			this._shape = null;
			if (this._image != null)
			{
				this._image.Dispose();
				this._image = null;
			}
			if (this._overBrush != null)
			{
				this._overBrush.Dispose();
				this._overBrush = null;
			}
		}
	}
}
