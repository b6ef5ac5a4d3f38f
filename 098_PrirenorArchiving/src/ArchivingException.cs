/*
 * Message-only exception raised by archiving code, for example by CaseSearchServices for its
 * unsupported lookup.
 */
using Prirenor.Archiving.DA;

namespace Prirenor.Archiving
{
    public class ArchivingException : System.Exception
    {
        public ArchivingException(string message) : base(message)
        {
        }
    }
}
