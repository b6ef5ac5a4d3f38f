/*
 * Maps one row of the TRANSITIONDIAGRAM table for LINQ to SQL: a single point on the drawn path of
 * a transition, with its coordinates and its place in the sequence. IdTransition ties the point to
 * its Transition. Transition.Points collects every point whose IdTransition equals that
 * transition's Id.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Transition diagram
    /// </summary>
    [Table(Name = "TRANSITIONDIAGRAM")]
    public class TransitionPoint
    {
        private int _id = default(int);
        private int _idTransition = default(int);
        /// <summary>
        /// Coordinates are non-nullable and start at 0, unlike the nullable layout fields on
        /// Transition, so a point that is never set sits at the origin.
        /// </summary>
        private int _x = default(int);
        private int _y = default(int);
        /// <summary>
        /// Place of this point in the sequence of points for the same transition. Nothing in these
        /// classes sorts Transition.Points by it.
        /// </summary>
        private int _order = default(int);
        /// <summary>
        /// New instances get a fresh Guid; loaded rows take the stored guidTransitionDiagram value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private MetadataDeploymentState _deploymentState = default(MetadataDeploymentState);

        /// <summary>
        /// Identificador
        /// </summary>
        [Column(Name = "idTransitionDiagram", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Entity identifier
        /// </summary>
        [Column(Name = "idTransition")]
        public int IdTransition
        {
            get { return _idTransition; }
            set { _idTransition = value; }
        }

        /// <summary>
        /// PosX
        /// </summary>
        [Column(Name = "DiagramXPos")]
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// PosY
        /// </summary>
        [Column(Name = "DiagramYPos")]
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Order
        /// </summary>
        [Column(Name = "DiagramOrder")]
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Unique id for metadata comparison
        /// </summary>
        [Column(Name = "guidTransitionDiagram")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Deploy informacion
        /// </summary>
        [Column(Name = "dplyTransitionDiagram")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Transition Information
        /// </summary>
        private Transition _transition = default(Transition);
        /// <summary>
        /// This reference is not synced with IdTransition, so set both when moving a point to
        /// another transition.
        /// </summary>
        [Association(ThisKey = "IdTransition", OtherKey = "Id")]
        public Transition Transition
        {
            get { return _transition; }
            set { _transition = value; }
        }
    }
}
