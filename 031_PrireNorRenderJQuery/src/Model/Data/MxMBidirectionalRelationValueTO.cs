/*
 * Carries a bidirectional many-to-many relation posted by the client. It holds two
 * RelationMetadataTO records, one per side, each with a fact name and an xpath. It also maps each
 * left entity id to the list of right entity ids related to it. ValueTOFactory fills all three
 * from the client JSON.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model.Data
{
    [Serializable]
    public class MxMBidirectionalRelationValueTO : IValueTO
    {
        /// <summary>Data-type prefix of a posted collection (see IValueTO)</summary>
        public string DataType { get; set; }

        private RelationMetadataTO _leftRelationshipMetadata = new RelationMetadataTO();

        private RelationMetadataTO _rightRelationshipMetadata = new RelationMetadataTO();

        internal RelationMetadataTO LeftRelationshipMetadata
        {
            get { return _leftRelationshipMetadata; }
            set { _leftRelationshipMetadata = value; }
        }

        internal RelationMetadataTO RightRelationshipMetadata
        {
            get { return _rightRelationshipMetadata; }
            set { _rightRelationshipMetadata = value; }
        }

        /// <summary>
        /// Keyed by left entity id. A left id appears only if the client sent an array of right ids
        /// for it.
        /// </summary>
        private Dictionary<int, List<int>> _value = new Dictionary<int, List<int>>();

        public Dictionary<int, List<int>> Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
