using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.Catalog;
using System;

namespace Prirenor.MD.Services.QueryForm.Entities
{
    /// <summary>
    /// Represents a defined query form
    /// </summary>
    public class QueryForm : Form
    {
        #region Constructors

        /// <summary>
        /// Default class constructor
        /// </summary>
        public QueryForm()
        {
            Initialize();
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="id">Business identifier</param>
        /// <param name="name">Internal name (required)</param>
        public QueryForm(Guid id, string name) : base(id, name)
        {
            Initialize();
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="id">Business identifier</param>
        /// <param name="name">Internal name (required)</param>
        /// <param name="displayName">Display name (required)</param>
        public QueryForm(Guid id, string name, string displayName)
            : base(id, name, displayName)
        {
            Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the entity type.
        /// </summary>
        public override Objects Type
        {
            get { return Objects.QueryForm; }
        }

        // The query type tag ("entity" for entity queries), read by 046 and 072 when no queryType property is set.
        public string queryType { get; set; }
        #endregion

        #region Methods
        private void Initialize()
        {
            // Set in every constructor, so each query form deploys with its parent.
            DeployOnParent = true;
        }
        #endregion
    }
}
