#region Namespaces


#endregion	


namespace PrireNor.WorkPortal.ValueObject
{
    #region Enums
    /// <summary>
    /// Numbers are explicit, so a node type can be stored or passed as an int and read back.
    /// </summary>
    public enum EWPQueryFormsNodeType
    {
        AllApps = 0,
        App = 1,
        QueryForm = 2,
        MyStoredQuery = 3,
        SharedQuery = 4,
        StoredQuery = 5,

        Cube = 6,
        SharedCube = 7,
        // Node kinds the web services' query tree (072 QueryHandlerFacade) tests
        Analytical = 8,
        Category = 9

    }
        #endregion

    /// <summary>
    /// Interface that must implement each Node Folder in the query form tree
    /// </summary>
    public interface IWPFolder
    {
        /// <summary>
        /// Id and parent id link folders into the query form tree.
        /// </summary>
        int getId();
        int getIdParent();
        string getName();        
    }
}
