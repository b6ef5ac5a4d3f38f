using System;

namespace Vision.DA.Exceptions
{
    /// <summary>
    /// Excepción que se produce cuando la cadena de conexión 
    /// a la base de datos no se encuentra en <code>AppSettings</code>
    /// </summary>
    /// 
    public class ConectionStringNotFoundException : ApplicationException
    {
        public ConectionStringNotFoundException() : base() {}
        public ConectionStringNotFoundException(System.String  sMessage) : base(sMessage) {}
        public ConectionStringNotFoundException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
        protected ConectionStringNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}
    }
}
