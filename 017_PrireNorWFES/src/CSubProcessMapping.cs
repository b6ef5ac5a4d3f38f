using System;

using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// Summary description for CSubProcessMapping.
    /// </summary>
    public class CSubProcessMapping : IDisposable
    {
        /// <summary>
        /// Immutable mapping entry: every field is set once in the constructor and only exposed
        /// through getters.
        /// </summary>
        private int iId;
        private EMappingDirection mappingDirection;
        private string sSource;
        private string sTarget;

        private bool disposed = false;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public int Id
        {
            get { return iId; }
        }

        /// <summary>
        /// Gets the direction of the SubProcess mapping
        /// </summary>
        public EMappingDirection MappingDirection
        {
            get
            {
                return this.mappingDirection;
            }
        }

        /// <summary>
        /// Gets the source of a mapping entry
        /// </summary>
        public string Source
        {
            get
            {
                return this.sSource;
            }
        }

        /// <summary>
        /// Gets the Target of the mapping entry
        /// </summary>
        public string Target
        {
            get
            {
                return this.sTarget;
            }
        }

        /// <summary>
        /// Constructor of CSubProcessMapping class
        /// </summary>
        /// <param name="iId"></param>
        /// <param name="mappingDirection"></param>
        /// <param name="sSource"></param>
        /// <param name="sTarget"></param>
        public CSubProcessMapping(int iId, EMappingDirection mappingDirection, string sSource, string sTarget)
        {
            this.iId = iId;
            this.mappingDirection = mappingDirection;
            this.sSource = sSource;
            this.sTarget = sTarget;
        }

        /// <summary>
        /// Called to release resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets a flag; there is nothing to release, so calling it repeatedly is
            // harmless.
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
