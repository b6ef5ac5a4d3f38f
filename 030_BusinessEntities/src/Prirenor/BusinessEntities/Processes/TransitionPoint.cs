/*
 * Maps one VWBA_TRANSITIONDIAGRAM row, a single X/Y point on the drawn path of a Transition, onto
 * a LINQ to SQL entity. Each point belongs to the Transition whose Id equals IdTransition and
 * appears in that transition's Points list.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
  [Table(Name = "VWBA_TRANSITIONDIAGRAM")]
  public class TransitionPoint
  {
    private int _id;
    private int _idTransition;
    private int _x;
    private int _y;
    private int _order;
    private MetadataState _deploymentState;

    private Transition _transition;
    private Guid _guid = Guid.NewGuid();

    #region Properties
   [Column(Name = "idTransitionDiagram", IsPrimaryKey = true, IsDbGenerated = true)]
    public int Id
    {
      get { return _id; }
      set { _id = value; }
    }

    [Column(Name = "idTransition")]
    public int IdTransition
    {
      get { return _idTransition; }
      set { _idTransition = value; }
    }

    [Column(Name = "DiagramXPos")]
    public int X
    {
      get { return _x; }
      set { _x = value; }
    }

    [Column(Name = "DiagramYPos")]
    public int Y
    {
      get { return _y; }
      set { _y = value; }
    }

    /// <summary>
    /// Nothing in this mapping sorts Transition.Points, so Order is the value to sort on to get the
    /// path sequence; for example, points loaded with Order 2, 0, 1 follow the path as 0, 1, 2.
    /// </summary>
    [Column(Name = "DiagramOrder")]
    public int Order
    {
      get { return _order; }
      set { _order = value; }
    }
    [Column(Name = "guidTransitionDiagram")]
    public Guid Guid
    {
      get { return _guid; }
      set { _guid = value; }
    }

    [Column(Name = "dplyTransitionDiagram")]
    public MetadataState DeploymentState
    {
      get { return _deploymentState; }
      set { _deploymentState = value; }
    }

    [Association(ThisKey = "IdTransition",OtherKey = "Id")]
    public Transition Transition
    {
      get { return _transition; }
      set { _transition = value; }
    }

    #endregion
  }
}
