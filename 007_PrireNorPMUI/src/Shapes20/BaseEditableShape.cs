using System;
using Crainiate.ERM4;
using System.Runtime.Serialization;
using System.Drawing;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// This class represents an editable shape
    /// </summary>
    [Serializable]
    public abstract class BaseEditableShape : ComplexShape, IDisposable
    {
        #region Members

        /// <summary>
        /// Indicates whether the shape is labeled or not.
        /// </summary>
        public abstract bool ShowLabel
        {
            get;
        }

        private bool _isReadOnly = false;

        #endregion

        #region Constructors

		/// <summary>
		/// Base class constructor
		/// </summary>
        protected BaseEditableShape()
            : base()
        {
            // ShowLabel is abstract and is read here while the base constructor runs, so an
            // override must not depend on fields of the derived class, which are not yet set.
            Label = new TextLabel();
            ((TextLabel)Label).Visible = ShowLabel;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected BaseEditableShape(
            SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }

		/// <summary>
		/// Prototype based constructor
		/// </summary>
		/// <param name="prototype"></param>
        protected BaseEditableShape(BaseEditableShape prototype) : base(prototype)
        {
        }

        #endregion

        #region Events

		/// <summary>
		/// Text changed event
		/// </summary>
        public event EventHandler TextChanged;

		/// <summary>
		/// Text changed event's trigger
		/// </summary>
        protected virtual void OnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Properties

		/// <summary>
		/// Text
		/// </summary>
        public virtual string Text
        {
            get 
            { 
                // A shape without a label always reports an empty string, so callers never see
                // null from this getter.
                return ShowLabel ? ((TextLabel)Label).Text : String.Empty; 
            }
            set
            {
                // When ShowLabel is false the assigned value is dropped without error.
                if (ShowLabel)
                {
                    ((TextLabel)Label).Text = value;
                }
            }
        }

		/// <summary>
		/// Returns the Shape's label
		/// </summary>
        public virtual TextLabel TextLabel
        {
            get
            {
                // The handler is removed before it is added so that reading this property many
                // times leaves only one subscription, and TextChanged fires once per label change.
                if (ShowLabel)
                {
                    ((TextLabel)Label).LabelInvalid -= new EventHandler(Label_LabelInvalid);
                    ((TextLabel)Label).LabelInvalid += new EventHandler(Label_LabelInvalid);
                    return Label;
                }
                else
                {
                    // Callers must handle null here, because shapes that hide their label give no
                    // label object.
                    return null;
                }
            }
        }

		/// <summary>
		/// Read only
		/// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }

            set
            {
                // The read-only flags are reapplied only when the value actually changes.
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.UpdateReadOnlyProperties();
                }
            }
        }

        #endregion

        /// <summary>
        /// Restores the shape's colors.
        /// </summary>
        /// <param name="useGradient">True to use gradient, else false.</param>
        public virtual void RestoreColors(bool useGradient)
        {
        }

        public virtual void RestoreTextColor()
        {
        }

        /// <summary>
        /// Sets the given colors.
        /// </summary>
        /// <param name="borderColor">Border color to set.</param>
        /// <param name="backColor">Background color to set.</param>
        /// <param name="useGradient">True to set gradient on, else false.</param>
        public virtual void SetColors(Color borderColor, Color backColor, bool useGradient)
        {
            // The back colour is kept as the gradient colour, so the chosen colour survives even
            // when BackColor is forced to white for a gradient fill.
            BorderColor = borderColor;
            GradientColor = backColor;
            BackColor = useGradient ? Color.White : backColor;
        }

        /// <summary>
        /// Sets the given text color to all shape's labeled elements.
        /// </summary>
        /// <param name="textColor">The text color to set.</param>
        public virtual void SetTextColor(Color textColor)
        {
            ((TextLabel)this.Label).Color = textColor;
        }

		/// <summary>
		/// Updates the read only properties
		/// </summary>
        protected virtual void UpdateReadOnlyProperties()
        {
            // Read-only shapes can be neither moved nor resized; overrides should call this base
            // version to keep that rule.
            AllowMove = !_isReadOnly;
            AllowScale = !_isReadOnly;
        }

        /// <summary>
        /// Populates the serialization info.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #region System events

        /// <summary>
        /// Any invalidation of the label is reported as a text change.
        /// </summary>
        void Label_LabelInvalid(object sender, EventArgs e)
        {
            OnTextChanged();
        }

        #endregion

		#region IDisposable Members

        public virtual void Dispose()
        {
        }

		#endregion
    }
}
