/*
 * Event data that carries one LaneShape; with the parameterless constructor it stays null until
 * the property is assigned.
 */
using System;

namespace PrireNor.PM.UI.Shapes20
{
    public class LaneShapeEventArgs : EventArgs
    {
        private LaneShape _laneShape;

        public LaneShapeEventArgs()
        {

        }

        public LaneShapeEventArgs(LaneShape laneShape)
        {
            this._laneShape = laneShape;
        }

        public LaneShape LaneShape
        {
            get { return _laneShape; }
            set { _laneShape = value; }
        }
    }
}
