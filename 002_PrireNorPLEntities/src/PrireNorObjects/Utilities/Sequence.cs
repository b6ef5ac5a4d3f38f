using System;
using System.Collections.Generic;

using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Utilities.Data;

namespace PrireNor.PL.Entities.PrireNorObjects.Utilities
{
    /// <summary>
    /// Sequence persistence class
    /// </summary>
    [PL.PersistenceEngine.Attributes.Table("BizSequence", PL.PersistenceEngine.Attributes.TableContentType.Data)]
    public abstract class Sequence
    {
        /// <summary>
        /// Gets or sets Entity identifier
        /// </summary>
        /// <value>
        /// Automatic numeric consecutive
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("idSequence", CanBeNull = false)]
        [PL.PersistenceEngine.Attributes.TypeColumn("Id")]
        public abstract int idSequence { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>
        /// String
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("sequenceName", CanBeNull = false)]
        [PL.PersistenceEngine.Attributes.TypeColumn("Name")]
        public abstract string sequenceName { get; set; }

        /// <summary>
        /// Gets or sets Seed
        /// </summary>
        /// <value>
        /// Integer
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("sequenceSeed")]
        public abstract System.Nullable<int> sequenceSeed { get; set; }

        /// <summary>
        /// Gets or sets Increment
        /// </summary>
        /// <value>
        /// Integer
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("sequenceIncrement")]
        public abstract System.Nullable<int> sequenceIncrement { get; set; }

        /// <summary>
        /// Gets or sets GUID
        /// </summary>
        /// <value>
        /// GUID
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("guidSequence", CanBeNull = false)]
        [PL.PersistenceEngine.Attributes.TypeColumn("Guid")]
        public abstract System.Guid guidSequence { get; set; }

        /// <summary>
        /// Gets or sets Display name
        /// </summary>
        /// <value>
        /// Integer
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("dplySequence", CanBeNull = false)]
        public abstract int dplySequence { get; set; }


        /// <summary>
        /// Gets or sets the SequenceValue List property
        /// </summary>
        /// <value>
        /// A list of SequenceValue objects
        /// </value>
        [CompositionMultipleRelationParts(true, "idSequence")]
        public abstract List<SequenceValue> SequenceValueList { get; set; }
    }
}
