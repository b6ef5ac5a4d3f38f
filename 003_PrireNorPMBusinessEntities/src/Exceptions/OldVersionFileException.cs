using System;

namespace PrireNor.PM.BusinessEntities.Exceptions
{
    /// <summary>
    /// Class that represents a exception that could be generated
    /// when opening an old project version file
    /// </summary>
    public class OldVersionFileException : Exception
    {
        #region Constructor & Destructor
        /// <summary>
        /// Thrown for project files saved by an older version; the standard constructors allow a
        /// message and an inner exception.
        /// </summary>
        public OldVersionFileException()
        {
        }
        public OldVersionFileException(string message)
            : base(message)
        {
        }
        public OldVersionFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }
}
