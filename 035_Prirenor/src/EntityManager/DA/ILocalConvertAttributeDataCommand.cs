namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Converts the stored data of attributes whose type changed (LocalConvertAttributeDataCommand implements it).
    /// Written from its callers: the type was not in the tree.
    /// </summary>
    internal interface ILocalConvertAttributeDataCommand
    {
        void TransformData();
    }
}
