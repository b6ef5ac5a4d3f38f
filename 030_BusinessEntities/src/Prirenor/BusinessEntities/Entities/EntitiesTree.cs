using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;

namespace Prirenor.BusinessEntities.Entities
{
    /// <summary>
    /// This is a tree node for entities. It marks whether the node is an attribute or a fact, and
    /// identifies that node by Guid.
    /// </summary>
    public class EntitiesTree : Mapping.ClassTree
    {
        private bool _isAttrib;
        private bool _isFact;
        private Guid _idAttrib;
        private Guid _idFact;


        public bool IsAttrib
        {
            get { return _isAttrib; }
            set { _isAttrib = value; }
        }

        public bool IsFact
        {
            get { return _isFact; }
            set { _isFact = value; }
        }

        public Guid IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }

        public Guid IdFact
        {
            get { return _idFact; }
            set { _idFact = value; }
        }



        #region Public properties

      


        /// <summary>
        /// List of child nodes
        /// </summary>
        public EntitiesTree[] ChildNodes
        {
            get
            {
                // Every child in _mainList must really be an EntitiesTree. Any other ClassTree
                // node makes the cast throw InvalidCastException.
                return _mainList.ConvertAll<EntitiesTree>(ToTableNode).ToArray();
            }
        }
        
        /// <summary>
        /// Converter function to convert the class tree node into an entities tree node
        /// </summary>
        /// <param name="classTree">Class tree node to convert</param>
        /// <returns>Class tree node casted as entities tree node</returns>
        private static EntitiesTree ToTableNode(Mapping.ClassTree classTree)
        {
            // This is a direct cast rather than as, so a wrong node type fails at once instead of
            // producing a null entry.
            return (EntitiesTree)classTree;
        }
        #endregion

      
    }
}
