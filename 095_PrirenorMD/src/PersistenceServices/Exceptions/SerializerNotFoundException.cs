/*
 * Exception whose only constructor takes a message and passes it to the base Exception.
 */
namespace Prirenor.MD.PersistenceServices.Exceptions
{
    using System;

    [Serializable]
    public class SerializerNotFoundException : Exception
    {
        public SerializerNotFoundException(String message) : base(message){}
    }
}
