namespace Prirenor.DataStore.DataMartServices
{
    /// <summary>
    /// The model a parameter solver returns; it is serialized to JSON as is.
    /// </summary>
    internal interface ISimulationParameterModel
    {
    }

    /// <summary>
    /// One point of a time parameter's data-points list.
    /// </summary>
    internal interface IDataPoint
    {
    }
}
