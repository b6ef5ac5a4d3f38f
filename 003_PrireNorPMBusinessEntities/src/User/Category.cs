namespace PrireNor.PM.BusinessEntities.User
{
    using System;
    using System.Xml.Serialization;
  
    /// <summary>
    /// Category class
    /// </summary>
    [Serializable]
    public class Category
    {
        #region Properties

        /// <summary>
        /// Gets or sets the category color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public CommentCategory Color { get; set; }

        /// <summary>
        /// Gets or sets the category text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the resource text.
        /// </summary>
        /// <value>
        /// The resource text.
        /// </value>
        [XmlIgnore]
        public string ResourceText { get; set; }
        #endregion
    }
}
