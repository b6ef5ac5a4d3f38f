namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Converts the stored data of attributes whose type changed (LocalConvertAttributeDataCommand implements it).
    /// </summary>
    internal interface ILocalConvertAttributeDataCommand
    {
        void TransformData();
    }
}
