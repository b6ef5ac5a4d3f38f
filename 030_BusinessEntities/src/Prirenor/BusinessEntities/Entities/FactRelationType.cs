namespace Prirenor.BusinessEntities.Entities
{
    /// <summary>
    /// Values start at 1; the order does not match the names.
    /// </summary>
    public enum FactRelationType
    {
           Single_Multiple = 1,
           Multiple_Multiple    = 2,
           Single_Single       = 3,
           // Used by the entity manager; the numbers are not from the tree (chosen clear of the others).
           None = 4,
           Internal = 5,
           // The reverse of Single_Multiple, as the query engine (096) joins it; number not from the tree.
           ManyToOne = 6,
           // numbers not from the tree (049, the legacy forms renderer, names them)
           Dependence = 7,
           AssociationMasterDetail = 8
    }

}
