using System;
using System.Collections.Generic;

namespace PrireNor
{
    namespace Commons
    {
        /// <summary>
        /// Clase que representa un par nombre - ruta
        /// </summary>
        public class CNamePathPair
        {
            #region Attributes
            /// <summary>
            /// Nombre del elemento
            /// </summary>
            public String Name;
            /// <summary>
            /// Ruta del elemento
            /// </summary>
            public String Path;
            #endregion

            #region Constructors
            /// <summary>
            /// Constructor por defecto
            /// </summary>
            public CNamePathPair() { }
            /// <summary>
            /// Constructor con parametros
            /// </summary>
            /// <param name="sName">Nombre del elemento</param>
            /// <param name="sPath">Ruta del elemento</param>
            public CNamePathPair(String sName, String sPath)
            {
                // Stored as given; null or empty values are accepted.
                Name = sName;
                Path = sPath;
            }
            #endregion
        }

        /// <summary>
        /// Adds nothing to List, so duplicate and null entries are kept.
        /// </summary>
        public class CNamePathPairList : List<CNamePathPair>
        {
            public CNamePathPairList() { }

            /// <summary>
            /// Copies the items; a null sequence makes the base constructor throw
            /// ArgumentNullException.
            /// </summary>
            public CNamePathPairList(IEnumerable<CNamePathPair> osItems) : base(osItems) { }
        }
    }
}
