namespace PrireNor.WorkPortal.ValueObject.GraphicAnalysis
{
  /// <summary>
  /// Summary description for WPAnalysisDateRangeTO.
  /// 
  /// Workportal graphic analysis data transfer object
  /// A user can access to different analysis
  /// </summary>
  public class WPDateRangeFilterTO : IWPFolder
  {
    #region Attributes

    private int id;
    private int idParent;
    private string name;
    /// <summary>
    /// Node id is a string that links the node to its data, unlike the int id.
    /// </summary>
    private string sNodeId;
    private bool bSelected;

    // Node type, it could be user, query , folder ,etc
    private EWPDateRangeNodeType nodeType;
    #endregion

    #region Getters

    public int getId()
    {
      return id;
    }

    /// <summary>
    /// Set or Get the parentanalysis
    /// </summary>
    public int getIdParent()
    {
      return idParent;
    }

    /// <summary>
    /// Set or get the name query
    /// </summary>
    public string getName()
    {
      return name;
    }


    /// <summary>
    /// Get the relationship with the data
    /// </summary>
    /// <returns></returns>
    public string getNodeId()
    {
      return this.sNodeId;
    }

    /// <summary>
    /// getNodeType
    /// </summary>
    /// <returns></returns>
    public EWPDateRangeNodeType getNodeType()
    {
      return nodeType;
    }

    /// <summary>
    /// getSelected
    /// </summary>
    /// <returns></returns>
    public bool getSelected()
    {
      return this.bSelected;
    }
    #endregion

    #region Setters

    public void setId(int id)
    {
      this.id = id;
    }

    /// <summary>
    /// The lower-case "id" in this name is unlike setIdParent on the other folder classes, so
    /// callers have to use this exact name.
    /// </summary>
    public void setidParent(int idParentNode)
    {
      this.idParent = idParentNode;
    }

    public void setName(string name)
    {
      this.name = name;
    }

    public void setNodeId(string sNodeId)
    {
      this.sNodeId = sNodeId;
    }

    public void setNodeType(EWPDateRangeNodeType nodeType)
    {
      this.nodeType = nodeType;
    }

    public void setSelected(bool bSelected)
    {
      this.bSelected = bSelected;
    }
    #endregion

    #region Constructor

    public WPDateRangeFilterTO()
    {
      id = -1;
      idParent = -1;
      name = null;
      nodeType = EWPDateRangeNodeType.All;
      sNodeId = "";
      bSelected = false;
    }

    public WPDateRangeFilterTO(int id, int idParentNode, string name, string nodeId, EWPDateRangeNodeType nodeType, bool bSelected)
    {
      this.id = id;
      this.idParent = idParentNode;
      this.name = name;
      this.nodeType = nodeType;
      this.sNodeId = nodeId;
      this.bSelected = bSelected;
    }
    #endregion
  }
}
