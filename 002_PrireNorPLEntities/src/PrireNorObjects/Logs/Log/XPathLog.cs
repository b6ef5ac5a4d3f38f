using System;
using PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Logs.Log
{
    /// <summary>
    /// XPathLog entity
    /// </summary>
    [Table("BAXPathLog", TableContentType.Data)]
    public abstract class XPathLog
    {
        #region Properties

        /// <summary>
        /// Gets or sets Id
        /// </summary>
        /// <value>The Id.</value>
        [Column("idXPathLog", CanBeNull = false), TypeColumn("Id")]
        public abstract int idXPathLog { get; set; }

        /// <summary>
        /// Gets or sets xlBeanClass
        /// </summary>
        /// <value>The xlBeanClass.</value>
        [Column("xlBeanClass")]
        public abstract string xlBeanClass { get; set; }

        /// <summary>
        /// Gets or sets xlBeanId
        /// </summary>
        /// <value>The xlBeanId.</value>
        [Column("xlBeanId")]
        public abstract int? xlBeanId { get; set; }

        /// <summary>
        /// Gets or sets xlXPath
        /// </summary>
        /// <value>The xlXPath.</value>
        [Column("xlXPath")]
        public abstract string xlXPath { get; set; }

        /// <summary>
        /// Gets or sets xlOldValue
        /// </summary>
        /// <value>The xlOldValue.</value>
        [Column("xlOldValue")]
        public abstract string xlOldValue { get; set; }

        /// <summary>
        /// Gets or sets xlNewValue
        /// </summary>
        /// <value>The xlNewValue.</value>
        [Column("xlNewValue")]
        public abstract string xlNewValue { get; set; }

        /// <summary>
        /// Gets or sets xlEntryDate
        /// </summary>
        /// <value>The xlEntryDate.</value>
        [Column("xlEntryDate")]
        public abstract DateTime? xlEntryDate { get; set; }

        /// <summary>
        /// Gets or sets idWorkItem
        /// </summary>
        /// <value>The idWorkItem.</value>
        [Column("idWorkItem")]
        public abstract int? idWorkItem { get; set; }

        /// <summary>
        /// Gets or sets xlPBeanClass
        /// </summary>
        /// <value>The xlPBeanClass.</value>
        [Column("xlPBeanClass")]
        public abstract string xlPBeanClass { get; set; }

        /// <summary>
        /// Gets or sets xlPBeanId
        /// </summary>
        /// <value>The xlPBeanId.</value>
        [Column("xlPBeanId")]
        public abstract int? xlPBeanId { get; set; }

        /// <summary>
        /// Gets or sets xlXpTarget
        /// </summary>
        /// <value>The xlXpTarget.</value>
        [Column("xlXpTarget")]
        public abstract string xlXpTarget { get; set; }

        /// <summary>
        /// Gets or sets xlFormData
        /// </summary>
        /// <value>The xlFormData.</value>
        [Column("xlFormData")]
        public abstract bool? xlFormData { get; set; }

        #endregion
    }
}
