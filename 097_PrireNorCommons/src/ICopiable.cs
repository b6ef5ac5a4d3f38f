using System;

namespace PrireNor.Commons
{
    /// <summary>
    /// Implementers must supply both Clone from ICloneable and CopyFrom.
    /// </summary>
    public interface ICopiable : ICloneable
    {
        /// <summary>
        /// Sets the receiver’s attributes with the provided values.
        /// </summary>
        void CopyFrom(object obj);
    }
}
