/*
 * Exception derived from BAException. AdminScope throws it when entity metadata is missing, and
 * CaseScope throws it when its base entity is requested inside ExecuteWithoutPV.
 */
using PrireNor.PAL.Util;
using System;

namespace PrireNor.ContextManager
{
    public class EntityNotFoundException : BAException
    {
        public EntityNotFoundException() : base() { }

        public EntityNotFoundException(string message) : base(message) { }

        public EntityNotFoundException(Exception cause) : base(cause) { }

        public EntityNotFoundException(string message, Exception cause) : base(message, cause) { }
    }
}
