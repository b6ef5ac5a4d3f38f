namespace PrireNor.Defs.Render
{
    using Prirenor.Metadata;
    using Prirenor.Metadata.Forms;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Manage de forms metadata
    /// </summary>
    public interface IFormsMetadataManager
    {
        /// <summary>
        /// Gets the form from metadata.
        /// </summary>
        /// <typeparam name="T">Metadata form type: <see cref="Prirenor.Metadata.Forms.Form"/></typeparam>
        /// <param name="guid">Form Guid</param>
        /// <param name="cachePrefix">Cache prefix</param>
        /// <returns>
        /// The metadata for the specified form guid
        /// </returns>
        T GetForm<T>(Guid guid, string cachePrefix) where T : Form;

        /// <summary>
        /// Gets a list of forms by parent id.
        /// </summary>
        /// <param name="parentId">Metadata form parent id</param>
        /// <param name="cachePrefix">Cache forms metadata prefix</param>
        /// <param name="loadType">Type of the load form meta data</param>
        /// <returns>
        /// A list of Forms
        /// </returns>
        IList<Form> GetByParentId(Guid parentId, string cachePrefix, LoadType loadType = LoadType.Child);
    }
}
