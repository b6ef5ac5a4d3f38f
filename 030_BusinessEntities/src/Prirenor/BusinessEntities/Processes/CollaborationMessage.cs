/*
 * A plain in-memory class with no mapping attributes. It describes a message between two tasks of
 * a collaboration diagram: the source and target task ids, a transition id, a random guid and a
 * list of PointF points.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Prirenor.BusinessEntities.Processes
{
    public class CollaborationMessage
    {
        #region Variables
        private int _id;

        private List<PointF> _points;

        private int _taskFromId;
        private int _taskToId;
        private int _transitionToId;

        private System.Guid _guid = System.Guid.NewGuid();
        #endregion

        #region Constructor
        public CollaborationMessage()
        {
        }

        /// <summary>
        /// This constructor sets only the two task ids. TransitionToId and Id stay 0, and Points is
        /// created on first read.
        /// </summary>
        public CollaborationMessage(int taskFromId, int taskToId)
        {
            _taskFromId = taskFromId;
            _taskToId = taskToId;
        }
        #endregion

        #region Properties

        public int Id
        {
            get { return _id; }
            set { _id = value; } 
        }

        public System.Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }


        public List<PointF> Points
        {
            get
            {
                // The list is created lazily, so Points never returns null, even after null has
                // been assigned through the setter.
                if (_points == null)
                {
                    _points = new List<PointF>();
                }
            
                return _points;
            }
            set { _points = value; }
        }


        public int TaskFromId
        {
            get { return _taskFromId; }
            set { _taskFromId = value; }
        }

        public int TaskToId
        {
            get { return _taskToId; }
            set { _taskToId = value; }
        }

        /// <summary>
        /// TransitionToId is never set by either constructor and changes only through this setter.
        /// </summary>
        public int TransitionToId
        {
            get { return _transitionToId; }
            set { _transitionToId = value; }
        }

        #endregion

    }
}
