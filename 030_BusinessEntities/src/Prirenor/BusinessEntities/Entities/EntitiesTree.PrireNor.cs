using System;
using System.Collections.Generic;
using System.Linq;

using PrireNor.BusinessEntities.Mapping;

namespace PrireNor.BusinessEntities.Entities
{
    /// <summary>
    /// Tree node for the entity model; a leaf can stand for an attribute or a fact, as marked by
    /// the flags below.
    /// </summary>
    public class EntitiesTree : ClassTree
    {
        #region Fields

        private bool _isAttrib;
        private bool _isFact;
        private int _idAttrib;
        private int _idFact;

        #endregion

        #region Properties

        /// <summary>
        /// Indicates attribute leaf
        /// </summary>
        public bool IsAttrib
        {
            get { return _isAttrib; }
            set { _isAttrib = value; }
        }

        /// <summary>
        /// Indicates fact leaf
        /// </summary>
        public bool IsFact
        {
            get { return _isFact; }
            set { _isFact = value; }
        }

        /// <summary>
        /// Gets or sets the Attribute Id
        /// </summary>
        public int IdAttrib
        {
            set {
                _idAttrib = value;
            }
            get {
                return _idAttrib; 
            }

        }

        /// <summary>
        /// Gets or sets the Fact Id
        /// </summary>
        public int IdFact
        {
            set {
                _idFact = value;
            }
            get {
                return _idFact; 
            }

        }
        
        /// <summary>
        /// Get EntitiesTree children
        /// </summary>
        public new EntitiesTree[] ChildNodes
        {
            // Hides the base ChildNodes and builds a new array on every read, so a caller should
            // keep the result rather than read it again in a loop.
            get
            {
                // Apply the convert process
                Converter<ClassTree, EntitiesTree> convert = new Converter<ClassTree, EntitiesTree>(ToTableNode);

                // Convert all list
                List<EntitiesTree> converted = _mainList.ConvertAll<EntitiesTree>(convert);

                return converted.ToArray();

            }
        }
        #endregion

        #region Helper methods

        /// <summary>
        ///  Convert class tree instance to EntitiesTree instance
        /// </summary>
        private static EntitiesTree ToTableNode(ClassTree classTree)
        {
            // Direct cast: an InvalidCastException is thrown if a child was added as a plain
            // ClassTree and not as an EntitiesTree.
            return (EntitiesTree)classTree;
        }

        #endregion
    }
}
