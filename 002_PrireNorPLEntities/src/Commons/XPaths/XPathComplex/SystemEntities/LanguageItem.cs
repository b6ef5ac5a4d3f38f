using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines a Language like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: wf.Case.ba.rc.ln the fourth item uses the LanguageItem class.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "wf.Case.ba.rc.ln");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[3];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.Language
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class LanguageItem : ISystemEntity
    {
        #region Fields
        /// <summary>
        /// Language of type <see cref="LocalizationLanguage"/>
        /// </summary>
        private PrireNor.PL.Entities.PrireNorObjects.Globalization.LocalizationLanguage _localizationLanguage;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Language associated to this class.
        /// </summary>
        /// <value>The <see cref="LocalizationLanguage"/> associated to the LanguageItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public LocalizationLanguage LocalizationLanguage
        {
            get
            {
                // Returns the wrapped language itself, so changes made through it are seen by
                // every holder of it.
                return _localizationLanguage;
            }
            set
            {
                // Replacing the language retargets Id as well, since Id has no storage of its own.
                _localizationLanguage = value;

            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get
            {
                // Unlike most of these items, Id maps to the language's plain Id member; throws if
                // the language is null.
                return _localizationLanguage.Id;
            }
            set
            {
                // Writes through to the shared language record.
                _localizationLanguage.Id = value;
            }
        }
        #endregion

        #region Contructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LanguageItem"/> class.
		/// </summary>
		/// <param name="localizationLanguage">Type <see cref="LocalizationLanguage"/></param>
        public LanguageItem(LocalizationLanguage localizationLanguage)
        {
            // Null is not rejected here, only failing later when Id is used.
            _localizationLanguage = localizationLanguage;
        }

        #endregion
    }
}
