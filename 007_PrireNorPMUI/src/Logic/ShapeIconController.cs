using System;
using System.Drawing;
using System.Linq;

using PrireNor.PM.BusinessEntities.EventArgs;

using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Shapes20;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// The controller that calls all operation on the shapes icons
    /// </summary>
    public class ShapeIconController : IDisposable
    {
        #region Attributes

        private ModelFlowChart _flowChart;
        private BaseShape _oldActiveShape;
        private ShapeIcon _selectedShapeIcon;

        #endregion Attributes

        #region Events

        public event EventHandler<ItemEventArgs<ShapeIcon>> ShapeIconClick;
        public event EventHandler Invalidated;

        protected virtual void OnShapeIconClick(ItemEventArgs<ShapeIcon> args)
        {
            if (ShapeIconClick != null)
            {
                ShapeIconClick(this, args);
            }
        }
        protected virtual void OnInvalidated()
        {
            if (Invalidated != null)
            {
                Invalidated(this, EventArgs.Empty);
            }
        }

        #endregion Events

        #region Constructors

        public ShapeIconController(ModelFlowChart flowChart)
        {
            _flowChart = flowChart;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Method Executes when MouseMove occurs and determines if over a icon and what shape 
        /// to redraw because of this
        /// </summary>
        /// <param name="point"></param>
        public bool IsMouseMove(PointF point)
        {
            // Returns true only when the point lies on an enabled shape's icon; the first hit in
            // render-list order wins and stops the scan.
            bool isOver = false;
            BaseShape currentShape = null;
            ShapeIcon currentIcon = null;

            //Go over all shapes
            foreach (Crainiate.ERM4.Element element in _flowChart.RenderList)
            {
                // Ports resolve to their parent shape, so icons are tested whether the element is
                // the shape itself or one of its ports.
                BaseShape baseShape = GetBaseShape(element);

                //Doesn't have a base shape
                if (baseShape == null)
                    continue;

                //The shape is disabled
                if (!baseShape.IsEnabled)
                    continue;

                //Evaluates the icons
                ShapeIcon[] icons = baseShape.Icons.ToArray();
                // Every icon on this shape other than the hit is reset to Normal, but icons on later
                // shapes keep their previous state.
                foreach(ShapeIcon icon in icons)
                {
                    if (!isOver && icon.Contains(point))
                    {
                        icon.IconState = ShapeIconState.Over;
                        currentShape = baseShape;
                        currentIcon = icon;
                        isOver = true;
                        continue;
                    }
                    else
                        icon.IconState = ShapeIconState.Normal;
                }

                //Breaks if is over shape icon
                if (isOver)
                    break;
            }

            //Saves the priority icon
            _selectedShapeIcon = currentIcon;

            //Determines if is the first
            if (_oldActiveShape!=null )
            {
                //Selects just if not are the same
                if (currentShape != _oldActiveShape)
                {
                    // The previous shape's icons go back to Normal before the reference moves, so
                    // leaving a shape clears its highlight.
                    _oldActiveShape.Icons.SetNormalState();
                    _oldActiveShape = currentShape;
                    // Invalidated fires only when the active shape changes, not on every move over
                    // the same shape.
                    OnInvalidated();                    
                }
            }
            else if (currentShape != null)
            {
                _oldActiveShape = currentShape;
                OnInvalidated();
            }
            // Moving off all icons leaves the old active shape set until another shape becomes
            // active.
            return isOver;
        }

        public bool IsMouseDown(PointF point)
        {            
            // A click counts only after a mouse move has found an icon; without that move this
            // returns false and raises no event.
            if (_selectedShapeIcon != null && _oldActiveShape != null)
            {
                //Sets de shape icon to normal state
                _selectedShapeIcon.IconState = ShapeIconState.Normal;
                
                ItemEventArgs<ShapeIcon> args = new ItemEventArgs<ShapeIcon>();
                args.Item = _selectedShapeIcon;

                // The selected icon is not cleared, so a second click without a mouse move raises
                // the same icon again.
                OnShapeIconClick(args);
                return true;
            }
            return false;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Gets the base shape of a element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private BaseShape GetBaseShape(Crainiate.ERM4.Element element)
        {
            if (element == null)
                return null;

            BaseShape baseShape = element as BaseShape;

            if (baseShape == null)
            {
                Port port = element as Port;
                if (port != null)
                {
                    baseShape = port.Parent as BaseShape;
                }
            }

            return baseShape;
        }

        #endregion Private methods

        #region IDispose

        public void Dispose()
        {
            // Only the chart reference is dropped; event subscribers stay attached and later calls
            // to IsMouseMove will fail.
            _flowChart = null;
        }

        #endregion IDispose
    }
}
