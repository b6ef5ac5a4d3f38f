/*
 * Exception that carries only a message, named for invalid persistence objects.
 */
using Prirenor.Archiving.DA;

namespace Prirenor.Archiving
{
    public class InvalidPersistenceObjectException : System.Exception
    {
        public InvalidPersistenceObjectException(string message) : base(message)
        {
        }
    }
}
