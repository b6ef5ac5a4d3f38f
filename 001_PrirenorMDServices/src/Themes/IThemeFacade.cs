using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Themes;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Themes
{
    /// <summary>
    /// Theme facade; it also takes the transaction members of ITransactionManager.
    /// </summary>
    public interface IThemeFacade : ITransactionManager
    {
        /// <summary>
        /// Returns all the themes in the database
        /// </summary>
        /// <returns> Collection of type Theme </returns>
        List<Theme> GetAllThemes();

        /// <summary>
        /// Gets the published theme
        /// </summary>
        /// <returns> BusinessEntity Type Theme </returns>
        Theme GetPublishedTheme();

        /// <summary>
        /// Publish action
        /// </summary>
        /// <param name="json"> Theme defintion in json </param>
        /// <returns> Void </returns>
        void PublishTheme(string json);

        /// <summary>
        /// Save action
        /// </summary>
        /// <param name="theme"> A theme business entity </param>
        void SaveTheme(Theme theme);

        /// <summary>
        /// Update action
        /// </summary>
        /// <param name="theme"> A theme business entity </param>
        void UpdateTheme(Theme theme);

        /// <summary>
        /// Delete action
        /// </summary>
        /// <param name="idTheme"> A theme guid </param>
        /// <returns> Void </returns>
        void DeleteTheme(string idTheme);

        /// <summary>
        /// Takes a Guid, while DeleteTheme takes the theme id as a string.
        /// </summary>
        Theme GetThemeById(Guid idTheme);
    }
}
