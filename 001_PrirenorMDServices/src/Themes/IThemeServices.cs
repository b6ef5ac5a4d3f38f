using Prirenor.MD.BusinessEntities.Themes;
using Prirenor.MD.Persistence;
using System;

namespace Prirenor.MD.Services.Themes
{
    /// <summary>
    /// Theme contract; it combines the basic operations of ICrudServices of Theme with
    /// ITransactionManager.
    /// </summary>
    public interface IThemeServices : ICrudServices<Theme>, ITransactionManager
    {
        /// <summary>
        /// Gets the published theme
        /// </summary>
        /// <returns> An instance of Theme business entity </returns>
        Theme GetPublishedTheme();

        /// <summary>
        /// Save method
        /// </summary>
        /// <param name="theme"> the theme business entity </param>
        /// <returns> void </returns>
        void Save(Theme theme);      
        
        /// <summary>
        /// Publish action
        /// </summary>
        /// <param name="json"> Theme defintion in json </param>
        /// <returns> Void </returns>
        void PublishTheme(string json);
        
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
    }    
}
