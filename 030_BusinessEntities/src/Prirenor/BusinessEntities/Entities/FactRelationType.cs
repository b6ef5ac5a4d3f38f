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
           // Used by the entity manager.
           None = 4,
           Internal = 5,
           // The reverse of Single_Multiple, as the query engine (096) joins it.
           ManyToOne = 6,
           // Named by the legacy forms renderer (049).
           Dependence = 7,
           AssociationMasterDetail = 8
    }

}
