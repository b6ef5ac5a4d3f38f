namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Converts the stored data of attributes whose type changed (BatchConvertAttributeDataCommand implements it).
    /// </summary>
    internal interface IBatchConvertAttributeDataCommand
    {
        void TransformData();
    }
}
